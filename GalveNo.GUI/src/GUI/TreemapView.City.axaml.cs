using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using GalveNo.Helpers;
using GalveNo;
using GalveNo.API;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using Avalonia.Controls.Primitives;
using System;
using System.Linq;

namespace GalveNo.GUI;

public partial class TreemapView : UserControl
{
	public TreemapView()
	{
		InitializeComponent();
	}

	/// <summary>
	/// True once the view has its city settings, which both constructors set; the main view shows
	/// a treemap only then.
	/// </summary>
	public bool DataLoaded => CityData != null;

	/// <summary>
	/// The engine builds the city's elements when the treemap control is initialised, which the
	/// control does by itself on its first layout with a size; this starts it when it already has
	/// one (a view shown again).
	/// </summary>
	public Task AddNodes(bool isShown)
	{
		if (treemap != null && treemap.Bounds.Width > 0 && treemap.Bounds.Height > 0)
			treemap.Init();
		return Task.CompletedTask;
	}

	/// <summary>
	/// Draws the 3D city again from the camera angles kept in CityData (Yaw, Pitch), once it has
	/// been drawn.
	/// </summary>
	public void RotateCamera(bool isShown)
	{
		if (Is3D && treemap != null && treemap.IsDrawn)
			treemap.ModifyCity(CityData, null);
	}

	#region Events
	private async void BtnToggleCategory_Click(object? sender, RoutedEventArgs e)
	{
		if (sender is not MenuItem menuItem)
			return;

		bool checkValue = menuItem.IsChecked;
		string? btnName = menuItem.Tag?.ToString();

		ShowSpinner("Updating the code city...");
		// Yielding once at Render priority lets the dispatcher draw the spinner before the city
		// rebuild below holds the UI thread.
		await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
		// A null or unknown tag changes no flag, but the city is still rebuilt and the project
		// saved.
		switch (btnName)
		{
			case "btnToggleToppriority":
				CityData.ShowPriority = checkValue; break;
			case "btnTogglePopular":
				CityData.ShowPopulars = checkValue; break;
			case "btnToggleCloud":
				CityData.ShowClouds = checkValue; break;
			case "btnToggleNewCode":
				CityData.ShowNewCode = checkValue; break;
			case "btnToggleLowLevelCode":
				CityData.ShowLowLevelCode = checkValue; break;
			case "btnToggleModifiedCode":
				CityData.ShowModifiedCode = checkValue; break;
			case "btnToggleCodeWithNewIssues":
				CityData.ShowNewIssues = checkValue; break;
			case "btnToggleSkyLineLimit":
				CityData.ShowSkyLineLimit = checkValue; break;
			case "btnToggleShowParents":
				CityData.ShowParents = checkValue; break;

		}
		// Copied on every toggle so the rebuild uses the current 2D/3D mode.
		CityData.Is3D = Is3D;
		treemap.ModifyCity(CityData, null);

		// Runs after the rebuild so the saved project holds the new flag.
		m_MainView.SaveProject(false);
	}
	#endregion

	#region Panels

	public void DisplayTooltip(CCMetricData metricsData, Point centerPos)
	{
		// Are we synchronized with that thread ?
		// Consider that when we call the function from another thread which is the node generation thread
		if(!Dispatcher.UIThread.CheckAccess())
		{
			// Post does not wait, so the overlay appears after this method returns.
			Dispatcher.UIThread.Post(() =>
			{
				// Update TreemapTooltip position
				TreemapOverlay.IsHitTestVisible = true;
				ShowTreemapOverlay(metricsData, centerPos, true, true);
			});
		}
		else
		{
			// Update TreemapTooltip position
			TreemapOverlay.IsHitTestVisible = true;
			ShowTreemapOverlay(metricsData, centerPos, true, true);
		}
		
	}
	#endregion
}
