// Stand-in for WPF's PresentationFramework, which Mono does not have: the Visual Studio SDK asks
// System.Windows.Application.Current for the main thread's dispatcher when the shell has not
// named one, and its assembly carries a ThemeInfo attribute. Outside Visual Studio there is no
// WPF application, so Current is null. Only used to run the Visual Studio extension's example
// under Mono; on Windows the real one is loaded.
namespace System.Windows
{
    public class Application : System.Windows.Threading.DispatcherObject
    {
        public static Application Current { get { return null; } }
    }

    public enum ResourceDictionaryLocation
    {
        None,
        SourceAssembly,
        ExternalAssembly
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ThemeInfoAttribute : Attribute
    {
        public ThemeInfoAttribute(ResourceDictionaryLocation themeDictionaryLocation, ResourceDictionaryLocation genericDictionaryLocation)
        {
        }
    }
}
