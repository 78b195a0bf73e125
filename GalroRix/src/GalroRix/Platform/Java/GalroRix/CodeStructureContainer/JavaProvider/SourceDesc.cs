/*
 * Pairs a source file path with the project node it belongs to. Worker pulls these from the
 * analyzer and parses them in batches.
 */
using NDepend.Path;

using GalroRix.Core;
using GalroRix.Core.RawDataEntity;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
	public class SourceDesc
	{
		public NodeAssemblyAnalyzed project;
		public string source;

		public SourceDesc(string file, NodeAssemblyAnalyzed p)
		{
			project = p;
			source = file; 
		}
			
	}
}
