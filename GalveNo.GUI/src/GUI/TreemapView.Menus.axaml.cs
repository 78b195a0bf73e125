/*
 * Handles the menus and buttons of the code city treemap view: diff metric choices, zone and scope
 * selection, detail level changes, the size and color metric drop-downs, collapsing the terminal
 * and zoom. Most handlers follow one pattern. They show a spinner and yield to the dispatcher at
 * Render priority so the spinner can paint. Then they change the shared CityData or the current
 * metric and level fields, and pass the work to treemap.ModifyCity or to the platform proxy along
 * with the treemap id and its pixel size. Level changes rebuild the size and color menus first,
 * and that rebuild can replace m_CurrentSizeDetail before the level request is sent.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalveNo.API.Treemap;
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Threading;
using GalveNo.Helpers;
using Avalonia.Markup.Xaml;
using GalveNo.CodeModel;
using GalveNo.API.Localization;
using Avalonia.Media.Imaging;
using Avalonia.Layout;
using Avalonia.Platform;
using Avalonia;
using Avalonia.Media;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;

namespace GalveNo.GUI
{
	public partial class TreemapView : UserControl
	{
		//*****************************************
		// Metric drop menu Item
		//*****************************************

		private async void DiffMI_Click(object sender, RoutedEventArgs e)
		{
			// Awaiting an empty action queued at Render priority gives the dispatcher a chance to
			// paint the spinner before the city is rebuilt on this same UI thread.
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			// The diff fields are set before UpdateMarkers and ModifyCity, so both see the new
			// metric.
			CityData.DiffMetricType = GalveNo.API.Treemap.DiffMetricType.DiffMI;
			CityData.ShowModifiedCode = true;
			UpdateMarkers();
			treemap.ModifyCity(CityData, null);
			// The project is saved only after the city is modified, so the stored settings include
			// the diff metric just chosen.
			m_MainView.SaveProject(false);
		}

		/// <summary>
		/// Same sequence as the MI diff handler, with the CC diff metric.
		/// </summary>
		private async void DiffCC_Click(object sender, RoutedEventArgs e)
		{
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.DiffMetricType = GalveNo.API.Treemap.DiffMetricType.DiffCC;
			CityData.ShowModifiedCode = true;
			UpdateMarkers();
			treemap.ModifyCity(CityData, null);
			m_MainView.SaveProject(false);
		}
		
		/// <summary>
		/// Same sequence, with the issues diff metric.
		/// </summary>
		private async void DiffIssues_Click(object sender, RoutedEventArgs e)
		{
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.DiffMetricType = GalveNo.API.Treemap.DiffMetricType.DiffIssues;
			CityData.ShowModifiedCode = true;
			UpdateMarkers();
			treemap.ModifyCity(CityData, null);
			m_MainView.SaveProject(false);
		}
		
		/// <summary>
		/// Same sequence, but the city shows fixed issues rather than a metric difference.
		/// </summary>
		private async void FixedIssues_Click(object sender, RoutedEventArgs e)
		{
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.DiffMetricType = GalveNo.API.Treemap.DiffMetricType.FixedIssues;
			CityData.ShowModifiedCode = true;
			UpdateMarkers();
			treemap.ModifyCity(CityData, null);
			m_MainView.SaveProject(false);
		}

		private async void DiffReset_Click(object sender, RoutedEventArgs e)
		{
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			// Reset is the only diff choice that turns ShowModifiedCode off. Every other diff
			// handler sets it to true.
			CityData.DiffMetricType = GalveNo.API.Treemap.DiffMetricType.Reset;
			CityData.ShowModifiedCode = false;
			UpdateMarkers();
			treemap.ModifyCity(CityData, null);
			m_MainView.SaveProject(false);
		}
		
		/// <summary>
		/// Same sequence, with the EC diff metric.
		/// </summary>
		private async void DiffEC_Click(object sender, RoutedEventArgs e)
		{
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.DiffMetricType = GalveNo.API.Treemap.DiffMetricType.DiffEC;
			CityData.ShowModifiedCode = true;
			UpdateMarkers();
			treemap.ModifyCity(CityData, null);
			m_MainView.SaveProject(false);
		}
		
		/// <summary>
		/// Same sequence, with the comment percentage diff metric.
		/// </summary>
		private async void DiffComments_Click(object sender, RoutedEventArgs e)
		{
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.DiffMetricType = GalveNo.API.Treemap.DiffMetricType.DiffCommentsPercentage;
			CityData.ShowModifiedCode = true;
			UpdateMarkers();
			treemap.ModifyCity(CityData, null);
			m_MainView.SaveProject(false);
		}

		/// <summary>
		/// Same sequence, with the coverage percentage diff metric.
		/// </summary>
		private async void DiffCoverage_Click(object sender, RoutedEventArgs e)
		{
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.DiffMetricType = GalveNo.API.Treemap.DiffMetricType.DiffCoveragePercentage;
			CityData.ShowModifiedCode = true;
			UpdateMarkers();
			treemap.ModifyCity(CityData, null);
			m_MainView.SaveProject(false);
		}
		
		//*****************************************
		private void OnAllZoneClick(object sender, RoutedEventArgs e) => UpdateCityZone("All", e);
		//*****************************************

		//*****************************************
		private void OnCriticalZoneClick(object sender, RoutedEventArgs e) => UpdateCityZone("Critical", e);
		//*****************************************

		//*****************************************
		private void OnNewZoneClick(object sender, RoutedEventArgs e) => UpdateCityZone("New Code", e);
		//*****************************************

		//*****************************************
		private void OnChangedZoneClick(object sender, RoutedEventArgs e) => UpdateCityZone("Under Construction", e);
		//*****************************************

		//*****************************************
		private void OnNewIssuesZoneClick(object sender, RoutedEventArgs e) => UpdateCityZone("New Issues", e);
		//*****************************************

		//*****************************************
		private void OnHighIssuesZoneClick(object sender, RoutedEventArgs e) => UpdateCityZone("With High Issues", e);
		//*****************************************

		//*****************************************
		private void OnIssuesZoneClick(object sender, RoutedEventArgs e) => UpdateCityZone("With Issues", e);
		//*****************************************

		private void OnCreateNewZoneClick(object sender, RoutedEventArgs e)
		{
			// The zones popup is closed after the main view starts adding a scope.
			m_MainView.AddScope();
			CityZonesPopup.IsOpen = false;
		}
		
		/// <summary>
		/// Switches the currently rendered sandbox scope.
		/// </summary>
		/// <param name="scope">The scope name.</param>
		public async void SwitchToScope(string scope) {
			// Unlike the diff handlers, this updates no markers and does not save the project. It
			// only replaces CityZone and rebuilds the city.
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			
			CityData.CityZone = scope;
			treemap.ModifyCity(CityData, null);
		}

		/// <summary>
		/// Dynamically adds a new scope button to the city zones panel.
		/// </summary>
		public void AddScopeZoneButton(string zoneName, string imagePath = "avares://XDepend.GUI/Assets/criticalzone.png")
		{
			// The button content is a 100x60 grid: a 40-pixel icon row sits above a 20-pixel label
			// row.
			Grid innerGrid = new Grid
			{
				Width = 100,
				Height = 60
			};
			innerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			innerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

			// The path must be a URI that AssetLoader can open as an application asset, because
			// the bitmap is read from that stream.
			Image iconImage = new Image
			{
				Source = new Bitmap(AssetLoader.Open(new Uri(imagePath))),
				Stretch = Stretch.UniformToFill
			};
			Grid.SetRow(iconImage, 0);

			// The label sits in row 1 under the icon. Its text is the plain zone name, without the
			// scope prefix.
			Border labelBorder = new Border
			{
				Background = Brushes.CornflowerBlue,
				Child = new TextBlock
				{
					Text = zoneName,
					Foreground = Brushes.White,
					FontSize = 10,
					FontWeight = FontWeight.Bold,
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center,
				}
			};
			Grid.SetRow(labelBorder, 1);

			innerGrid.Children.Add(iconImage);
			innerGrid.Children.Add(labelBorder);

			// The tag and the scope passed on click both carry the "Scope_" prefix. For example,
			// zoneName "Core" gives the tag "Scope_Core", and clicking calls
			// SwitchToScope("Scope_Core").
			var button = new Button
			{
				Content = innerGrid,
				Margin = new Thickness(5),
				Padding = new Thickness(0),
				Background = Brushes.Transparent,
				BorderThickness = new Thickness(0),
				Tag = "Scope_" + zoneName
			};
			// The lambda captures zoneName, so each added button switches to its own scope.
			button.Click += (s, e) => { SwitchToScope("Scope_" + zoneName); };

			// The new button is inserted just before the add-zone button, which therefore stays
			// last. If that button is not in the panel, the new one is appended instead.
			int index = ZonesPanel.Children.IndexOf(BtnAddZone);
			if (index != -1)
				ZonesPanel.Children.Insert(index, button);
			else
				ZonesPanel.Children.Add(button);
		}

		//*****************************************
		private async void OnCityIssues_Click(object sender, RoutedEventArgs e)
		{
			// Leaves the treemap for the rules view without changing CityData.
			m_MainView.GotoRules();
		}
		//*****************************************

		//*****************************************
		private async void OnLargeFilesZoneClick(object sender, RoutedEventArgs e)
		{
			// Picks the "Large" zone and, unlike SwitchToScope, closes the zones popup once the
			// city has been updated.
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.CityZone = "Large";
			treemap.ModifyCity(CityData, null);
			CityZonesPopup.IsOpen = false;
		}
		//*****************************************
		
		//*****************************************
		private void CollapseTerminal()
		{
			// Applies the state held in _isCollapsed. The caller flips that flag first, so this
			// method only mirrors it onto the controls.
			if (_isCollapsed)
			{
				TerminalScroll.IsVisible = false;
				// Setting row 0 to zero height together with a NaN overlay height lets the overlay
				// shrink to its remaining rows.
				TerminalGrid.RowDefinitions[0].Height = new GridLength(0);
				TerminalOverlay.Height = double.NaN; // auto-size
				// The arrow points the way the next click will move the terminal.
				ToggleBtn.Content = "▲";
			}
			else
			{
				// Expanding restores a fixed 280-pixel overlay, and the star row takes the space
				// that is left.
				TerminalOverlay.Height = 280;  // back to original height
				TerminalGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
				TerminalScroll.IsVisible = true;
				ToggleBtn.Content = "▼";
				// Scrolling to the end shows the latest output, which may have arrived while the
				// terminal was hidden.
				TerminalScroll.ScrollToEnd();
			}
		}
		//*****************************************
		
		//*****************************************
		private void OnToggleTerminalClick(object sender, RoutedEventArgs e)
		{
			// The flag is flipped before CollapseTerminal reads it, so each click alternates
			// between the two states.
			_isCollapsed = !_isCollapsed;
			CollapseTerminal();
		}
		//*****************************************
		
		//*****************************************
		private void OnSettingsClick(object sender, RoutedEventArgs e)
		{
			m_MainView.ShowCodeCitySettings();
		}
		//*****************************************

		//*****************************************
		private void OnPinClick(object sender, RoutedEventArgs e)
		{
			// Anchors the shared search popup to the pin element and shows its search area.
			SearchPopup.PlacementTarget = PinCodeElement;
			SearchArea.IsVisible = true;
			// Two columns: the first takes the remaining width and the second is fixed at 220
			// pixels, within a 750x500 popup.
			PopupGrid.ColumnDefinitions = new ColumnDefinitions("*, 220");
			
			SearchPopup.Width = 750;
			SearchPopup.Height = 500;

			SearchPopup.IsOpen = true;
		}
		//*****************************************

		//*****************************************
		// Size Treemap
		//*****************************************

		private async void DoUpdateSizeTreemap(MetricApplied metricApplied)
		{
			ShowSpinner("Loading the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			// The choice is stored in m_CurrentSizeDetail. UpdateSizeColorCombobox later checks
			// this field against the metrics a new level offers.
			m_CurrentSizeDetail = metricApplied;
			SizeLabel.Text = GalveNo.API.Localization.Localization.Loc(MetricAppliedHelper.GetMetricDescFromEnum(metricApplied));
			CityData.Is3D = Is3D;
			// Bounds are truncated to int pixels before being passed with the treemap id, CityData
			// and the selected nodes.
			CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapSize(treemap.TreemapId, m_CurrentSizeDetail, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData, m_SelectedNodes);
		}
		//*****************************************

		//*****************************************
		// Color Treemap
		//*****************************************

		private async void DoUpdateColorTreemap(MetricApplied metricApplied)
		{
			ShowSpinner("Loading the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			// Stored in m_CurrentColorDetail. Note that the proxy's color call takes CityData
			// before the metric, while the size call takes it after.
			m_CurrentColorDetail = metricApplied;
			ColorLabel.Text = GalveNo.API.Localization.Localization.Loc(MetricAppliedHelper.GetMetricDescFromEnum(metricApplied));
			CityData.Is3D = Is3D;
			CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapColor(treemap.TreemapId, CityData, m_CurrentColorDetail, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, m_SelectedNodes);
		}
		//*****************************************

		//*****************************************
		// Reset
		//*****************************************

		public async void ResetMetricViewWithMe(int nodeId)
		{
			ShowSpinner("Loading the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			// This call reads CityData from the main view's config settings rather than the
			// CityData member, and it does not copy Is3D first.
			CCApplication.GetInstance().PlatformProxy.ResetMetricViewWithMe(treemap.TreemapId, nodeId, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, m_MainView.ConfigSettings.CityData);
		}
		//*****************************************

		//*****************************************
		// label
		//*****************************************
		private string GetLocLabel(string label)
		{
			// Two coverage descriptions are mapped to localization keys written without spaces.
			// Any other label is used as its own key. For example, "# lines of code covered" looks
			// up "#linesofcodecovered".
			if (label == "# lines of code covered") return GalveNo.API.Localization.Localization.Loc("#linesofcodecovered");
			else if (label == "# lines of code not covered") return GalveNo.API.Localization.Localization.Loc("#linesofcodenotcovered");
			else return GalveNo.API.Localization.Localization.Loc(label);
		}

		//*****************************************
		// drop down selection
		//*****************************************
		private void UpdateSizeColorCombobox(DetailLevel detailLevel)
		{
			//*****************************************
			// Size metric
			//*****************************************
			var sizeDropDown = (MenuFlyout)SizeDropDown.Flyout;
			// The existing items are cleared so that repeated level changes don't pile up menu
			// entries.
			sizeDropDown.Items.Clear();
			MetricApplied[] appliedMetricsSize = GUI.Components.Treemap.SizeMetricHelper.GetSizeMetricsFromDetailLevel(detailLevel);
			// The items are keyed by description, so two metrics with the same description would
			// make ToDictionary throw.
			Dictionary<string, MetricApplied> metricDictSize = appliedMetricsSize.ToDictionary(m => MetricAppliedHelper.GetMetricDescFromEnum(m), m => m);
			// A size metric the new level does not offer (e.g. NbTypes at method level) would size
			// every element at 0 and blank the map, so the level's first metric takes its place.
			if (treemap != null && !appliedMetricsSize.Contains(m_CurrentSizeDetail))
			{
				// The level's metric list must not be empty, because element 0 is taken. When
				// treemap is null the replacement is skipped and the old size metric stays in
				// place.
				m_CurrentSizeDetail = appliedMetricsSize[0];
				SizeLabel.Text = GalveNo.API.Localization.Localization.Loc(MetricAppliedHelper.GetMetricDescFromEnum(m_CurrentSizeDetail));
				CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapSize(treemap.TreemapId, m_CurrentSizeDetail, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData, m_SelectedNodes);
			}
			foreach (KeyValuePair<string, MetricApplied> kv in metricDictSize)
			{
				// Diff overview and the two coverage metrics never appear in the size menu. The
				// color menu below applies no such filter.
				if (kv.Value != MetricApplied.DiffOverview && kv.Value != MetricApplied.Coverage && kv.Value != MetricApplied.CoverageAvailable)
				{
					var item = new MenuItem { Header = GetLocLabel(kv.Key), Tag = kv.Value };
					item.Click += (s, e) =>
					{
						// The metric is read back from the item's Tag, so the handler does not
						// rely on the loop variable.
						if (s is MenuItem mi && mi.Tag is MetricApplied sizeMetricApplied)
						{
							DoUpdateSizeTreemap(sizeMetricApplied);
						}
					};
					sizeDropDown.Items.Add(item);
				}
			}

			//*****************************************
			// Color metric
			//*****************************************
			var colorDropDown = (MenuFlyout)ColorDropDown.Flyout;
			// Cleared for the same reason as the size menu. Unlike size, the current color metric
			// is not checked against the new level.
			colorDropDown.Items.Clear();
			MetricApplied[] appliedMetricsColor = GUI.Components.Treemap.ColorMetricHelper.GetColorMetricsFromDetailLevel(detailLevel);
			Dictionary<string, MetricApplied> metricDictColor = appliedMetricsColor.ToDictionary(m => MetricAppliedHelper.GetMetricDescFromEnum(m), m => m);
			foreach (KeyValuePair<string, MetricApplied> kv in metricDictColor)
			{
				var item = new MenuItem { Header = GetLocLabel(kv.Key), Tag = kv.Value };
				item.Click += (s, e) =>
				{
					if (s is MenuItem mi && mi.Tag is MetricApplied colorMetricApplied)
					{
						DoUpdateColorTreemap(colorMetricApplied);
					}
				};
				colorDropDown.Items.Add(item);
			}
		}
		//*****************************************

		//*****************************************
		// Move to project level
		//*****************************************

		private async void MoveToProjectLevel(object sender, RoutedEventArgs e)
		{
			// The level field and the menus are updated before the spinner appears. The menu
			// rebuild may already have sent a size update if the current size metric is missing at
			// this level.
			m_CurrentDetailLevel = DetailLevel.CityLevel;
			UpdateSizeColorCombobox(DetailLevel.CityLevel);
			LevelLabel.Text = GalveNo.API.Localization.Localization.Loc("ProjectSensitive");
			LevelImage.Source = BitmapManager.NodeIcon_Assembly;
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.Is3D = Is3D;
			// The level request carries the same truncated bounds and CityData with Is3D
			// refreshed.
			CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapLevel(treemap.TreemapId, DetailLevel.CityLevel, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData);
		}
		//*****************************************

		//*****************************************
		// Move to namespace level
		//*****************************************

		private async void MoveToNamespaceLevel(object sender, RoutedEventArgs e)
		{
			// Same sequence for namespace level.
			m_CurrentDetailLevel = DetailLevel.DistrictLevel;
			UpdateSizeColorCombobox(DetailLevel.DistrictLevel);
			LevelLabel.Text = GalveNo.API.Localization.Localization.Loc("NamespaceSensitive");
			LevelImage.Source = BitmapManager.NodeIcon_Namespace;
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.Is3D = Is3D;
			CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapLevel(treemap.TreemapId, DetailLevel.DistrictLevel, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData);
		}
		//*****************************************

		//*****************************************
		// Move to type level
		//*****************************************

		private async void MoveToTypeLevel(object sender, RoutedEventArgs e)
		{
			// Same sequence for type level.
			m_CurrentDetailLevel = DetailLevel.BuildingLevel;
			UpdateSizeColorCombobox(DetailLevel.BuildingLevel);
			LevelLabel.Text = GalveNo.API.Localization.Localization.Loc("TypeSensitive");
			LevelImage.Source = BitmapManager.NodeIcon_ClassPublic;
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.Is3D = Is3D;
			CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapLevel(treemap.TreemapId, DetailLevel.BuildingLevel, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData);
		}
		//*****************************************

		//*****************************************
		// Move to method level
		//*****************************************

		private async void MoveToMethodLevel(object sender, RoutedEventArgs e)
		{
			// Same sequence for method level. This is where a type-only size metric gets replaced
			// by the menu rebuild.
			m_CurrentDetailLevel = DetailLevel.CuboidLevel;
			UpdateSizeColorCombobox(DetailLevel.CuboidLevel);
			LevelLabel.Text = GalveNo.API.Localization.Localization.Loc("MethodSensitive");
			LevelImage.Source = BitmapManager.NodeIcon_MethodPublic;
			ShowSpinner("Updating the code city...");
			await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
			CityData.Is3D = Is3D;
			CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapLevel(treemap.TreemapId, DetailLevel.CuboidLevel, (int)treemap.Bounds.Width, (int)treemap.Bounds.Height, CityData);
		}
		//*****************************************

		private void SwitchToProjectLevel()
		{
			// Updates only the menus, label and icon. It neither sets m_CurrentDetailLevel nor
			// sends a level request.
			UpdateSizeColorCombobox(DetailLevel.CityLevel);
			LevelLabel.Text = GalveNo.API.Localization.Localization.Loc("ProjectSensitive");
			LevelImage.Source = BitmapManager.NodeIcon_Assembly;
		}
		//*****************************************

		//*****************************************
		private void SwitchToNamespaceLevel()
		{
			// Menus and header only, for namespace level.
			UpdateSizeColorCombobox(DetailLevel.DistrictLevel);
			LevelLabel.Text = GalveNo.API.Localization.Localization.Loc("NamespaceSensitive");
			LevelImage.Source = BitmapManager.NodeIcon_Namespace;
		}
		//*****************************************

		//*****************************************
		private void SwitchToTypeLevel()
		{
			// Menus and header only, for type level.
			UpdateSizeColorCombobox(DetailLevel.BuildingLevel);
			LevelLabel.Text = GalveNo.API.Localization.Localization.Loc("TypeSensitive");
			LevelImage.Source = BitmapManager.NodeIcon_ClassPublic;
		}
		//*****************************************

		//*****************************************
		private void SwitchToMethodLevel()
		{
			// Menus and header only, for method level.
			UpdateSizeColorCombobox(DetailLevel.CuboidLevel);
			LevelLabel.Text = GalveNo.API.Localization.Localization.Loc("MethodSensitive");
			LevelImage.Source = BitmapManager.NodeIcon_MethodPublic;
		}
		//*****************************************

		//*****************************************
		// Zoom treemap
		//*****************************************

		private async void ZoomIn(object sender, RoutedEventArgs e)
		{
			// Zoom grows by 10 percent per click and compounds: 1.0 becomes 1.1, then 1.21. No
			// upper bound is applied.
			m_zoom *= 1.10;
			treemap.SetZoom(m_zoom);
		}
		//*****************************************

		//*****************************************
		// Zoom treemap
		//*****************************************

		private async void ZoomOut(object sender, RoutedEventArgs e)
		{
			// Dividing by the same factor undoes a zoom-in, so one click in and one out returns to
			// the starting value, give or take floating-point rounding. No lower bound is applied.
			m_zoom /= 1.10;
			treemap.SetZoom(m_zoom);
		}
		//*****************************************

	}
}
