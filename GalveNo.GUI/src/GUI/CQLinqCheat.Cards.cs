using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Layout;

namespace GalveNo.GUI
{
    /// <summary>
    /// The page's constructor and layout: one button per section above a scrolled column of the
    /// section cards, in QueriesContainer. The examples are queries the other pages generate.
    /// </summary>
    public partial class CQLinqCheat
    {
        public CQLinqCheat(MainView mainView)
        {
            InitializeComponent();
            m_MainView = mainView;

            CheatSheetData["Methods"] = new List<QueryData>
            {
                new QueryData { Title = "Methods of the application", Query = "from m in Application.Methods select m" },
                new QueryData { Title = "Big methods", Query = "from m in Methods where m.NbLinesOfCode>100 select new {m,m.NbLinesOfCode}" },
                new QueryData { Title = "Third-party methods used", Query = "from m in Methods where m.IsThirdParty select m" },
            };
            CheatSheetData["Changes"] = new List<QueryData>
            {
                new QueryData { Title = "Methods changed since the baseline", Query = "from m in Methods where m.WasChanged() select new {m,m.NbLinesOfCode}" },
                new QueryData { Title = "Methods more complex than in the baseline", Query = "from m in Methods where m.OlderVersion()!=null && m.OlderVersion().CyclomaticComplexity<m.CyclomaticComplexity select m" },
            };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 4, Margin = new Avalonia.Thickness(10) };
            _cardsGrid = new Grid();
            foreach (var section in CheatSheetData)
            {
                var button = new Button { Content = section.Key, Tag = section.Key };
                button.Click += OnSectionButtonClick;
                buttons.Children.Add(button);

                var card = BuildCard(section.Key, section.Value);
                _cardsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                Grid.SetRow(card, _cardsGrid.RowDefinitions.Count - 1);
                _cardsGrid.Children.Add(card);
            }
            _scrollViewer = new ScrollViewer { Content = _cardsGrid };

            var page = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            page.Children.Add(buttons);
            page.Children.Add(_scrollViewer);
            QueriesContainer.Child = page;
        }
    }
}
