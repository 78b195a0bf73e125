// Stand-in for the engine's node-kind helper (NDepend.Core.CodeModelImpl.KindOfNodeHelper), the
// part the Java platform's code-model helpers call.
namespace NDepend.Core.CodeModelImpl
{
    public static partial class KindOfNodeHelper
    {
        /// <summary>True for a method or a field (a member).</summary>
        public static bool IsMF(KindOfNode kindOfNode) => kindOfNode == KindOfNode.Method || kindOfNode == KindOfNode.Field;
    }
}
