// Stand-in for engine namespaces that the parts import with `using` but take no type from
// (NDepend.Library, NDepend.CQLinq(.Helpers), NDepend.Windows, NDepend.Util, NDepend.Reflection,
// NDepend.Context, NDepend.CodeToCQLinq in NDepend.API; GalroRix.Core(.RawDataEntity(.Types)),
// GalroRix.Analysis.Rasterizer, NDepend.Core.CodeElementsImpl, NDepend.Core.CodeModelComparison and
// NodeLib.NodeLibSupport in GalroRix, and GalveNo.CodeQuery(.CQLMetaModel), GalveNo.CodeStructureContainer
// (.NativeProvider) and GalveNo.UIServices in the empty GalroRix classes CQLConstraint and
// CodeStructureFiller): declared so the imports resolve.
namespace NDepend.Library { }
namespace NDepend.CQLinq.Helpers { }
namespace NDepend.Windows { }
namespace NDepend.Util { }
namespace NDepend.Reflection { }
namespace NDepend.Context { }
namespace NDepend.CodeToCQLinq { }
namespace GalroRix.Core.RawDataEntity.Types { }
namespace GalroRix.Analysis.Rasterizer { }
namespace NDepend.Core.CodeElementsImpl { }
namespace NDepend.Core.CodeModelComparison { }
namespace NodeLib.NodeLibSupport { }
namespace GalveNo.CodeQuery.CQLMetaModel { }
namespace GalveNo.CodeStructureContainer.NativeProvider { }
namespace GalveNo.UIServices { }
