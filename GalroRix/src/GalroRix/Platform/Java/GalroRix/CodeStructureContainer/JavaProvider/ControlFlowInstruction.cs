/*
 * An instruction at a source line that carries an array of labels. getLabels returns the same
 * array that was passed in, not a copy.
 */
using System;
using GalroRix.Analysis.Rasterizer;
using GalroRix.Core;
using GalroRix.Core.RawDataEntity;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
	public class ControlFlowInstruction:Instruction
	{
		String[] m_labels;
		
		public ControlFlowInstruction(int line,String[] labels):base(line){
			m_labels=labels;
		}
        
        public string[] getLabels(){
			return m_labels;
		}
    }
}
