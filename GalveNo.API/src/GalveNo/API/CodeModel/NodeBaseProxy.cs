namespace GalveNo.API.CodeModel
{
    /// <summary>
    /// A code element, issue, rule or quality gate as it travels to the screens: its id in the
    /// data provider, the id of its parent, its name and its kind. The screens ask the data
    /// provider for anything else by Id.
    /// </summary>
    public class NodeBaseProxy
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public KindOfElement KindOfNode { get; set; }
        public string FilePath { get; set; }

        /// <summary>
        /// Set when a baseline is loaded: the element is new, changed or removed since it.
        /// </summary>
        public bool IsAdded { get; set; }
        public bool IsChanged { get; set; }
        public bool IsRemoved { get; set; }

        /// <summary>
        /// One element is one Id: proxies that came over the wire separately still match the
        /// keys of the dependency maps and the members of the cycle lists.
        /// </summary>
        public override bool Equals(object obj) => obj is NodeBaseProxy other && other.Id == Id;
        public override int GetHashCode() => Id;

        /// <summary>
        /// The word for the element's kind in the screens' sentences ("method", "type" ...).
        /// </summary>
        public string GetElementType()
        {
            if ((KindOfNode & KindOfElement.Method) != 0)
                return "method";
            if ((KindOfNode & KindOfElement.Field) != 0)
                return "field";
            if ((KindOfNode & KindOfElement.Type) != 0)
                return "type";
            if ((KindOfNode & KindOfElement.Namespace) != 0)
                return "namespace";
            if ((KindOfNode & (KindOfElement.Project | KindOfElement.Assembly)) != 0)
                return "project";
            return KindOfNode.ToString().ToLower();
        }

        /// <summary>
        /// The kinds under the names the code insight page gives them, each the KindOfNode value
        /// (or flags) it stands for.
        /// </summary>
        public static class EKindOfNode
        {
            public const KindOfElement KindOfCodeFile = KindOfElement.File;
            public const KindOfElement KindOfCCPlugin = KindOfElement.KindOfCCPlugin;
            public const KindOfElement KindOfCodeContainer_Module_NameSpace_Aggregate_Plugin_Synthesis = KindOfElement.Module | KindOfElement.Namespace | KindOfElement.Package | KindOfElement.Project;
            public const KindOfElement KindOfCodeMember_Class_Module_Namespace_Synthesis = KindOfElement.Class | KindOfElement.Module | KindOfElement.Namespace;
            public const KindOfElement KindOfContainer_File_Class_Interface = KindOfElement.Type;
            public const KindOfElement KindOfClass = KindOfElement.AnyClass;
            public const KindOfElement KindOfStruct = KindOfElement.TypeStructure;
            public const KindOfElement KindOfMethod_ExtensionMethod = KindOfElement.Method;
            public const KindOfElement KindOfCodeMember_Method_GenericMethod_ConstructorMethod_ExtensionMethod_PInvokeMethod = KindOfElement.Method;
            public const KindOfElement KindOfCodeMember_Get_Set_Property_IndexerProperty_AutoProperty = KindOfElement.Property;
        }
    }
}
