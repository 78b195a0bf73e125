// Stand-in for engine namespaces that 007 files import with `using` but take no type from
// (NDepend.Library, NDepend.CQLinq(.Helpers), NDepend.Windows, NDepend.Util, NDepend.Reflection,
// NDepend.Context, NDepend.CodeToCQLinq): declared so the imports resolve.
namespace NDepend.Library { }
namespace NDepend.CQLinq.Helpers { }
namespace NDepend.Windows { }
namespace NDepend.Util { }
namespace NDepend.Reflection { }
namespace NDepend.Context { }
namespace NDepend.CodeToCQLinq { }
