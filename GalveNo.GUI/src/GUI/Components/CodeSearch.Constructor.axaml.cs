using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using GalveNo.GUI.Components.Search;

namespace GalveNo.GUI.Components
{
    public partial class CodeSearch : UserControl
    {
#if false // the parameterless constructor is the one in CodeSearch.axaml.cs
        /// <summary>
        /// Builds the controls declared in the paired XAML; without this call the panel stays
        /// empty.
        /// </summary>
        public CodeSearch() => InitializeComponent();
#endif
    }
}
