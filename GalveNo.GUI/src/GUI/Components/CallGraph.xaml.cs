using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using AvaloniaGraphControl;
using System.Xml.Serialization;

using GalveNo.GUI.Extensions;

namespace GalveNo.GUI.Components
{
    public partial class CallGraph : UserControl
    {
#if false // the parameterless constructor is the one in CallGraph.axaml.cs
        public CallGraph()
        {
            InitializeComponent();
        }
#endif

        /// <summary>
        /// Builds the item panel as an even grid.
        /// </summary>
        private static UniformGrid BuildColumnsPanel()
        {
            var grid = new UniformGrid();
            // Binding path "Columns" resolves against the grid's inherited DataContext, so the
            // column count follows whichever view model is current.
            grid.Bind(UniformGrid.ColumnsProperty, new Binding("Columns"));
            return grid;
        }
    }
}
