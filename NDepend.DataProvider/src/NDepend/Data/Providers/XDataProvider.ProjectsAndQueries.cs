/*
 * Part of the XDataProvider class that connects the user interface to the analysis kernel. It
 * creates project files from a template or a blank project, loads projects, and lists recent
 * projects with their last analysis date and trend metrics. It runs an analysis in a separate
 * console process whose progress and log lines come back over a named pipe and are posted to the
 * UI thread. It also reports license status, runs code queries through a pool of reusable
 * executors, and starts query computation when a session opens. Init must run first, because most
 * members read m_Kernel, m_ProxyNotifications or entryPointStandalone, which only Init assigns.
 */
using Avalonia.Threading;
using Avalonia.Platform.Storage;
using IxlaVel.Proxy.SonarQube;
using JArchitect.Proxy;
using JArchitect.Proxy.Resource;
using JArchitect.Proxy.Resource.WindowsManager.Project;
using NDepend;
using NDepend.Analysis;
using NDepend.AnalysisImpl;
using NDepend.Base;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core;
using NDepend.Core.AnalysisImpl;
using NDepend.Core.AnalysisImpl.AnalysisLogging;
using NDepend.Core.AnalysisImpl.BaselineStore;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.File;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.CodeQueryImpl.InternalAPI.CompletionImpl;
using NDepend.Core.CodeQueryImpl.InternalAPI.Edition;
using NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult;
using NDepend.Core.CodeQueryImpl.InternalAPI.ParsingResult;
using NDepend.Core.ClusterOfComponentImpl;
using NDepend.Core.ProjectImpl;
using NDepend.Core.Server;
using NDepend.Helpers;
using NDepend.Helpers.IO;
using NDepend.Helpers.Metrics;
using NDepend.Helpers.Threading;
using NDepend.Helpers.Zip;
using NDepend.Issue;
using NDepend.Path;
using NDepend.PlatformAbstraction;
using NDepend.Product;
using NDepend.Product.Activation;
using NDepend.Product.Server;
using NDepend.Project;
using NDepend.Rules;
using NDepend.Rules.OtherRules.Engine;
using NDepend.Rules.Url;
using NDepend.UI.Base.KernelInterface;
using NDepend.UI.Base.KernelInterface.Env;
using NDepend.UI.Base.KernelInterface.Load;
using NDepend.UI.Top;
using NDepend.UI.Top.KernelImpl;
using NDepend.UI.Top.Startup;
using NDepend.UI.Top.Startup.Standalone;
using Newtonsoft.Json;
using SarifRuleGenerator;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Export;
using GalveNo.API.Issue;
using GalveNo.API.Lib;
using GalveNo.API.Licensing;
using GalveNo.API.Platform.CPP;
using GalveNo.API.Providers;
using GalveNo.API.Query;
using GalveNo.API.Settings;
using GalveNo.CodeModel;

namespace NDepend.Data.Providers
{
    public partial class XDataProvider
    {
        /// <summary>
        /// Creates a blank project file at location and loads it back as an IProject with the
        /// default code queries. Returns false with a reason when the name is blank, the path is
        /// invalid, the folder can't be created or the save fails.
        /// </summary>
        static bool TryCreateProjectFile(
           string projectName,
           string location,
           bool IsCProject,
           bool IsPhysical,
           string CppStandard,
           out NDepend.Project.IProject project,
           out string failureReason)
        {
            project = null;
            // Trim makes a name of only spaces, such as "   ", fail the same way as an empty name.
            if (projectName.Trim().Length == 0)
            {
                failureReason = "Project name can't be empty or only spaces.";
                return false;
            }

            if (!PathHelpers.TryGetAbsoluteFilePath(location, out var projectFilePath, out failureReason))
            {
                // The helper's own reason is kept on a second line below a general message.
                failureReason = "The location is not a valid file path.\r\n" + failureReason;
                return false;
            }

            // Be sure the dir exists
            if (!projectFilePath.ParentDirectoryPath.Exists)
            {
                // A missing parent folder is created first, because the blank project can't be
                // saved into a folder that doesn't exist.
                if (!FileHelper.TryCreateDirectory(projectFilePath.ParentDirectoryPath, "create project file", out var tryCreateDirectoryFailureReason))
                {
                    failureReason = tryCreateDirectoryFailureReason;
                    return false;
                }
            }

            if (!ProjectHelper.TrySaveBlankProjectToFile(projectName, projectFilePath, out failureReason))
            {
                return false;
            }

            // The project is read back from disk, so the returned object reflects what was
            // actually saved.
            var b2 = ProjectHelper.TryLoadProjectFromFile(projectFilePath, out project, out failureReason);

            // The default code queries are set on the loaded in-memory project only; nothing here
            // saves the file again.
            project.CodeQueries.SetDefaultCodeQueries();

            return true;

        }


        public string GetFirstFreeNDependOutFolder()
        {
            // SpecialFolderOption.Create asks the system to create the Documents folder if needed;
            // the check below still throws when it doesn't exist.
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            if (!Directory.Exists(documents))
                throw new DirectoryNotFoundException("Documents folder not found.");
            // This returns the first numbered folder that doesn't exist yet, without creating it.
            // Example: with IxlaVelOut1 and IxlaVelOut2 present, it returns IxlaVelOut3.
            for (int i = 1; i < int.MaxValue; i++)
            {
                string candidate = System.IO.Path.Combine(documents, $"IxlaVelOut{i}");
                if (!Directory.Exists(candidate))
                    return candidate;
            }

            // This is reached only when every numbered folder up to int.MaxValue - 1 already
            // exists.
            return "";
        }

        /// <summary>
        /// Runs NDepend.Console.exe from the application's base folder on projectPath and passes
        /// the pipe name after the /AnalysisLogServerProcessId switch. It blocks the calling thread
        /// until the process exits.
        /// </summary>
        static void RunNDependConsole(string projectPath, string pipe)
        {
            // Path to your host app location
            string appDir = System.AppContext.BaseDirectory;

            // Path to the console app
            string consolePath = System.IO.Path.Combine(appDir, "NDepend.Console.exe");
            // ArgumentList passes each value as a separate argument, so a project path that
            // contains spaces still arrives as one argument.
            using var proc = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = consolePath,
                    ArgumentList = { projectPath, "/AnalysisLogServerProcessId", pipe },
                    UseShellExecute = false,
                    CreateNoWindow = true,
                }
            };
            proc.Start();
            // The exit code is not read; the caller only learns that the process has ended.
            proc.WaitForExit();
        }




        /// <summary>
        /// Aborts the running analysis.
        /// </summary>
        public void AbortAnalysis()
        {
            // The stop request goes to NDependRunner, which also starts the console run in
            // AnalyzeProject.
            NDependRunner.Abort();
        }


        /// <summary>
        /// Retrieves information about a project using its XML project file.
        /// Provides the latest analysis date and optionally the most recent tendance metrics data.
        /// </summary>
        /// <param name="projectFilePath">The ndproj file</param>
        /// <param name="includeMetrics">True to include the most recent NDepend metric dattempt</param>
        /// <param name="dateTime">Output argument. The datetime of the most recent analysis result file. i.e  either 12/04/2025 10:40:00  or null</param>
        /// <param name="metrics">Output argument. The most recent NDepend metric datattempt</param>
        public void GetProjectInfos(string projectFilePath, bool includeMetrics, ref DateTime? dateTime,
            ref List<GalveNo.CodeModel.TrendMetricsData> metrics)
        {

            // A missing file throws instead of returning, unlike a missing output folder below.
            if (!File.Exists(projectFilePath))
                throw new FileNotFoundException("Project file not found.", projectFilePath);

            XDocument doc = XDocument.Load(projectFilePath);
            // This takes the first OutputDir element anywhere in the file. A relative value is
            // taken from the project file's folder.
            string outputDir = doc.Descendants("OutputDir")
                .FirstOrDefault()?.Value;
            // On an early return, dateTime and metrics keep the values the caller passed in,
            // because both are ref parameters.
            if (string.IsNullOrWhiteSpace(outputDir))
                return;
            // Path.Combine returns outputDir unchanged when it is already an absolute path.
            outputDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(projectFilePath), outputDir);
            if (!Directory.Exists(outputDir))
                return;

            // This picks the newest .jdar (Java) or .cdar (C/C++) by last write time. dateTime
            // becomes null when the folder holds none.
            var latestJdar = Directory
                .EnumerateFiles(outputDir, "*.?dar")
                .OrderByDescending(f => File.GetLastWriteTime(f))
                .FirstOrDefault();
            if (latestJdar == null)
                dateTime = null;
            else
                dateTime = File.GetLastWriteTime(latestJdar);

            // Metrics are read from the same output folder, and only when the caller asks for
            // them.
            if (includeMetrics)
                metrics = GetMetricsData(outputDir);
        }
        /// <summary>
        /// Returns null for a null, blank or unparsable string. The exact SupportedDateFormats are
        /// tried first, with the invariant culture.
        /// </summary>
        static DateTime? TryParseAnalysisDate(string raw)
        {
            if (string.IsNullOrWhiteSpace(raw))
                return null;

            if (DateTime.TryParseExact(raw, SupportedDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime exactParsed))
            {
                return exactParsed;
            }

            // The fallback uses the current culture, so the same text can parse differently on
            // machines with different regional settings.
            if (DateTime.TryParse(raw, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime parsed))
            {
                return parsed;
            }

            return null;
        }

        /// <summary>
        /// Returns the item with the newest AnalysisDate. Items whose date can't be parsed are
        /// dropped, so a list where no date parses returns null, the same as an empty or null list.
        /// </summary>
        public static TrendMetricsData GetLatest(List<TrendMetricsData> list)
        {
            if (list == null || list.Count == 0)
                return null;

            return list
                .Select(item => new { Item = item, ParsedDate = TryParseAnalysisDate(item.AnalysisDate) })
                .Where(x => x.ParsedDate.HasValue)
                .OrderByDescending(x => x.ParsedDate.Value)
                .Select(x => x.Item)
                .FirstOrDefault();
        }





        /// <summary>
        /// Builds a short caption for a baseline item, either its age measured from now or the time
        /// span it stands for.
        /// </summary>
        static string GetItemCaption(System.DateTime now, BaselineStoreItem item)
        {
            // An available item is measured by the age of its analysis result; any other kind uses
            // the DeltaRepresented stored on the item.
            TimeSpan timeSpanRepresented = BaselineStoreItemKindHelpers.IsAvailable(item.Kind) ? now - item.AnalysisResultRef.Date : item.DeltaRepresented;

            // Compute Caption ex: 4hours
            string caption = DateHelper.GetRoughTimeSpanDescriptionShortUnit(timeSpanRepresented);

            // More than 7 days => Nd...
            if (timeSpanRepresented > 7.ToDays())
            {
                // Past seven days only whole days are shown: a span of 10 days and 20 hours
                // truncates to 10, followed by d.
                caption = IntegerHelper.IntToStringWith1000Spaces((int)timeSpanRepresented.TotalDays) + "d";
            }
            return caption;
        }


        /// <summary>
        /// Return a list of baseline to compare with
        /// </summary>
        public void GetItemsToCompareWith(Action<List<BaselineInfo>> action)
        {
            // Passes the caller one entry per baseline candidate, followed by a final entry for
            // the current analysis. Requires an open session, because the session state is read
            // without a null check.
            List<BaselineInfo> baselineInfos = [];
            DateTime now = DateTime.Now;
            IAnalysisResultRef currentAnalysisResultRef = m_Kernel.Session.State.CurrentAnalysisProperties.AnalysisResult.AnalysisResultRef;
            IAnalysisResultRef fromCompareWithRef = null;

            // When in DiffMode, "now" when describing deltas 
            // is the date of older analysis
            if (m_Kernel.Session.State.DiffMode == DiffMode.Diff)
            {
                // In diff mode the older analysis becomes the reference that the baseline deltas
                // are described from.
                fromCompareWithRef = m_Kernel.Session.State.OlderAnalysisProperties.AnalysisResult.AnalysisResultRef;
            }

            BaselineStoreItem[] baselineStoreItems = BaselineStoreHelpers.GetBaselineStoreItems(m_Kernel.Session.State.CurrentProject, now, currentAnalysisResultRef, fromCompareWithRef);


            foreach (BaselineStoreItem item in baselineStoreItems)
            {

                var baselineInfo = new BaselineInfo();
                baselineInfo.Caption = GetItemCaption(now, item);
                // An item without an analysis result gets an empty path, so callers can tell it
                // apart from one backed by a file.
                if (item.AnalysisResultRef != null)
                    baselineInfo.FullPath = "" + item.AnalysisResultRef.AnalysisResultFilePath;
                else
                    baselineInfo.FullPath = "";
                baselineInfos.Add(baselineInfo);
            }

            // The "current" entry always comes last, after every baseline item.
            if (currentAnalysisResultRef != null)
            {
                var baselineInfo = new BaselineInfo();
                baselineInfo.Caption = "current";
                baselineInfo.FullPath = "" + currentAnalysisResultRef.AnalysisResultFilePath;
                baselineInfos.Add(baselineInfo);
            }

            // The callback runs on the calling thread; nothing here posts it to the UI dispatcher.
            action?.Invoke(baselineInfos);
        }
        /// <summary>
        /// Builds a descriptor for each recent project whose file still exists and hands the whole
        /// list to the callback. Language and image are fixed values rather than read from the
        /// project.
        /// </summary>
        public void GetMostRecentProjects(bool includeMetrics, Action<List<GalveNo.CodeModel.ProjectDescriptor>> action)
        {
            List<GalveNo.CodeModel.ProjectDescriptor> projects = new();
            NDepend.Helpers.IReadOnlyList<IProjectRef> projectRefs = MostRecentProjectsHelper.GetMostRecentProjects();

            foreach (var item in projectRefs)
            {
                // Entries whose project file has been deleted or moved are skipped, not reported.
                if (item.ProjectFilePath.Exists)
                {
                    DateTime? lastAnalysisDate = null;
                    lastAnalysisDate = null;
                    GalveNo.CodeModel.ProjectDescriptor descriptor = new();
                    descriptor.ProgrammingLanguage = GalveNo.API.Analysis.Programminglanguage.CPP;
                    descriptor.Image = "NodeIcon_JavaProject.PNG";
                    descriptor.Name = item.ProjectName;
                    List<GalveNo.CodeModel.TrendMetricsData> metrics = new();
                    // GetProjectInfos fills the date, and the metrics too when includeMetrics is
                    // true; both stay at their starting values when the output folder can't be
                    // found.
                    GetProjectInfos(item.ProjectFilePath.ToString(), includeMetrics, ref lastAnalysisDate, ref metrics);


                    // Set values on descriptor
                    if (lastAnalysisDate != null)
                    {
                        // The nullable date is formatted with the current culture.
                        descriptor.AnalysisDate = lastAnalysisDate.ToString();
                    }
                    else
                    {
                        descriptor.AnalysisDate = "No Analysis Result";
                    }
                    // The descriptor is added before FilePath and the counts are set, which works
                    // because the list holds a reference to the same object.
                    projects.Add(descriptor);

                    descriptor.FilePath = item.ProjectFilePath.ToString();
                    if (includeMetrics)
                    {
                        var trend = GetLatest(metrics);
                        if (trend != null)
                        {



                            // Each count is read only when its key is present, so missing metrics
                            // leave the descriptor's defaults in place.
                            if (trend.MetricsValues.ContainsKey("# Issues"))
                            {
                                descriptor.Issues = (int)trend.MetricsValues["# Issues"];
                            }
                            int qNumber = 0;
                            if (trend.MetricsValues.ContainsKey("# Quality Gates"))
                            {
                                qNumber = (int)trend.MetricsValues["# Quality Gates"];

                            }

                            if (trend.MetricsValues.ContainsKey("# Quality Gates Fail"))
                            {
                                descriptor.GatesFailed = (int)trend.MetricsValues["# Quality Gates Fail"];
                            }
                            if (trend.MetricsValues.ContainsKey("# Quality Gates Warn"))
                            {
                                descriptor.GatesWarned = (int)trend.MetricsValues["# Quality Gates Warn"];
                            }
                            if (qNumber > 0)
                            {
                                // Passed gates are whatever isn't failed or warned: 10 gates with
                                // 2 failed and 1 warned give 7. With no "# Quality Gates" value,
                                // GatesPassed is left unset.
                                descriptor.GatesPassed = qNumber - descriptor.GatesFailed - descriptor.GatesWarned;

                            }
                        }


                    }
                }
            }


            // The list is in the order the recent-projects helper returned, minus the skipped
            // entries.
            action?.Invoke(projects);
        }
        public string GetReportPath()
        {

            // The report is expected directly in the current project's output folder; an empty
            // string means it hasn't been generated.
            string t = m_Kernel.GetCurrentProject().GetOutputDirectoryAbsolutePath().ToString() + "/IxlaVelReport.html";
            if (File.Exists(t))
            {
                return t;
            }
            return string.Empty;

        }
        /// <summary>
        /// Runs one analysis: it sets up a named pipe for the console's logs, optionally runs
        /// SonarQube, starts the console run and reports its exit code through AnalysisReady.
        /// </summary>
        public async void AnalyzeProject(string projectPath, SonarQubeConfig? sonarConfig, string outputFolder, bool isFullAnalysis)
        {

            /// Add Coding rules Extension for coding skill
            InsertCodingSkills(projectPath);


            // Combines the process id with a per-call counter, so overlapping runs use different
            // pipe names: process 4321 with counter 7 gives 4321007.
            int pipeId = (Environment.ProcessId * 1000) + localCounter++;

            // The server accepts one client, reads only, and uses asynchronous I/O with 64 KB
            // buffers. Its name is also given to the logger and to the console run, so both ends
            // use the same pipe.
            string pipe = pipeId + "";
            // Setup the named pipe server

            NamedPipeServerStream? pipeServer = new(
                pipe,
                PipeDirection.In,
                1,
                PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous,
                65536, 65536);

            // Tell NDepend logger the pipe name
            InterProcessLogger.NamedPipe = pipe;

            // The unbounded channel separates reading the pipe from UI delivery, so a busy UI
            // thread never slows the reads.
            var channel = Channel.CreateUnbounded<string>();

            // Producer: pipe reader
            _ = Task.Run(async () =>
            {
                // The reader waits here until the console process connects to the pipe.
                await pipeServer.WaitForConnectionAsync();
                using (var reader = new StreamReader(pipeServer))
                {
                    // Whole lines are read, however the pipe's reads cut them; the end of the
                    // stream (the writing end closed the pipe) ends the producer loop. Trim removes
                    // surrounding spaces.
                    string line;
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        await channel.Writer.WriteAsync(line.Trim());
                    }
                }
            });

            // Consumer: pump into UI on dispatcher thread
            _ = Task.Run(async () =>
            {
                await foreach (var msg in channel.Reader.ReadAllAsync())
                {
                    // Capture msg locally so the UI lambda sees the correct value
                    var capturedLine = msg;

                    // Every notification is posted to the Avalonia UI thread, so
                    // m_ProxyNotifications is only called there.
                    Dispatcher.UIThread.Post(() =>
                    {
                        try
                        {

                            // Split with a limit of 3 lets the text contain '$':
                            // "Progress$42$Parsing $x" gives 42 and "Parsing $x". A value above
                            // 255 fails byte.TryParse, and the line is dropped.
                            if (capturedLine.StartsWith("Progress"))
                            {
                                string[] m = capturedLine.Split('$', 3);
                                if (m.Length == 3 && byte.TryParse(m[1], out byte b))
                                {
                                    m_ProxyNotifications.AnalysisProgress(
                                        b,
                                        m[2]
                                    );
                                }

                            }
                            else if (capturedLine.StartsWith("Log"))
                            {
                                // This split has no limit, so a log line must have exactly two
                                // '$': "Log$Info$Done" gives "Info" and "Done", while a message
                                // containing another '$' is ignored.
                                string[] m = capturedLine.Split('$');
                                if (m.Length == 3)
                                    m_ProxyNotifications.AnalysisLog(
                                        m[1],
                                        m[2]
                                    );

                            }
                        }
                        catch (Exception)
                        {
                            // Never let this escape into the runtime
                        }
                    });
                }
            });



            // A short pause comes before the SonarQube step and the console launch.
            await Task.Delay(100);
            // SonarQube runs only when a config is given and its ActivateSonarQubeExecution flag
            // is true. Any exception it throws is swallowed, so the analysis still runs.
            if (sonarConfig != null && sonarConfig.ActivateSonarQubeExecution == true)
            {
                try
                {
                    SonarQubeController sonarQubeController = new SonarQubeController(sonarConfig.SonarQubeServer, sonarConfig.Token, sonarConfig.ProjectPropertiesPath);
                    // The output folder is resolved against the project file's folder, and
                    // SonarQube log text is posted to the UI as "Info" log entries.
                    await sonarQubeController.TreatSonarQubeExecution(sonarConfig, System.IO.Path.Combine(System.IO.Path.GetDirectoryName(projectPath), outputFolder), (logs) =>
                    {
                        Dispatcher.UIThread.Post(() =>
                       m_ProxyNotifications.AnalysisLog("Info", logs));
                    });
                }
                catch (Exception)
                {

                }

            }

            // Run analysis on a background thread without blocking UI thread.
            var exitCodeTask = NDependRunner.RunNDependConsoleAsync(projectPath, isFullAnalysis, pipe);
            // The exit code is awaited before AnalysisReady, so that notification comes after the
            // console run has ended.
            int exitCode = await exitCodeTask;


            m_ProxyNotifications.AnalysisReady(projectPath, exitCode);


        }

        /// <summary>
        /// Writes a new project file from an embedded template, or asks through the callback before
        /// replacing an existing one. A null message in the callback means the file was written.
        /// </summary>
        public void CreateProject(string projectName, string projectPath, string lang, string standard, bool isPhysical, bool isCERT, bool isCWE, bool isMisra, bool isAutoSar, bool isToOverride, Action<string> action)
        {
            if (File.Exists(projectPath) && !isToOverride)
            {
                // Nothing is written in this branch; the caller has to call again with
                // isToOverride set to replace the file.
                action?.Invoke("Project already exists, do you want to override it?");
            }
            else
            {
                string resourceName = "JArchitect.Proxy.Resource.project.jdproj";
                // The template is an embedded resource in the executing assembly, read whole as
                // text.
                TextReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
                string yourCompileTimeConstant = reader.ReadToEnd();
                // Each placeholder is replaced by plain text substitution. The output folder is
                // the next free numbered folder under Documents, which isn't created here.
                yourCompileTimeConstant = yourCompileTimeConstant.Replace("$OutputDir$", GetFirstFreeNDependOutFolder());
                yourCompileTimeConstant = yourCompileTimeConstant.Replace("$ProjectName$", projectName);
                yourCompileTimeConstant = yourCompileTimeConstant.Replace("$Platform$", "Java");
                yourCompileTimeConstant = yourCompileTimeConstant.Replace("$CppStandard$", standard);
                yourCompileTimeConstant = yourCompileTimeConstant.Replace("$NDependVersion$", "2026.1.0.33");
                // WriteAllText replaces any existing file at projectPath.
                File.WriteAllText(projectPath, yourCompileTimeConstant);

                action?.Invoke(null);
            }
        }
        /// <summary>
        /// Maps an activation status to LicenseData by searching the lower-cased about-dialog text
        /// for keywords. Earlier checks win, and LicenseKind keeps its default when no check
        /// matches.
        /// </summary>
        LicenseData GetLicenseData(IActivationStatus activationStatus)
        {
            LicenseData licenseData = new();
            licenseData.AllowProductToRun = activationStatus.AllowProductToRun;
            licenseData.LicenseMessage = activationStatus.AboutDialogActivationText;
            if (!activationStatus.AllowProductToRun)
            {
                // When the product may not run, text containing "expired" gives TRIAL_EXPIRED, and
                // "manualtrial" gives TRIAL_NO_KEY.
                if (activationStatus.AboutDialogActivationText.ToLower().Contains("expired"))
                    licenseData.LicenseKind = LicenseKind.TRIAL_EXPIRED;

                else if (activationStatus.AboutDialogActivationText.ToLower().Contains("manualtrial"))
                    licenseData.LicenseKind = LicenseKind.TRIAL_NO_KEY;

                else if (activationStatus.AboutDialogActivationText.ToLower().Contains("license key") &&
                    activationStatus.AboutDialogActivationText.ToLower().Contains("expired"))
                    licenseData.LicenseKind = LicenseKind.KEY_EXPIRED;
            }
            else
            {
                // When it may run, text containing "left" gives TRIAL_WITH_KEY before the
                // developer and build-machine flags are looked at.
                if (activationStatus.AboutDialogActivationText.ToLower().Contains("left"))
                    licenseData.LicenseKind = LicenseKind.TRIAL_WITH_KEY;

                else if (activationStatus.SupportDeveloper && activationStatus.SupportBuildMachine)
                    licenseData.LicenseKind = LicenseKind.DEV_AND_BUILD;

                else if (activationStatus.SupportBuildMachine)
                    licenseData.LicenseKind = LicenseKind.BUILD_MACHINE;
                else if (activationStatus.SupportDeveloper)
                    licenseData.LicenseKind = LicenseKind.DEV;
            }
            return licenseData;
        }

        /// <summary>
        /// Init NDepend environment.
        /// </summary>
        /// <param name="proxyNotifications"></param>
        /// <param name="action"> license data accepted, message to show, language </param>
        public void Init(IProxyNotifications proxyNotifications, Action<LicenseData, string, Programminglanguage> action)
        {
            // The notifications sink is stored first, because the message box shower created below
            // is built from it.
            m_ProxyNotifications = proxyNotifications;

            standaloneStartupContext = new StandaloneStartupContext(new InProcessAnalysis(), null);
            entryPointStandalone = new EntryPointStandalone();
            // The kernel starts with no command-line arguments and in-process analysis.
            m_Kernel = (NDepend.UI.Top.KernelImpl.Kernel)entryPointStandalone.InitKernel(new string[] { }, standaloneStartupContext);


            m_Kernel.App.Context.MessageBoxShower = new MessageBoxShower(m_ProxyNotifications);
            var activationStatus = m_Kernel.App.Context.ActivationStatus;
            // The executor pool starts with one executor; GetFreeExecutor adds more when all of
            // them are busy.
            _executors.Add(new NDepend.Proxy.CodeQuery.QueryExecutor(m_Kernel));

            // Subscribing here makes every session the kernel opens go through
            // Events_OnSessionOpened, which is what starts query computation.
            m_Kernel.App.Events.OnSessionOpened += Events_OnSessionOpened;

            LicenseData ld = GetLicenseData(activationStatus);

            // The callback receives the license data, the current UI language and a fixed CPP
            // language.
            action?.Invoke(ld, m_Kernel.App.Options.CurrentLanguage, Programminglanguage.CPP);





        }



        public void ActivateLicenseKey(string licenseKey, Action<string, GalveNo.API.Licensing.LicenseData> action)
        {

            ServerOperationError? error;
            // The key is activated through the standalone entry point created in Init.
            IActivationStatus activationStatus = entryPointStandalone.ActivateLicenseKey(licenseKey, out error);

            var licenseData = GetLicenseData(activationStatus);

            // The callback gets either an error text with null data, or null with the new license
            // data, never both.
            if (error != null)
                action.Invoke(error.ErrorString, null);
            else
                action.Invoke(null, licenseData);
        }

        public DashboardData GetDashboardData(bool includeissues = true)
        {
            // A new provider is created on every call; nothing is cached between calls.
            DashboardProvider p = new DashboardProvider();
            return p.GetDashboardData(includeissues);
        }
        /// <summary>
        /// Returns the first executor marked free, or creates a new one and adds it to the pool, so
        /// the pool grows to the largest number of queries running at once.
        /// </summary>
        private NDepend.Proxy.CodeQuery.QueryExecutor GetFreeExecutor()
        {
            NDepend.Proxy.CodeQuery.QueryExecutor? freeExecutor = _executors.FirstOrDefault(e => e.IsFree);

            if (freeExecutor is not null)
                return freeExecutor;

            NDepend.Proxy.CodeQuery.QueryExecutor? freeExecutor2 = new NDepend.Proxy.CodeQuery.QueryExecutor(m_Kernel);
            _executors.Add(freeExecutor2);
            return freeExecutor2;

        }
        public void GetSonarQubeRules(SonarQubeConfig config, Action<string, string> action)
        {
            // The fetch starts on a thread-pool thread, and both results and errors are posted to
            // the UI thread.
            Task.Run(() =>
            {
                try
                {
                    SonarRuleFetcher sonarRuleFetcher = new SonarRuleFetcher(config.SonarQubeServer, config.Token, config.ProjectPropertiesPath);
                    sonarRuleFetcher.GetSonarQubeRulesAsync(config.ProjectPropertiesPath, (xml, err) =>
                    {
                        Dispatcher.UIThread.Post(() => action(xml, err));
                    });
                }
                catch (Exception ex)
                {
                    // An exception thrown while creating the fetcher or starting the fetch is
                    // reported as null XML with the exception message.
                    Dispatcher.UIThread.Post(() => action(null, ex.Message));
                }
            });
        }
        public void ExecuteQuery(string query,
            string scope,
            int page,
            int sorted,
            int pagesize,
            bool ascending,
            GroupingMode groupingMode,
            Action<CCQueryResult> action)
        {
            var executor = GetFreeExecutor();
            // The executor is marked busy before the query starts, so a second call made meanwhile
            // gets a different executor.
            executor.IsFree = false;
            executor.ExecuteQuery(query, scope,
                page, sorted, pagesize, ascending, groupingMode,
                (result) =>
                {
                    action?.Invoke(result);
                    // The executor is marked free only after the caller's callback has returned.
                    executor.IsFree = true;
                });

        }
        public void ExportQuery(
            string queryString, ExportToWhat exportToWhat, string scope, GroupingMode groupingMode, Action<CCQueryResult> action)
        {
            // Exports always use a new executor outside the pool, so they never hold one that
            // ExecuteQuery or completion is waiting for.
            var executor = new NDepend.Proxy.CodeQuery.QueryExecutor(m_Kernel);
            executor.ExportQuery(queryString, exportToWhat, scope, groupingMode, action);

        }
        public List<string> GenerateCompletionItems(string text, int caret)
        {
            // Completion takes a free executor but doesn't mark it busy, because it gets its
            // result synchronously.
            var executor = GetFreeExecutor();
            var completionItems = executor.GenerateCompletionItems(text, caret);
            return completionItems;
        }
        public void LoadProject(string projectFile)
        {
            // Recycle runs first, to release whatever the previous project held before the new one
            // loads.
            Recycle();

            var fetcher = new SarifRuleGenerator.SarifRuleFetcher();
            fetcher.GenerateRulesFromAllPlugins(projectFile);
            /// Add Coding rules Extension for coding skill
            InsertCodingSkills(projectFile);


            IProjectRef projectRef = new ProjectRef("test",
                                            PathHelpers.ToAbsoluteFilePath(projectFile),
                                            System.DateTime.Now);
            // The path is stored before loading, because Events_OnSessionOpened reads this file
            // when the session opens.
            m_currentProjectFile = projectFile;
            var project = GetProject(projectRef);
            if (project == null)
            {
                // If the file can't be loaded, an error is reported and the project isn't added to
                // the recent list.
                m_ProxyNotifications.ProjectError("Project file can't be loaded.");
                return;
            }
            MostRecentProjectsHelper.AddMostRecentProject(project.GetProjectRef(System.DateTime.Now));

            var list = new LoadingActionCollection();

            // With a previous analysis result the kernel loader opens it as a session. Without one
            // the UI gets only the raw project XML through ProjectOpened.
            if (project.TryGetMostRecentAnalysisResultRef(out IAnalysisResultRef? most))
            {
                list.Add(new LoadingAction_LoadAnalysisResult(AnalysisMode.Standalone, most!));
                m_Kernel.App.Loader.Load(list);
            }
            else
            {
                m_ProxyNotifications.ProjectOpened(File.ReadAllText(projectFile));
            }

        }
        static NDepend.Project.IProject? GetProject(IProjectRef projectRef)
        {
            // The failure reason is discarded; callers only see null.
            if (!ProjectHelper.TryLoadProjectFromFile(projectRef.ProjectFilePath, out var project, out _))
            {
                return null;
            }
            return project;
        }
        /// <summary>
        /// Handles a newly opened session: it sends the session data to the UI, builds the model,
        /// and starts computing all queries in the background.
        /// </summary>
        void Events_OnSessionOpened()
        {

            // A null session at this point is reported to the UI as an aborted analysis.
            if (m_Kernel.Session is null)
            {
                m_ProxyNotifications.ProjectError("Analysis Aborted");

            }
            else
            {
                Func<bool> b = () => true;
                // A new result cache is created for each session, so results from an earlier
                // project are not reused.
                m_QueryExecutionSuperficialResultCache = new QueryExecutionSuperficialResultCache();
                QueryEditionContext c = new QueryEditionContext(m_Kernel, null);

                var sessionData = new GalveNo.API.Providers.SessionData();

                // The dashboard goes out without issues, and the project file text is read from
                // disk again so the UI sees the settings that are current now.
                sessionData.DashboardData = GetDashboardData(includeissues: false);
                sessionData.SettingsPath = m_currentProjectFile;
                sessionData.Settings = File.ReadAllText(m_currentProjectFile);
                m_ProxyNotifications.SessionOpened(sessionData);


                m_QueryPersistence = new QueryPersistence(m_Kernel, UI.Top.KernelImpl.Kernel.m_GlobalQueriesController,
                    new NDepend.Helpers.Threading.ThreadPoolImpl());



                // BuildModel runs before the async computer is created, so the model exists before
                // any query runs.
                BuildModel();

                IAsyncComputer asyncComputer = QueryManagerInternalAPI.CreateAsyncQueryComputer(
                    c,
                    m_QueryExecutionSuperficialResultCache,
                    b);
                // All handlers are attached before CompileAndRunAllQueries starts, so no result
                // event fires before it has a handler.
                asyncComputer.OnIssuesComputed += OnIssuesComputedHandler;
                asyncComputer.OnJustMyCodeComputed += AsyncComputer_OnJustMyCodeComputed;

                asyncComputer.OnQuerySuperficialResultComputed += AsyncComputer_OnQuerySuperficialResultComputed;
                asyncComputer.OnAllQueriesComputed += AsyncComputer_OnAllQueriesComputed;
                asyncComputer.CompileAndRunAllQueries(NDepend.UI.Top.KernelImpl.Kernel.m_GlobalQueriesController);


            }



        }

        private void AsyncComputer_OnAllQueriesComputed()
        {
            m_ProxyNotifications.AllQueriesComputed();
        }

        private void AsyncComputer_OnQuerySuperficialResultComputed(string arg1, QueryExecutionSuperficialResult arg2)
        {
            // A status is chosen in a fixed order and the first match wins: a rule with trend
            // updates disabled and 3 violations reports QUERY_NO_TREND_METRICS, not
            // ISSUES_ON_CURRENT_ANALYSIS. A query with no other condition and 0 violations keeps
            // the starting status.
            var status = QueryStatus.QUERY_NOT_REFERENCE_JUSTMYCODE;
            if (arg2.CurrentStatus == QueryExecutionCurrentStatus.CannotExecuteBecauseParsingIssue
                 || arg2.CurrentStatus == QueryExecutionCurrentStatus.NotExecutedBecauseTimeout)
                status = QueryStatus.QUERY_NOT_EXECUTED;
            else if (arg2.CurrentStatus == QueryExecutionCurrentStatus.CannotExcecuteBecauseDifferentAssembliesAnalyzed)
                status = QueryStatus.QUERY_DIFERENT_ASSEMBLIES_UNDER_ANALYSIS;
            else
            if (arg2.CurrentStatus == QueryExecutionCurrentStatus.CannotExecuteBecauseInitMethodProhibitedUsingOtherCode)
                status = QueryStatus.QUERY_INIT_METHOD_PROHIBITED;
            else
            if (arg2.KindOfCodeQueryExpression == KindOfCodeQueryExpression.RuleWithUpdateTrendDisabled)
                status = QueryStatus.QUERY_NO_TREND_METRICS;
            else
                if (arg2.NbViolations != 0)
                status = QueryStatus.ISSUES_ON_CURRENT_ANALYSIS;

            // The number of matched nodes is cast to uint before it goes to the UI.
            m_ProxyNotifications.QueryResultAvailable(arg1, (uint)arg2.NbNodesMatched,
                status);
        }
        public GalveNo.API.Analysis.AnalysisData GetAnalysisData()
        {
            GalveNo.API.Analysis.AnalysisData analysisData = new GalveNo.API.Analysis.AnalysisData();
            // Requires an open session: every description is read from the current project in the
            // session state.
            analysisData.BaselineUIDescription = m_Kernel.Session.State.CurrentProject.BaselineInUI.GetBaselineSettingsDescription();
            analysisData.BaselineDescription = m_Kernel.Session.State.CurrentProject.BaselineDuringAnalysis.GetBaselineSettingsDescription();
            analysisData.HistoricAnalysisResults = m_Kernel.Session.State.CurrentProject.HistoricAnalysisResult.GetHistoricAnalysisResultSettingsDescription();
            var trendMetricOptions = m_Kernel.App.Options.TrendMetricsOptions;
            analysisData.TrendMetricsDescription = m_Kernel.Session.State.CurrentProject.Trend.GetTrendMetricsSettingsDescription(trendMetricOptions.LogRecurrence, trendMetricOptions.LogLabel);
            return analysisData;
        }
    }

}
