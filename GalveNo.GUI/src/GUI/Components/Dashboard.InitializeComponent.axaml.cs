namespace GalveNo.GUI.Components
{
    using System.CodeDom.Compiler;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Markup.Xaml;
    public partial class Dashboard : UserControl
    {
#if false // generated from Dashboard.axaml
        [GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
        }
#endif
    }
}
