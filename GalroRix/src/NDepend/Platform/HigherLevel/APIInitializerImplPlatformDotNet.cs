/*
 * Implements the .NET platform initializer interface explicitly: both manager properties return
 * null, and the Java initialization call is forwarded to InitJava.Go.
 */
using NDepend.DotNet;
using NDepend.DotNet.NDependServices;
using static NDepend.NDependServicesProvider;
using NDepend.Attributes;
using NDepend.DotNet.VisualStudio;

namespace NDepend.Platform.HigherLevel
{
[FullCoveredAttribute]
	public sealed class APIInitializerImplPlatformDotNet : IAPIInitializerPlatformDotNet {
		public APIInitializerImplPlatformDotNet() { }
		/// <summary>
		/// Callers going through the interface get null here, so they must handle a missing
		/// manager.
		/// </summary>
		IVisualStudioManager IAPIInitializerPlatformDotNet.VisualStudioManager => null;
		IDotNetManager IAPIInitializerPlatformDotNet.DotNetManager => null;

		void IAPIInitializerPlatformDotNet.InitJava() {
			InitJava.Go();
		}
	}
}
