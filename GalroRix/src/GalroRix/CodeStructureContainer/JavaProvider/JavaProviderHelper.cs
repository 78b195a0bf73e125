/*
 * A static class holding three private string constants: JVM launch arguments, a keyword and a log
 * prefix.
 */
using NDepend.Helpers;

namespace GalroRix.CodeStructureContainer.JavaProvider
{
	public static class JavaProviderHelper
	{
		/// <summary>
		/// The string ends with -cp, so a classpath must be appended after it.
		/// </summary>
		private static readonly string JAVA_CMD_ARGUMENTS = "-ea -Xms128m -Xmx1024m -XX:PermSize=256m -cp";
		private static readonly string NOLAUNCH_MAGICWORD = "JAVAPROVIDER.NOLAUNCH";
		private static readonly string LOG_PREFIX = "ObveVio :";
	}
}
