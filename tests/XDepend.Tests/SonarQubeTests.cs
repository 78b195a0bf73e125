using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using GalveNo.API.CodeModel;
using GalveNo.GUI;
using IxlaVel.Proxy.SonarQube;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// P3: the SonarQube server of the settings (the stand-in stubs/SonarQube, on the Java sample's
    /// sources): its rules become the "SonarQube" rule group; before an analysis its quality gate
    /// is logged and its coverage (Cobertura) and issues (SARIF) are written for the project to import.
    /// </summary>
    public class SonarQubeTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;
        readonly string m_Properties;

        public SonarQubeTests(GuiSession session)
        {
            m_Session = session;
            m_Properties = Path.Combine(session.Dir, "sonar-project.properties");
            File.WriteAllText(m_Properties, "sonar.projectKey=javasample\nsonar.sources=src\n");
        }

        /// <summary>Starts the stand-in on the sample's folder; returns its address.</summary>
        Process StartServer(out string address)
        {
            var testDir = new DirectoryInfo(System.AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var server = Path.Combine(ConsoleTests.Root, "stubs", "SonarQube", "bin", testDir.Parent.Name, "net10.0", "SonarQube.dll");
            var portListener = new TcpListener(IPAddress.Loopback, 0);
            portListener.Start();
            int port = ((IPEndPoint)portListener.LocalEndpoint).Port;
            portListener.Stop();
            var process = Process.Start(new ProcessStartInfo("dotnet", "\"" + server + "\" " + port + " \"" + m_Session.Dir + "\"") { RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();
            address = "http://127.0.0.1:" + port;
            return process;
        }

        [AvaloniaFact]
        public void EachFieldEnablesSaveAndAFailedSynchronizeDropsTheSonarQubeGroup()
        {
            using var process = StartServer(out var address);
            try
            {
                MainView view = m_Session.MainView;
                object sonarGroup = null;
                var form = new SonarQubeSettingsForm(view);
                form.SonarQubeServerBox.Text = address;
                form.ProjectPropsBox.Text = m_Properties;
                Dispatcher.UIThread.RunJobs();
                form.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                form.ScannerArgsBox.Text = "-X";
                Dispatcher.UIThread.RunJobs();
                Assert.True(form.SaveChanges.IsEnabled);
                form.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                form.ActiveGroupToggleSwitch.IsChecked = true;
                Assert.True(form.SaveChanges.IsEnabled);
                form.CancelChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                // Synchronized twice, then the server is gone: the failed fetch takes the whole
                // SonarQube group out.
                for (int i = 0; i < 3; i++)
                {
                    if (i == 2)
                    {
                        process.Kill(true);
                        process.WaitForExit();
                    }
                    form.Synchronize.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    GuiSession.WaitUntil(() => !form.SpinnerBorder.IsVisible);
                    if (i == 0)
                        Assert.Contains("stub:StandardOutput", File.ReadAllText(m_Session.ProjectFile));
                    sonarGroup ??= view.ConfigSettings.GetGroupByName("SonarQube");
                }
                Assert.DoesNotContain(view.ConfigSettings.Queries.Groups, g => g.Name == "SonarQube");
                // The rules tree, first built by the import, lists the group once, so the failed fetch leaves none.
                view.ShowRulesConfig();
                Dispatcher.UIThread.RunJobs();
                Assert.DoesNotContain(((GalveNo.GUI.Settings.RulesForm)view.MainContentPanel.Child).RulesTreeView.rootItem.Items, i => ((Control)i).Tag == sonarGroup);
            }
            finally
            {
                process.Kill();
            }
        }

        [Fact]
        public async Task TheGateIsLoggedAndCoverageAndIssuesAreExported()
        {
            using var process = StartServer(out var address);
            try
            {
                var output = Path.Combine(m_Session.Dir, "sonar-out");
                var log = new List<string>();
                var config = new SonarQubeConfig { ActivateSonarQubeExecution = true, SonarQubeServer = address, ProjectPropertiesPath = m_Properties, Token = "squ_token" };
                await new SonarQubeController(address, config.Token, m_Properties).TreatSonarQubeExecution(config, output, log.Add);

                Assert.Contains("SonarQube quality gate Stand-in way: ERROR", log);
                Assert.Contains("  violations GT 0: 1 (ERROR)", log);
                var coverage = XDocument.Load(Path.Combine(output, "sonarqube-coverage.xml"));
                Assert.Equal("0", (string)coverage.Root.Attribute("line-rate"));
                Assert.Contains(coverage.Descendants("class"), c => (string)c.Attribute("filename") == Path.Combine(m_Session.Dir, "src/sample/shapes/Circle.java"));
                var sarif = File.ReadAllText(Path.Combine(output, "sonarqube-results.sarif"));
                Assert.Contains("\"uri\":\"" + Path.Combine(m_Session.Dir, "src/sample/app/Drawing.java") + "\"", sarif);
            }
            finally
            {
                process.Kill();
            }
        }

        [Fact]
        public void CoverageRatesAreWrittenWithAPointInAnyCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var path = Path.Combine(m_Session.Dir, "rates.xml");
                var lines = new[] { 1, 1, 0 }.Select((hits, i) => new LineCoverage { LineNumber = i + 1, Hits = hits, Executable = true }).ToList();
                CoberturaExporter.Export(new List<CoverageFile> { new CoverageFile { FilePath = "A.java", Lines = lines } }, path);
                Assert.Equal("0.667", (string)XDocument.Load(path).Root.Attribute("line-rate"));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
