/*
 * Sets up the Java platform once. Under a lock, a call returns at once if the platform root is
 * already initialized; otherwise a new Java platform with its provider becomes the shared
 * instance.
 */
using GalroRix.Platform.Java;
using GalroRix.CodeStructureContainer.JavaProvider;
using NDepend.Attributes;

namespace NDepend.Platform.HigherLevel {
	[FullCovered]
	public static class InitJava {
		private static readonly object s_SyncRoot = new object();
		public static void Go() {
			lock (s_SyncRoot) {
				if (PlatformRoot.IsInitialized) {
					return;
				}
				var platform = new GalroRix.Platform.Java.PlatformRoot();
				platform.SetProviderImpl(new JavaProviderImpl());
				PlatformRoot.Instance = platform;
			}
		}
	}
}
