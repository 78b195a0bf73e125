/*
 * Handles the treemap view's events that rebuild or restyle the code city through the platform
 * proxy, and manages a busy spinner, a single-choice sidebar and node pins. The city-changing
 * handlers follow the same order: show the spinner, await an empty Render-priority dispatcher call
 * so the spinner can paint, copy Is3D into CityData, then call the proxy with the treemap's
 * current pixel size and m_SelectedNodes. Shared fields tie the handlers together.
 * m_CurrentSizeDetail remembers the size metric for later resizes, m_SelectedNodes carries the
 * last highlight into every refresh, and m_SelectedPin holds the node chosen in search for
 * pinning.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.Helpers;
using Border = Avalonia.Controls.Border;
using Control = Avalonia.Controls.Control;
using Image = Avalonia.Controls.Image;

namespace GalveNo.GUI
{
   public partial class TreemapView : UserControl
   {
      #region Event Handlers
      /// <summary>
      /// Debounces resizing: every size change stops the previous timer and starts a fresh 300 ms
      /// one. RefreshTreemap therefore runs once, after 300 ms pass with no further size change.
      /// </summary>
      private void OnWindowSizeChanged(object? sender, Avalonia.Controls.SizeChangedEventArgs e)
      {
         _resizeTimer?.Stop();
         _resizeTimer = new DispatcherTimer
         {
            Interval = TimeSpan.FromMilliseconds(300)
         };

         _resizeTimer.Tick += (s, args) =>
         {
            // The timer is stopped inside its own tick so that it fires only once per burst of
            // resizes.
            _resizeTimer.Stop();
            RefreshTreemap();
         };

         _resizeTimer.Start();
      }

      /// <summary>
      /// Reuses m_CurrentSizeDetail, so a resize keeps whichever size metric was last chosen. The
      /// bounds are cast to int, which truncates fractional widths; 812.7 becomes 812.
      /// </summary>
      private async void RefreshTreemap()
      {
         ShowSpinner("Updating the code city...");
         // Awaiting an empty callback at Render priority yields to the dispatcher, giving the
         // spinner a chance to be drawn before the proxy call.
         await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

         CityData.Is3D = Is3D;
         CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapSize(treemap.TreemapId, m_CurrentSizeDetail, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData, m_SelectedNodes);
      }

      private async void ColorSwitch_IsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
      {
         ShowSpinner("Updating the code city...");
         await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

         CityData.Is3D = Is3D;
         // IsChecked is nullable; the ! operator followed by .Value throws if the switch is ever
         // in its indeterminate state. Unlike the size updates, no CityData is passed here.
         CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapShowColor(treemap.TreemapId, ColorSwitch.IsChecked!.Value, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, m_SelectedNodes);
      }

      /// <summary>
      /// Only remembers the node and shows its name. OnConfirmPinClick pins this node when the
      /// search area is visible.
      /// </summary>
      private void CodeSearch_NodeDoubleClicked(object? sender, NodeBaseProxy e)
      {
         m_SelectedPin = e;
         SelectedElementName.Text = e.Name;
      }
      #endregion

      #region Spinner and highlight
      public void ShowSpinner(string label = "Loading the code city...")
      {
         // In 2D mode every occurrence of "city" in the label becomes "map", so "Updating the code
         // city..." shows as "Updating the code map...".
         if (!Is3D && label.Contains("city"))
            label = label.Replace("city", "map");

         int nbNodes = m_MainView.ConfigSettings.CityData.MaxNodes;
         // The status border is only set up while it is hidden. At method level with MaxNodes
         // below the project's method count, it shows a truncation notice. For example, MaxNodes
         // 500 with 2000 methods gives "Only 500 most relevant nodes shown" and "[Show Config]".
         // Otherwise only the label text is set and the border stays hidden.
         if (!StatusBorder.IsVisible)
         {
            if ( m_CurrentDetailLevel == DetailLevel.Method &&
                  nbNodes < m_MainView.DashboardData.DashboardSummary.NbMethods)
            {
               string message = "Only " + nbNodes.ToString() + " most relevant nodes shown";
               HighlightCountRun.Text = "";
               HighlightMessage.Text = message;
               ResetCityLabel.Text = "[Show Config]";
               StatusBorder.IsVisible = true;
            }
            else
            {
               ResetCityLabel.Text = "[Reset City]";
            }
         }

         SpinnerLabel.Text = label;
         SpinnerBorder.IsVisible = true;
         Spinner.IsActive = true;

         // Add these to force the update
         Spinner.InvalidateVisual();
         // The invalidate and layout calls force the spinner's new state to show immediately,
         // before the awaited yield in the callers.
         SpinnerBorder.InvalidateVisual();
         Spinner.UpdateLayout();
         SpinnerBorder.UpdateLayout();
      }

      public void HideSpinner()
      {
         Spinner.IsActive = false;
         SpinnerBorder.IsVisible = false;

         // Add these to force the update
         Spinner.InvalidateVisual();
         SpinnerBorder.InvalidateVisual();
      }

      private async void MoveToLOCSize(object? sender, RoutedEventArgs e)
      {
         ShowSpinner("Updating the code city...");
         await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

         CityData.Is3D = Is3D;
         // The metric is stored before the proxy call, so later resizes reuse LOC sizing.
         m_CurrentSizeDetail = MetricApplied.LOC;
         CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapSize(treemap.TreemapId, MetricApplied.LOC, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData, m_SelectedNodes);
      }

      private async void MoveToMaintainabilitySize(object? sender, RoutedEventArgs e)
      {
         ShowSpinner("Updating the code city...");
         await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

         CityData.Is3D = Is3D;
         // Stored so that later resizes keep maintainability sizing.
         m_CurrentSizeDetail = MetricApplied.Maintainability;
         CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapSize(treemap.TreemapId, MetricApplied.Maintainability, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData, m_SelectedNodes);
      }

      private async void MoveToCCSize(object? sender, RoutedEventArgs e)
      {
         ShowSpinner("Updating the code city...");
         await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

         CityData.Is3D = Is3D;
         // Stored so that later resizes keep CC sizing.
         m_CurrentSizeDetail = MetricApplied.CC;
         CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapSize(treemap.TreemapId, MetricApplied.CC, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData, m_SelectedNodes);
      }

      public void HighlightNodes(RecordCellType2 recordCellType, List<int> nodes)
      {
         // Every branch below reassigns level, so this initial value has no effect. Any cell type
         // other than Type, Namespace or Project is treated as Method.
         DetailLevel level = DetailLevel.Method;
         if (recordCellType == RecordCellType2.Type)
         {
            level = DetailLevel.Type;
            SwitchToTypeLevel();
         }
         else if (recordCellType == RecordCellType2.Namespace)
         {
            level = DetailLevel.Namespace;
            SwitchToNamespaceLevel();
         }
         else if (recordCellType == RecordCellType2.Project)
         {
            level = DetailLevel.Project;
            SwitchToProjectLevel();
         }
         else
         {
            level = DetailLevel.Method;
            SwitchToMethodLevel();
         }

         // Stored so that later resize, size-metric and colour refreshes keep highlighting these
         // nodes.
         m_SelectedNodes = nodes;
         CCApplication.GetInstance().PlatformProxy.HighlightOnTreemap(treemap.TreemapId, level, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, nodes);
      }

      public void HideTreemapOverlay()
      {
         // Hit testing is turned off together with visibility, so the overlay no longer takes
         // pointer input.
         TreemapOverlay.IsHitTestVisible = false;
         TreemapOverlay.IsVisible = false;
      }
      #endregion

      #region CodeInsight
      private void OnCloseSidebarClick(object sender, RoutedEventArgs e)
      {
         // Closing the sidebar also unchecks all five toggles and hides the info hint, so that no
         // button stays lit.
         SidebarPanel.IsVisible = false;
         BtnShowProperties.IsChecked = false;
         BtnShowDependencies.IsChecked = false;
         BtnShowIssues.IsChecked = false;
         BtnShowBrowser.IsChecked = false;
         BtnShowCodeQuest.IsChecked = false;
         CodeInsightInfoGrid.IsVisible = false;
      }

      private void OnSidebarToggleClick(object sender, RoutedEventArgs e)
      {
         // 1. Ensure the sidebar is visible
         SidebarPanel.IsVisible = true;

         // 2. Identify which ToggleButton was clicked
         ToggleButton? btn = null;

         // Menu items name their target toggle by a Tag string. An unknown tag, or any other kind
         // of sender, leaves btn null.
         if (sender is MenuItem item)
         {
            // Handle MenuClicks by finding the button by its Tag
            btn = item.Tag?.ToString() switch
            {
               "BtnShowBrowser" => BtnShowBrowser,
               "BtnShowCodeQuest" => BtnShowCodeQuest,
               "BtnShowProperties" => BtnShowProperties,
               "BtnShowDependencies" => BtnShowDependencies,
               "BtnShowIssues" => BtnShowIssues,
               _ => null
            };
         }
         else if (sender is ToggleButton toggleBtn)
         {
            // Handle direct ToggleButton clicks
            btn = toggleBtn;
         }

         // An unrecognised sender returns here, after the sidebar has already been made visible
         // above.
         if (btn == null) return;

         // 3. Lazy Load specific components
         if (btn == BtnShowCodeQuest && m_CodeQuery == null)
         {
            // Created only on first use and then cached. ExportResult is therefore subscribed
            // once.
            m_CodeQuery = new(m_MainView);
            m_CodeQuery.HidePropertyGrid();
            m_CodeQuery.dataGrid.HideExtraToolbarButtons();
            m_CodeQuery.AdaptToCity();
            m_CodeQuery.ExportResult += CodeQuery_ExportResult;
            CodeQuestComponent.Child = m_CodeQuery;
         }
         else if (btn == BtnShowBrowser && m_codeTreeView == null)
         {
            m_codeTreeView = new CodeTreeView();
            CodeBrowserComponent.Child = m_codeTreeView;
            m_codeTreeView.Init(m_MainView, false, null);
            // handledEventsToo lets CodeBaseTreeView_PointerPressed see presses that the tree view
            // has already handled itself.
            m_codeTreeView.CodeBaseTreeView.AddHandler(InputElement.PointerPressedEvent, CodeBaseTreeView_PointerPressed, Avalonia.Interactivity.RoutingStrategies.Direct | Avalonia.Interactivity.RoutingStrategies.Bubble, handledEventsToo: true);
         }

         // 4. Update the Info Text
         CodeInsightInfoGrid.IsVisible = true;
         // The CodeQuest button falls through to the last branch, which hides the info hint.
         if (btn == BtnShowBrowser)
            CodeInsightInfo.Text = "Ctrl+Click an element to see it in the city";
         else if (btn == BtnShowProperties)
            CodeInsightInfo.Text = "Click a city element to see its metrics.";
         else if (btn == BtnShowDependencies)
            CodeInsightInfo.Text = "Click a city element to see its dependencies.";
         else if (btn == BtnShowIssues)
            CodeInsightInfo.Text = "Click a city element to see its issues.";
         else
            CodeInsightInfoGrid.IsVisible = false;

         // 5. Update the state of all buttons (Only one active at a time)
         BtnShowProperties.IsChecked = (btn == BtnShowProperties);
         BtnShowDependencies.IsChecked = (btn == BtnShowDependencies);
         BtnShowIssues.IsChecked = (btn == BtnShowIssues);
         BtnShowBrowser.IsChecked = (btn == BtnShowBrowser);
         BtnShowCodeQuest.IsChecked = (btn == BtnShowCodeQuest);

         // 6. Finally, check the target button (If it was a MenuItem, this syncs the toggle button)
         btn.IsChecked = true;
      }

      private async void CodeQuery_ExportResult(object? sender, List<int> e)
      {
         ShowSpinner("Highliting the result...");
         await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

         CityCommandsData cityCommandsData = new CityCommandsData();
         // Duplicate ids collapse in the HashSet, but the status shows e.Count, which includes
         // duplicates. m_SelectedNodes is not changed here.
         cityCommandsData.SelectedNodes = e.ToHashSet();

         ShowHighlightStatus(e.Count);

         treemap.ModifyCity(CityData, cityCommandsData);
      }

      public void PopulateDependencies(NodeBaseProxy nodeBase)
      {
         // The callback receives used nodes, using nodes and a shared parents set, and fills both
         // grids with them. A null list leaves its grid with only the header column.
         CCApplication.GetInstance().PlatformProxy.GetNodeDependencies(nodeBase.Id, (NodesThatIUse, NodesWhichUseMe, parents) =>
         {
            CCQueryResult bottomLeft = new();
            bottomLeft.Parents = parents;
            bottomLeft.Columns.Add(API.Localization.Localization.Loc("elements used:"));
            if (NodesThatIUse != null)
            {
               foreach (NodeBaseProxy nbp in NodesThatIUse)
               {
                  CCQueryRowResult row = new CCQueryRowResult();
                  row.NodeProxy = nbp;
                  bottomLeft.Rows.Add(row);
               }
            }
            UsedListdataGrid.UpdateTreeDataGrid(bottomLeft, true, "", "");
            UsedListdataGrid.ExpandAll();

            CCQueryResult bottomRight = new();
            bottomRight.Columns.Add(API.Localization.Localization.Loc("elements using me:"));
            bottomRight.Parents = parents;
            if (NodesWhichUseMe != null)
            {
               foreach (NodeBaseProxy nbp in NodesWhichUseMe)
               {
                  CCQueryRowResult row = new CCQueryRowResult();
                  row.NodeProxy = nbp;
                  bottomRight.Rows.Add(row);
               }
            }
            UsingMeListdataGrid.UpdateTreeDataGrid(bottomRight, true, "", "");
            UsingMeListdataGrid.ExpandAll();
         });
      }

      #endregion

      #region Pin
      private void HideToolbar()
      {
         MiniToolbar.IsVisible = false;
      }

      /// <summary>
      /// Reads the colour from a selected ComboBoxItem whose content is a Border painted with an
      /// ImmutableSolidColorBrush. Any other shape of item falls back to cyan.
      /// </summary>
      private Color GetSelectedPinColor()
      {
         // 1. Get the ComboBoxItem that contains the border with the color
         if (PinColorPicker.SelectedItem is ComboBoxItem selectedItem &&
             selectedItem.Content is Border border &&
             border.Background is ImmutableSolidColorBrush brush)
         {
            return brush.Color;
         }

         return Colors.Cyan; // Default fallback
      }

      private async void OnConfirmPinClick(object? sender, RoutedEventArgs e)
      {
         NodeBaseProxy? currentNodeToPin = null;
         // The pin target is the searched node while the search area is shown, otherwise the node
         // currently selected in the treemap. If neither exists, nothing happens and the popup
         // stays open.
         if (SearchArea.IsVisible)
            currentNodeToPin = m_SelectedPin;
         else
            currentNodeToPin = treemap.CurrentNodeBase;

         if (currentNodeToPin != null)
         {
            // 1. Capture UI values on the UI Thread before starting the task
            Color color = GetSelectedPinColor();
            string? note = PinNoteText.Text;
            SearchPopup.IsOpen = false;

            ShowSpinner("Updating the code city...");
            await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

            // 2. Modify the data object
            PinData? pin = m_MainView.ConfigSettings.GetPinData(currentNodeToPin.Id);
            bool isnew = false;
            if (pin == null)
            {
               pin = new PinData();
               isnew = true;
            }

            pin.CodeElementId = currentNodeToPin.Id;
            pin.Note = note;
            if (PinColorPicker.SelectedItem is ComboBoxItem selectedItem &&
                selectedItem.Content is Border border &&
                border.Background is ImmutableSolidColorBrush brush)
            {
               Color c = brush.Color;
               // Only the red, green and blue channels are written, two hex digits each, so alpha
               // is dropped; opaque red gives "#FF0000".
               pin.Color = $"#{c.R:X2}{c.G:X2}{c.B:X2}";
            }
            else
            {
               pin.Color = "#FF8C00"; // Fallback
            }

            // 3. Resolve the full name of the code element
            CCApplication.GetInstance().PlatformProxy.GetFullCodeElementName(currentNodeToPin.Id, fullname =>
            {
               // 4. Update the C# model with the result of the native call
               pin.CodeElement = fullname;
               // Adding, saving and redrawing all wait for the resolved name, while HideToolbar
               // below runs without waiting for this callback.
               if (isnew)
                  CityData.PinDatas.Add(pin);
               m_MainView.SaveProject(false);
               // 5. Apply changes to the UI/City
               treemap.ModifyCity(CityData, null);
            });

            HideToolbar();
         }
      }

      /// <summary>
      /// Cancelling only closes the popup; no pin data is touched.
      /// </summary>
      private void OnCancelPinClick(object? sender, RoutedEventArgs e) => SearchPopup.IsOpen = false;

      private void OnCloseToolbarClick(object? sender, RoutedEventArgs e) => HideToolbar();
      #endregion

   }
}
