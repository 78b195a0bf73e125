using IxlaVel.Platform.Cpp;
using NDepend.AnalysisImpl;

namespace IxlaVel.Platform.HigherLevel
{
    public static class InitCpp
    {
        private static readonly object s_SyncRoot = new object();
        private static bool s_IsInitialized;

        /// <summary>
        /// Idempotent. Registers the C/C++ platform as the one that analyses the .cdproj projects.
        /// </summary>
        public static void Go()
        {
            lock (s_SyncRoot)
            {
                if (s_IsInitialized)
                {
                    return;
                }
                InProcessAnalysis.RegisterPlatform(".cdproj", new CppProviderImpl());
                s_IsInitialized = true;
            }
        }
    }
}
