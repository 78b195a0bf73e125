// Stand-in for engine namespaces that GalroRix imports with `using` but takes no type from
// (NDepend.DotNet.NDependServices, NDepend.Helpers.Interval): declared so the imports resolve.
namespace NDepend.DotNet.NDependServices { }
namespace NDepend.Helpers.Interval { }
