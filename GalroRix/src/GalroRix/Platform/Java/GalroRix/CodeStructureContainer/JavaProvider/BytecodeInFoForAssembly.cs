/*
 * Records member accesses: MemberAccess pairs a source line, kept by its Instruction base, with a
 * target member and a target type. MethodCall is the form whose target member is a method. Only
 * the member can be replaced after construction, through setTargetMember; the target type set by
 * the constructor stays as given.
 */
namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class MemberAccess : Instruction
    {
        protected NDepend.Core.CodeModelImpl.NodeLeaf targetMember;
        protected NodeTypeAnalyzed targetType;
        public MemberAccess(int line, NDepend.Core.CodeModelImpl.NodeLeaf targetMember,NodeTypeAnalyzed targetType) : base(line)
        {
            this.targetMember = targetMember;
            this.targetType = targetType;
        }
        /// <summary>
        /// return the Member addressed
        /// </summary>
        public NDepend.Core.CodeModelImpl.NodeLeaf getTargetMember()
        {
            return targetMember;
        }


        public NodeTypeAnalyzed getTargetType()
        {
            return targetType;
        }


        public void setTargetMember(NDepend.Core.CodeModelImpl.NodeLeaf newMember)
        {
            targetMember = newMember;
        }
    }




    public class MethodCall : MemberAccess
    {
        /// <summary>
        /// The method is passed to the base as the member, so getTargetMember returns it typed only
        /// as NodeLeaf.
        /// </summary>
        public MethodCall(int line, NodeTypeAnalyzed targetType, NodeMethodAnalyzed targetMethod) : base(line, targetMethod,targetType)
        {
        }
    }


}
