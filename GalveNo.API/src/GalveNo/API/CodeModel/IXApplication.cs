/*
 * Top-level code element exposing projects, namespaces, types, methods and fields, plus a
 * maintainability index.
 */
using System.Collections.Generic;

namespace GalveNo.API.CodeModel
{
    public interface IXApplication: IXCodeElement
    {
        List<IXProject> Projects { get; }
        List<IXNamespace> Namespaces { get; }
        List<IXType> Types { get; }
        List<IXMethod> Methods { get; }
        List<IXField> Fields { get; }

        int MaintainabilityIndex { get; }
    }
}
