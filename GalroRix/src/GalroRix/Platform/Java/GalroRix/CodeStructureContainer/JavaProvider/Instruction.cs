/*
 * Base for recorded instructions: holds the source line set at construction, which getLine reads
 * back.
 */
using GalroRix.Analysis.Rasterizer;
using GalroRix.Core;
using GalroRix.Core.RawDataEntity;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
	public abstract class Instruction
	{
		int m_line;
		
		public Instruction(int line){
			m_line=line;
		}
		
		public int getLine(){
			return m_line;
		}
	}
}
