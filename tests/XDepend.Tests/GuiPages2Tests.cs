using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using GalveNo.GUI.Components.Search;
using GalveNo.GUI.Components.Search.SearchByName;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// Pages E-Z: code search by name (the search pages and the city's search box) builds its
    /// CQLinq query from the typed names and the name options; the dependency matrix's weight
    /// menu reaches the data provider.
    /// </summary>
    public class GuiPages2Tests
    {
        /// <summary>
        /// Exact names: each name is compared in lower case and any one of them matches, inside
        /// the application's methods only.
        /// </summary>
        [Fact]
        public void ExactNamesMatchAnyOneIgnoringCase()
        {
            string query = SearchByNameQueryGenerater.Go("Draw Area!", "Method", SearchOptions.NameExactName);

            Assert.Equal("from method in Application.Methods where\r\n" +
                         "   method.Name.ToLower() == @\"draw\" ||\r\n" +
                         "   method.Name.ToLower() == @\"area\"\r\n" +
                         "select method", query);
        }

        /// <summary>
        /// The default options: the names are regular expressions on the simple name, all must
        /// match, case is ignored (\i), and third-party types are searched too.
        /// </summary>
        [Fact]
        public void DefaultSearchIsACaseInsensitiveRegexOnSimpleNames()
        {
            string query = SearchByNameQueryGenerater.Go("Sha.e ^C", "Type", SearchOptions.Default);

            Assert.Equal("from e in Types where\r\n" +
                         "   e.SimpleNameLike(@\"Sha.e\\i\") &&\r\n" +
                         "   e.SimpleNameLike(@\"^C\\i\")\r\n" +
                         "select e", query);
        }
    
        /// <summary>
        /// DSM: choosing "Direct: # types" in the weight menu shows it on the toolbar, checks
        /// Direct and asks the data provider for that cell weight.
        /// </summary>
        [AvaloniaFact]
        public void MatrixWeightChoiceReachesTheDataProvider()
        {
            var proxy = DispatchProxy.Create<IPlatformProxy, RecordingProxy>();
            CCApplication.GetInstance().PlatformProxy = proxy;
            var matrix = new MatrixView();
            var window = new Window { Content = matrix };
            window.Show();
            Dispatcher.UIThread.RunJobs();

            var weightMenu = (MenuFlyout)matrix.DepthText.FindAncestorOfType<Button>().Flyout;
            var directTypes = weightMenu.Items.OfType<MenuItem>().First(m => (string)m.Header == "Direct: # types");
            directTypes.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            Dispatcher.UIThread.RunJobs();

            Assert.Equal("Direct: # types", matrix.DepthText.Text);
            Assert.True(matrix.DirectCheck.IsChecked);
            Assert.Contains("OnCellWeightChanged(Direct: # types)", ((RecordingProxy)(object)proxy).Calls);
        }

        /// <summary>
        /// A data provider that writes down the calls it gets and answers nothing.
        /// </summary>
        public class RecordingProxy : DispatchProxy
        {
            public List<string> Calls { get; } = new List<string>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add(method.Name + "(" + string.Join(", ", args.Where(a => a is string)) + ")");
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? System.Activator.CreateInstance(method.ReturnType) : null;
            }
        }
    }
}
