/*
 * Declares fixed XML element names and a static Serialize method that takes a
 * PlatformAnalysisInput and a temporary file path.
 */
using NDepend.Core.AnalysisBase;

namespace GalveNo.CodeStructureContainer.JavaProvider
{
	public class ProviderInSerializer
	{
		private static string XML_IN_ROOT = "XmlDom";
		private static string XML_IN_APP_ASS = "ApplicationAssembliesSimpleName";
		private static string XML_IN_FRA_ASS = "FrameworkAssembliesSimpleName";
		private static string XML_IN_DIRS = "DirsWhereToFindAssemblies";

	    public static void Serialize(PlatformAnalysisInput pIn, string pTempFile)
		{
		}
	}
}
