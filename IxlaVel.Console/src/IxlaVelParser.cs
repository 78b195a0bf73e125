/*
 * Turns a callback-based analysis run into a blocking call. StartAnalysis creates a C# platform
 * manager and initializes it. Inside the init callback it attaches a named pipe when one was given
 * after /AnalysisLogServerProcessId, then analyzes with the full argument list. StartAnalysisSync
 * waits on an event until the completion action hands back the exit code.
 */
using System;
using System.Threading;
using GalveNo.API;
using GalveNo.API.Analysis;
using XDepend.Proxy;
using GalveNo.API.Licensing;
using System.IO.Pipes;
using Microsoft.Win32.SafeHandles;

namespace IxlaVel.Console
{
    class IxlaVelParser
    {
        public int StartAnalysisSync(string[] args)
        {
            var result = 0;
            using (ManualResetEvent doneEvent = new ManualResetEvent(false))
            {
                // The lambda writes the captured result before signalling, so the value read after
                // the wait is the one the analysis reported.
                StartAnalysis(args, (exitCode) =>
                    {
                        result = exitCode;
                        doneEvent.Set();
                    });

                doneEvent.WaitOne();
            }

            return result;
        }

        public void StartAnalysis(string[] args, Action<int> action)
        {
            // With an empty array nothing is started and the action is never invoked.
            if (args.Length > 0)
            {

                var pipeName = (string)null;
                // The last /AnalysisLogServerProcessId that has a following value wins, and its
                // value is also forwarded inside args.
                for (var i = 0; i < args.Length; i++)
                {
                    if (args[i] == "/AnalysisLogServerProcessId" && i + 1 < args.Length)
                        pipeName = args[i + 1];
                }

                var platformManager = PlatformManagerFactory.CreateInstance(Programminglanguage.CSharp);

                platformManager.Init(null, (licenseData, language, programmingLanguage) =>
                {
                    if (pipeName != null)
                        platformManager.InitNamedPipe(pipeName);
                    platformManager.AnalyzeProjectFromConsole(args, action);
                });


            }
        }

    }
}
