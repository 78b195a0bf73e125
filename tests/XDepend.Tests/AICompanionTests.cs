using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using BrinoVel.Controler;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.View.Drawing;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using NDepend.UI.Shared.CodeContextMenu;
using Xunit;

namespace XDepend.Tests
{
    // The AI settings (ai.xml) are read under XDG_CONFIG_HOME, which the first test changes.
    [CollectionDefinition("AI settings", DisableParallelization = true)]
    public class AISettingsCollection { }

    [Collection("AI settings")]
    public class AICompanionTests
    {
        [AvaloniaFact]
        public async Task AQuestionIsAnsweredByTheAIServiceAndDrawnAsAChatMessage()
        {
            var testDir = new DirectoryInfo(System.AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = testDir.Parent.Parent.Parent.Parent.Parent.FullName;
            var service = Path.Combine(root, "stubs", "AIService", "bin", testDir.Parent.Name, "net10.0", "AIService.dll");
            var portListener = new TcpListener(IPAddress.Loopback, 0);
            portListener.Start();
            int port = ((IPEndPoint)portListener.LocalEndpoint).Port;
            portListener.Stop();
            using var process = Process.Start(new ProcessStartInfo("dotnet", "\"" + service + "\" " + port) { RedirectStandardOutput = true });
            var config = Directory.CreateTempSubdirectory().FullName;
            var oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            try
            {
                process.StandardOutput.ReadLine();
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Directory.CreateDirectory(Path.Combine(config, "IxlaVel"));
                File.WriteAllText(Path.Combine(config, "IxlaVel", "ai.xml"), "<AISettings><ServiceAddress>http://127.0.0.1:" + port + "</ServiceAddress></AISettings>");

                var controler = new AIControler((NDepend.UI.Base.KernelInterface.IKernel?)null);
                BrinoVelChat chat = null;
                controler.AddNewChat("Chat", c => chat = c);
                var answered = new TaskCompletionSource<AIResponse>();
                controler.TreatQuery(chat.Id, "why is the build slow?", response => answered.SetResult(response));
                await answered.Task;

                var panel = new AIDrawingPanel2(null, chat);
                var asked = (StackPanel)panel.AddMessage(chat.Messages.First(m => m.Kind == MessageKind.Query));
                Assert.Contains(asked.Children.OfType<TextBlock>(), t => t.Text == "why is the build slow?");
                var drawn = (StackPanel)panel.AddMessage(chat.Messages.Last());
                var text = string.Concat(drawn.Children.OfType<TextBlock>().SelectMany(t => t.Inlines).OfType<Run>().Select(r => r.Text));
                Assert.Contains("which of them is \"why is the build slow?\" about?", text);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
                process.Kill();
            }
        }

        [AvaloniaFact]
        public void TheContextMenuOfATypeShowsItOnTheDependencyGraph()
        {
            var platform = DispatchProxy.Create<IPlatformProxy, RecordingPlatformProxy>();
            var recorder = (RecordingPlatformProxy)(object)platform;
            recorder.Extended = new ExtendedNodeBase { FullName = "Shapes.Circle", FullNameWithPrefix = "[Shapes]Shapes.Circle", ProjectName = "Shapes" };
            var mainView = new MainView { ConfigSettings = new GalveNo.GUI.Settings.ConfigSettings() };
            CCApplication.GetInstance().PlatformProxy = platform;
            GlobalMenus.MainView = mainView;
            var window = new Window { Content = mainView };
            window.Show();

            GlobalMenus.ShowFor(mainView, new NodeBaseProxy { Id = 42, Name = "Circle", KindOfNode = KindOfElement.AnyClass });
            Dispatcher.UIThread.RunJobs();
            var item = mainView.ContextMenu.Items.OfType<MenuItem>().First(i => Equals(i.Tag, MenuAction.FocusOnANodeInGraph));
            item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));

            Assert.Equal(new[] { 42 }, recorder.GraphNodes);
        }

        [AvaloniaFact]
        public void TheChatTabsAreDrawnBeforeAChatIsCurrent()
        {
            var tabs = new TabsPanel();
            new Window { Content = tabs, Width = 800, Height = 100 }.Show();
            tabs.UpdateChats(new List<BrinoVelChat> { new BrinoVelChat("Chat") });
            GuiMatrixCityTests.Drawn(tabs);
        }

        // Answers GetExtendedNodeBase and records the nodes the graph is asked for; every other
        // member of the platform does nothing.
        public class RecordingPlatformProxy : DispatchProxy
        {
            public ExtendedNodeBase Extended;
            public List<int> GraphNodes;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.Name == nameof(IPlatformProxy.GetExtendedNodeBase))
                    ((Action<ExtendedNodeBase>)args[1])(Extended);
                else if (method.Name == nameof(IPlatformProxy.UpdateGraphFromNodes))
                    GraphNodes = (List<int>)args[1];
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }
    }
}
