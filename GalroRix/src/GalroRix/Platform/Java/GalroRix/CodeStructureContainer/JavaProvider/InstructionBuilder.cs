/*
 * Turns a raw member reference, given as owner, name and descriptor, into a resolved field or
 * method node through Repository. Also maps field opcodes to a read or write access kind.
 */
using System;

using NDepend.Core.CodeModelImpl;
using GalroRix.Analysis.Rasterizer;
using GalroRix.Core;
using GalroRix.Core.RawDataEntity;
using GalroRix.Core.RawDataEntity.Types;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
	public class InstructionBuilder
	{
		/// <summary>
		/// Opcodes 180 and 178, and any opcode not listed, give READ. Only PUTFIELD and PUTSTATIC
		/// give WRITE.
		/// </summary>
		private static FieldAccess.FieldAccessType extractFromOpCode(int opcode)
		{
			if (opcode == 180 || opcode == 178)
				return FieldAccess.FieldAccessType.READ;
			if (opcode == Opcodes.PUTFIELD || opcode == Opcodes.PUTSTATIC)
				return FieldAccess.FieldAccessType.WRITE;
			return FieldAccess.FieldAccessType.READ;
		}
		
		public static NodeBase GetDependency(int opcode,String owner,String name,String desc,int currentLine,bool field) {
			// Owner names in slash form are made dotted before the type is resolved, so
			// java/lang/String becomes java.lang.String.
			String newowner=owner.Replace("/",".");
			NodeTypeAnalyzed type = Repository.ResolveType(newowner,false,false,"");
			if (field)
			{
				NodeFieldAnalyzed field1 = Repository.ResolveField(type,name, true);
				return field1;
			}
			String methodname=name;
			// The descriptor "fromsource" means the name is used as it is. Any other descriptor
			// goes with the type name to SignatureBuilder to form the method name.
			if (desc!="fromsource") methodname= SignatureBuilder.getMethodName(type.m_Name,desc,name,0);
			NodeMethodAnalyzed method = Repository.ResolveMethod(type, methodname, methodname, true, "", true);
			return method;
		}	
	}
}
