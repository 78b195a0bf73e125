using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using AvaloniaGraphControl;
using System.Xml.Serialization;

using GalveNo.API.Xml16;
using GalveNo.GUI.Extensions;
using GalveNo.GUI.Services;
using GalveNo.API.Interface;

namespace GalveNo.GUI.Components
{
    public partial class CallGraph : UserControl
    {
        public CallGraph()
        {
            InitializeComponent();
        }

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
