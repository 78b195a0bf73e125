/*
 * Records a read or write of a field at a source line. getTargetField casts the member handed to
 * the base back to the field type, and getType reports the access kind given at construction.
 */
using GalroRix.Analysis.Rasterizer;
using GalroRix.Core;
using GalroRix.Core.RawDataEntity;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
	public class FieldAccess:MemberAccess
	{
		FieldAccessType type;
		
		public FieldAccess(int line,NodeTypeAnalyzed targetType,NodeFieldAnalyzed targetMember,FieldAccessType type):base(line,targetMember,targetType){
			this.type=type;
		}
		
		public NodeFieldAnalyzed getTargetField(){
			return (NodeFieldAnalyzed)targetMember;
		}
		
		public FieldAccessType getType(){
			return type;
		}
		
		public enum FieldAccessType{
			WRITE,READ
		};
	}
}
