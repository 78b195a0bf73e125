using System.CodeDom.Compiler;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Models.TreeDataGrid;
using Avalonia.Markup.Xaml;
using GalveNo.CodeModel;
using GalveNo.API.CodeModel;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using GalveNo.GUI.Settings;

namespace GalveNo.GUI.Components
{
    public partial class DependenciesSummary : UserControl
    {

#if false // generated from DependenciesSummary.axaml
        [GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
        internal Grid DependenciesContainer;

        [GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
        internal QueryDataGrid UsedListdataGrid;

        [GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
        internal GridSplitter TreeViewSplitter;

        [GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
        internal QueryDataGrid UsingMeListdataGrid;
#endif

        public DependenciesSummary()
        {
            this.InitializeComponent();
            this.UsedListdataGrid.HideMetrics();
            this.UsingMeListdataGrid.HideMetrics();
        }

        public void PopulateDependencies(NodeBaseProxy nodeBase)
        {
            CCApplication.GetInstance().PlatformProxy.GetNodeDependencies(nodeBase.Id,
                (NodesThatIUse, NodesWhichUseMe, parents) =>
                {
                    var result = new CCQueryResult();
                    result.Parents = parents;
                    result.Columns.Add(Localization.Loc("elements used:"));

                    if (NodesThatIUse != null)
                    {
                        foreach (var node in NodesThatIUse)
                        {
                            var r = new CCQueryRowResult();
                            r.NodeProxy = node;
                            result.Rows.Add(r);
                        }
                    }

                    this.UsedListdataGrid.UpdateTreeDataGrid(result, true, "", "");
                    this.UsedListdataGrid.ExpandAll();

                    var result2 = new CCQueryResult();
                    result2.Columns.Add(Localization.Loc("elements using me:"));

                    result2.Parents = parents;
                    if (NodesWhichUseMe != null)
                    {
                        foreach (var node in NodesWhichUseMe)
                        {
                            var r = new CCQueryRowResult();
                            r.NodeProxy = node;
                            result2.Rows.Add(r);
                        }
                    }

                    this.UsingMeListdataGrid.UpdateTreeDataGrid(result2, true, "", "");
                    this.UsingMeListdataGrid.ExpandAll();
                });
        }

#if false // generated from DependenciesSummary.axaml
        [GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                AvaloniaXamlLoader.Load(this);
            }
            var nameScope = NameScopeExtensions.FindNameScope(this);
            this.DependenciesContainer = nameScope != null ? NameScopeExtensions.Find<Grid>(nameScope, "DependenciesContainer") : null;
            this.UsedListdataGrid = nameScope != null ? NameScopeExtensions.Find<QueryDataGrid>(nameScope, "UsedListdataGrid") : null;
            this.TreeViewSplitter = nameScope != null ? NameScopeExtensions.Find<GridSplitter>(nameScope, "TreeViewSplitter") : null;
            this.UsingMeListdataGrid = nameScope != null ? NameScopeExtensions.Find<QueryDataGrid>(nameScope, "UsingMeListdataGrid") : null;
        }
#endif
    }
}
