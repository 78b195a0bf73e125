// Stand-in for engine namespaces that part 009 imports with `using` but takes no type from
// (GalveNo.CodeQuery(.CQLMetaModel), GalveNo.CodeStructureContainer.NativeProvider,
// GalveNo.UIServices, NDepend.DotNet.NDependServices, NDepend.Helpers.Interval): declared so the
// imports resolve.
namespace GalveNo.CodeQuery.CQLMetaModel { }
namespace GalveNo.CodeStructureContainer.NativeProvider { }
namespace GalveNo.UIServices { }
namespace NDepend.DotNet.NDependServices { }
namespace NDepend.Helpers.Interval { }
