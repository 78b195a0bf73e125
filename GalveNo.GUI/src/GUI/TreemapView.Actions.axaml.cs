using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Treemap;
using GalveNo.GUI.Components;
using GalveNo.Helpers;

namespace GalveNo.GUI;

public partial class TreemapView : UserControl
{
#if false // declared in TreemapView.axaml.cs
    private bool _isPaused = false;
    private bool _isTourActive = false;
    private int m_TourStep;
    private DateTime _lastUserInteractionTime = DateTime.MinValue;
    private List<string> _commandHistory = new();
    private int _historyIndex = -1;
    private bool _isUserDraggingSlider = false;
#endif
    private ZenithMetric m_TourMetric = ZenithMetric.Sg;
    private ZenithScope m_TourScope = ZenithScope.Top10;

    /// <summary>
    /// Builds a view over the whole code base. Is3D selects the shared city settings from the
    /// project config; the 2D treemap gets its own CityData that is never saved to the config.
    /// </summary>
    public TreemapView(bool is3D, MainView mainView)
    {
        InitializeComponent();
        m_MainView = mainView;
        Is3D = is3D;

        // Sets up the size and color choices at method level before the current metrics are set,
        // so the combobox and the stored metrics start out the same.
        UpdateSizeColorCombobox(DetailLevel.Method);
        m_CurrentSizeDetail = MetricApplied.Built;
        m_CurrentColorDetail = MetricApplied.Debt;

        SizeChanged += OnWindowSizeChanged;
        ColorSwitch.IsCheckedChanged += ColorSwitch_IsCheckedChanged;

        // The treemap gets this view so it can call back into it, for example through
        // UpdateTourData, ShowHighlightStatus and SetNewsPaperImage.
        treemap = new TreemapControl(this);
        treemap.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Stretch;
        treemap.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch;
        TreemapContainer.Child = treemap;

        UsingMeListdataGrid.HideMetrics();
        UsedListdataGrid.HideMetrics();

        codeSearch.SetLightMode();
        codeSearch.SetLevel("Method", true);
        codeSearch.NodeDoubleClicked += CodeSearch_NodeDoubleClicked;

        // The 3D city shares the CityData object held in the project settings, so marker and
        // tooltip changes made here are what SaveProject writes out.
        if (Is3D)
            CityData = m_MainView.ConfigSettings.CityData;
        else
        {
            CityData = new CityData();
            CityData.Is3D = false;
        }
        // AdaptToolbar runs before the tooltip button is bound to CityData. In 2D it checks
        // btnToggleOverlay before that handler is attached, so this does not trigger a save.
        AdaptToolbar();
        // UpdateMarkers reads CityData, so it must run after CityData has been assigned above.
        UpdateMarkers();

        codeSearch2.SetLightMode();
        codeSearch2.Init(m_MainView);
        codeSearch2.NodeDoubleClicked += CodeSearch2_NodeDoubleClicked;

        NodeToSearch.TextChanged += NodeToSearch_TextChanged;
        NodeToSearch.PointerEntered += NodeToSearch_PointerEntered;
        CityQualityIndex.HideMetrics();

        // This is set before the handler is attached on the next line, so loading the saved value
        // does not hide the overlay or save the project.
        btnToggleOverlay.IsChecked = CityData.ShowTooltip;

        btnToggleOverlay.IsCheckedChanged += BtnToggleOverlay_IsCheckedChanged;

        CollapseTerminal();
    }

    /// <summary>
    /// Saves the whole project each time the tooltip overlay is switched. Unchecking the button
    /// also hides any overlay that is showing now.
    /// </summary>
    private void BtnToggleOverlay_IsCheckedChanged(object? sender, RoutedEventArgs e)
    {
        if (btnToggleOverlay.IsChecked == false)
            HideTreemapOverlay();

        // IsChecked is a nullable bool; reading .Value assumes the button is never left in the
        // third, indeterminate state.
        CityData.ShowTooltip = btnToggleOverlay.IsChecked.Value;
        m_MainView.SaveProject(false);
    }

    /// <summary>
    /// Same setup as the constructor above, but the treemap opens on nodeId. Here AdaptToolbar runs
    /// before CityData is assigned, and the tooltip handler is attached after the saved value is loaded.
    /// </summary>
    public TreemapView(int nodeId, bool is3D, MainView mainView)
    {
        InitializeComponent();
        m_MainView = mainView;
        Is3D = is3D;

        UpdateSizeColorCombobox(DetailLevel.Method);
        m_CurrentSizeDetail = MetricApplied.Built;
        m_CurrentColorDetail = MetricApplied.Debt;

        SizeChanged += OnWindowSizeChanged;
        ColorSwitch.IsCheckedChanged += ColorSwitch_IsCheckedChanged;

        treemap = new TreemapControl(this, nodeId);
        treemap.VerticalAlignment = Avalonia.Layout.VerticalAlignment.Stretch;
        treemap.HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch;
        TreemapContainer.Child = treemap;
        UsingMeListdataGrid.HideMetrics();
        UsedListdataGrid.HideMetrics();

        codeSearch.NodeDoubleClicked += CodeSearch_NodeDoubleClicked;

        AdaptToolbar();
        if (Is3D)
            CityData = m_MainView.ConfigSettings.CityData;
        else
        {
            CityData = new CityData();
            CityData.Is3D = false;
        }

        btnToggleOverlay.IsChecked = CityData.ShowTooltip;
        btnToggleOverlay.IsCheckedChanged += BtnToggleOverlay_IsCheckedChanged;
        UpdateMarkers();

        codeSearch2.NodeDoubleClicked += CodeSearch2_NodeDoubleClicked;
        codeSearch2.SetLightMode();
        codeSearch2.Init(m_MainView);

        NodeToSearch.TextChanged += NodeToSearch_TextChanged;
        NodeToSearch.PointerEntered += NodeToSearch_PointerEntered;

        CityQualityIndex.HideMetrics();
        CollapseTerminal();
    }

    /// <summary>
    /// Anchors the results popup under the search box. It only opens the popup when it is closed,
    /// so placement is not reset while it is shown.
    /// </summary>
    private void OpenSearchPopup()
    {
        if (!SearchPopup2.IsOpen)
        {
            SearchPopup2.PlacementTarget = NodeToSearch;
            SearchPopup2.Placement = PlacementMode.BottomEdgeAlignedLeft;
            SearchPopup2.IsOpen = true;
        }
    }

    /// <summary>
    /// Hovering over a box that already holds text reopens the popup and runs the search again.
    /// </summary>
    private void NodeToSearch_PointerEntered(object? sender, PointerEventArgs e)
    {
        // 1. Obtenir le texte et le nettoyer
        var searchText = NodeToSearch.Text?.Trim() ?? string.Empty;

        // 2. Si le champ est vide, on ferme la popup pour ne pas polluer l'interface
        if (string.IsNullOrWhiteSpace(searchText))
        {
            codeSearch2.ClearResults();
            SearchPopup2.IsOpen = false;
            return;
        }

        // 3. Ouvrir la popup et lancer la recherche
        if (!SearchPopup2.IsOpen)
            OpenSearchPopup();

        codeSearch2.PerformSearch(searchText);
    }

    private void NodeToSearch_TextChanged(object? sender, TextChangedEventArgs e)
    {
        // 1. Obtenir le texte et le nettoyer
        var searchText = NodeToSearch.Text?.Trim() ?? string.Empty;

        // 2. Si le champ est vide, on ferme la popup pour ne pas polluer l'interface
        if (string.IsNullOrWhiteSpace(searchText))
        {
            codeSearch2.ClearResults();
            SearchPopup2.IsOpen = false;
            return;
        }

        // 3. Ouvrir la popup et lancer la recherche
        if (!SearchPopup2.IsOpen)
        {
            // Opening the popup can take keyboard focus away, so focus goes back to the box to let
            // the user keep typing.
            OpenSearchPopup();
            NodeToSearch.Focus();
        }

        codeSearch2.PerformSearch(searchText);
    }

    /// <summary>
    /// A double-clicked search result becomes the city's target, and the popup closes.
    /// </summary>
    private void CodeSearch2_NodeDoubleClicked(object? sender, NodeBaseProxy e)
    {
        CityCommandsData cityCommandsData = new CityCommandsData();
        cityCommandsData.TargetId = e.Id;
        treemap.ModifyCity(CityData, cityCommandsData);
        SearchPopup2.IsOpen = false;
    }

    /// <summary>
    /// The button Tag is expected in the form "&lt;ZenithMetric&gt;_&lt;suffix&gt;", and "Top" is
    /// added in front of the suffix to get the ZenithScope. A Tag with no '_' makes parts[1] throw
    /// IndexOutOfRangeException.
    /// </summary>
    private void OnTourClick(object? sender, RoutedEventArgs e)
    {
        if (sender is Button btn && btn.Tag is string tag)
        {
            string[] parts = tag.Split('_');

            if (Enum.TryParse<ZenithMetric>(parts[0], out var metric) &&
                (Enum.TryParse<ZenithScope>("Top" + parts[1], out var scope)))
            {
                // Collapses the info panel and the terminal so the tour has the view to itself.
                btnExpandCityInfo.IsChecked = false;
                if (!_isCollapsed)
                OnToggleTerminalClick(this, null); 

                // Lancement du tour
                treemap.StartTour(CityData, new CityCommandsData(), metric, scope);
                m_TourMetric = metric;
                m_TourScope = scope;

                // Mise à jour de la interface
                string scopeLabel = (scope == ZenithScope.Top10) ? "TOP 10" : "TOP 20";
                txtActiveTourName.Text = $"{scopeLabel} {metric.ToString().ToUpper()} {LevelLabel.Text}s";
                txtCityZone.Text = CityData.CityZone;
                TourControlsPanel.IsVisible = true;
                _isTourActive = true;


                // Fermeture de la Flyout
                btnStartZenithTour.Flyout?.Hide();
            }
        }
    }

    private void BtnToggleSidebar_IsCheckedChanged(object? sender, RoutedEventArgs e)
    {

    }

    public void ShowHighlightStatus(int count)
    {
        HighlightCountRun.Text = count.ToString();
        HighlightMessage.Text = " city elements are highlighted";
        ResetCityLabel.Text = "[Reset City]";
        StatusBorder.IsVisible = true;
    }

    public void ShowCallGrahMessage()
    {
        HighlightCountRun.Text = "";
        HighlightMessage.Text = " Call graph asked";
        ResetCityLabel.Text = "[Reset City]";
        StatusBorder.IsVisible = true;
    }

    public void ShowDependenciesMessage()
    {
        HighlightCountRun.Text = "";
        HighlightMessage.Text = " Dependencies Highlited";
        StatusBorder.IsVisible = true;
    }

    private async void OnResetCityClick(object? sender, RoutedEventArgs e)
    {
        // When the status label reads "Show Config", the link opens the city settings instead of
        // resetting the city.
        if (ResetCityLabel.Text.Contains("Show Config"))
        {
            m_MainView.ShowCodeCitySettings();
            StatusBorder.IsVisible = false;
            return;
        }
        CityCommandsData cityCommandsData = new CityCommandsData();
        // An empty selection set is the command that clears the highlights.
        cityCommandsData.SelectedNodes = new HashSet<int>();
        ShowSpinner("Reset the code city...");

        // Waits for one render pass so the spinner is drawn before the city is rebuilt on the UI
        // thread.
        await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
        treemap.ModifyCity(CityData, cityCommandsData);
        StatusBorder.IsVisible = false;
    }

    private async void AIFixPlan_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowQualityInsights();
    }

    private async void Dashboard_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowDashboard();
    }

    private async void Diff_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowCodeDiff();
    }

    private async void DSM_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowDSM();
    }

    private async void CallGraph_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowCallGraph();
    }

    private async void Gates_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowGates();
    }

    private async void Queries_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowQueries();
    }

    private async void Issues_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowIssues();
    }

    private async void CodingSkills_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowImplSkills();
    }

    private async void CodeInsight_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowInCodeInsight(-1);
    }

    private async void CodeQuest_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowCodeQuest();
    }

    private async void AICompanion_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowAICompanion();
    }

    private async void Prompt_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowAIPromptBuilder();
    }

    private async void Refactoring_Click(object? sender, RoutedEventArgs e)
    {
        m_MainView.ShowAIRefactoring();
    }

    private async void Execute_Click(object? sender, RoutedEventArgs e)
    {
    }

    public void ShowSummary(int nodeId)
    {
        OnInfoClick(this, null);
    }

    private async void OnValidateQueryClick(object? sender, RoutedEventArgs e)
    {
    }

    private async void AiQueryInput_KeyDown(object? sender, KeyEventArgs e)
    {
    }

    /// <summary>
    /// Hit-tests at the pointer to find the TreeViewItem under it. Only items whose Tag is a
    /// NodeBaseProxy react: a right-click opens the context menu, and Ctrl+click targets the
    /// element in the city.
    /// </summary>
    private void CodeBaseTreeView_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // 1. Vérifier si on a cliqué sur un élément typé
        var visual = this.InputHitTest(e.GetPosition(this)) as Control;
        var item = visual?.FindAncestorOfType<TreeViewItem>();

        // Utilisation directe de l'objet via le Tag
        if (item?.Tag is GalveNo.API.CodeModel.NodeBaseProxy val &&
            val is GalveNo.API.CodeModel.NodeBaseProxy codeElement)
        { 
            // 2. Vérifier si c'est un clic droit
            if (e.GetCurrentPoint(this).Properties.IsRightButtonPressed)
            {
                // 3. Afficher le menu
                GlobalMenus.ShowFor(this, codeElement, e.GetCurrentPoint(this).Position);
                // Marks the event handled so the tree's own context handling does not also run.
                e.Handled = true;
            }
            else
            {
                // 4. Ctrl+clic : cibler l'élément dans la ville
                bool IsControlPressed = e.KeyModifiers.HasFlag(KeyModifiers.Control);
                if (IsControlPressed)
                {

                    CityCommandsData cityCommandsData = new CityCommandsData();
                    cityCommandsData.TargetId = val.Id;
                    treemap.ModifyCity(CityData, cityCommandsData);
                }
            }
        }
    }

    public void SetNewsPaperImage(Avalonia.Media.Imaging.Bitmap croppedBmp)
    {
        NewsPaper.SetStoryImage(croppedBmp);
    }

    /// <summary>
    /// Copies the marker flags from CityData to the menu check marks, so the menus match the loaded
    /// settings. It also makes CityData.Is3D match this view.
    /// </summary>
    void UpdateMarkers()
    {
        CityData.Is3D = Is3D;
        MenuShowPriority.IsChecked = CityData.ShowPriority;
        MenuShowLowLevelCode.IsChecked = CityData.ShowLowLevelCode;
        MenuShowPopular.IsChecked = CityData.ShowPopulars;
        MenuShowClouds.IsChecked= CityData.ShowClouds;
        MenuShowModifiedCode.IsChecked = CityData.ShowModifiedCode;
        MenuShowNewCode.IsChecked = CityData.ShowNewCode;
        MenuShowNewIssues.IsChecked = CityData.ShowNewIssues;
        MenuShowSkyLimit.IsChecked = CityData.ShowSkyLineLimit;
        MenuShowParents.IsChecked = CityData.ShowParents;
    }

    /// <summary>
    /// In 3D the zoom and size controls are hidden. In 2D all the city-only tools are hidden and
    /// the tooltip overlay is forced on.
    /// </summary>
    void AdaptToolbar()
    {
        if (Is3D)
        {
            LevelCaption.Text = "Building By:";
            ZoomInButton.IsVisible = false;
            ZoomOutButton.IsVisible = false;
            ZoomFactor.IsVisible = false;
            SizeCaption.IsVisible = false;
            SizeDropDown.IsVisible = false;
            PaintingLabel.IsVisible = true;
            ColorSwitch.IsVisible = false;
            AILabel.IsVisible = true;
        }
        else
        {
            CityZonesButton.IsVisible = false;
            CityExtraToolbar.IsVisible = false;
            CitySearch.IsVisible = false;
            btnStartZenithTour.IsVisible = false;
            TerminalOverlay.IsVisible = false;
            btnConnectors.IsVisible = false;
            btnAnalysis.IsVisible = false;
            CityTooltipBorder.IsVisible = false;
            btnToggleOverlay.IsChecked = true;
            CityTraffic.IsVisible = false;

        }

    }

    /// <summary>
    /// Only moves made while the user is dragging count as user interaction; moves made by the tour
    /// itself do not.
    /// </summary>
    private void OnSliderValueChanged(object? sender, Avalonia.Controls.Primitives.RangeBaseValueChangedEventArgs e)
    {
        if (_isUserDraggingSlider)
        {
            _lastUserInteractionTime = DateTime.Now;
        }
    }

    private void OnManualTriggerPause(object? sender, PointerPressedEventArgs e)
    {
        _isUserDraggingSlider = true;
        treemap.PauseTour();
    }

    /// <summary>
    /// Pauses the tour, waits one second, goes to the step held in m_TourStep, then starts the tour
    /// again. The tour restarts with the metric and scope of the running tour.
    /// </summary>
    private async void OnManualTriggerResume(object? sender, PointerReleasedEventArgs e)
    {
        treemap.PauseTour();
        await System.Threading.Tasks.Task.Delay(1000);
        treemap.GotoStepTour(m_TourStep, CityData, new CityCommandsData());
        await System.Threading.Tasks.Task.Delay(100);
        _isUserDraggingSlider = false;
        treemap.StartTour(CityData, new CityCommandsData(), m_TourMetric, m_TourScope);
    }

    /// <summary>
    /// Starts a Top 10 tour chosen from outside this view and shows its controls, the same way
    /// OnTourClick does.
    /// </summary>
    public void StartTourFromGuide(ZenithMetric zenithMetric)
    {
        btnExpandCityInfo.IsChecked = false;
        if (!_isCollapsed)
            OnToggleTerminalClick(this, null);
        treemap.StartTour(CityData, new CityCommandsData(), zenithMetric, ZenithScope.Top10);
        m_TourMetric = zenithMetric;
        m_TourScope = ZenithScope.Top10;

        // Mise à jour de la interface
        string scopeLabel = "TOP 10";
        txtActiveTourName.Text = $"{scopeLabel} {zenithMetric.ToString().ToUpper()} {LevelLabel.Text}s";
        txtCityZone.Text = CityData.CityZone;
        TourControlsPanel.IsVisible = true;
        _isTourActive = true;


    }

    private void OnTerminalKeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            // --- 1. EXECUTION (Touche Entrée) ---
            case Key.Enter:
                var input = TerminalInput.Text?.Trim();
                if (!string.IsNullOrWhiteSpace(input))
                {
                    ExecuteTerminalCommand(input);
                }
                break;

            // --- 2. NAVIGATION HISTORIQUE : FLECHE HAUT (Ancien) ---
            case Key.Up:
                // On recule dans la liste logique (la liste est inversée visuellement)
                if (_commandHistory.Count > 0 && _historyIndex < _commandHistory.Count - 1)
                {
                    _historyIndex++;
                    // Charge la commande depuis la fin de l'historique
                    TerminalInput.Text = _commandHistory[_commandHistory.Count - 1 - _historyIndex];

                    // Positionne le curseur à la fin du texte
                    TerminalInput.CaretIndex = TerminalInput.Text.Length;
                }
                e.Handled = true; // Empêche le focus d'aller vers l'élément suivant
                break;

            // --- 3. NAVIGATION HISTORIQUE : FLECHE BAS (Récent) ---
            case Key.Down:
                // On avance vers les commandes plus récentes
                if (_historyIndex > 0)
                {
                    _historyIndex--;
                    TerminalInput.Text = _commandHistory[_commandHistory.Count - 1 - _historyIndex];
                    TerminalInput.CaretIndex = TerminalInput.Text.Length;
                }
                else if (_historyIndex == 0)
                {
                    // Retour à un champ vide après la dernière commande
                    _historyIndex = -1;
                    TerminalInput.Text = string.Empty;
                }
                e.Handled = true;
                break;

            // --- 4. ESCAPE ---
            case Key.Escape:
                TerminalOverlay.IsVisible = false;
                e.Handled = true;
                break;
        }
    }
    /// <summary>
    /// Pauses, waits one second, and moves one step forward. The step number is not checked against
    /// the tour length here; UpdateTourData stops the tour when the last step is reached.
    /// </summary>
    private async void OnNextClick(object? sender, RoutedEventArgs e)
    {
        treemap.PauseTour();
        await System.Threading.Tasks.Task.Delay(1000);
        m_TourStep++;
        treemap.GotoStepTour(m_TourStep, CityData, new CityCommandsData());
        await System.Threading.Tasks.Task.Delay(100);
        treemap.StartTour(CityData, new CityCommandsData(), m_TourMetric, m_TourScope);
    }

    /// <summary>
    /// Same as Next but one step back. m_TourStep is not kept from going below zero here.
    /// </summary>
    private async void OnPrevClick(object? sender, RoutedEventArgs e)
    {
        treemap.PauseTour();
        await System.Threading.Tasks.Task.Delay(1000);
        m_TourStep--;
        treemap.GotoStepTour(m_TourStep, CityData, new CityCommandsData());
        await System.Threading.Tasks.Task.Delay(100);
        treemap.StartTour(CityData, new CityCommandsData(), m_TourMetric, m_TourScope);
    }

    private void OnPauseClick(object? sender, RoutedEventArgs e)
    {
        _isPaused = !_isPaused;
        imgPausePlay.Source = _isPaused ? BitmapManager.Play : BitmapManager.Pause;

        // Resuming restarts the tour with the metric and scope that were running.
        if (_isPaused)
            treemap.PauseTour();
        else
            treemap.StartTour(CityData, new CityCommandsData(), m_TourMetric, m_TourScope);
    }

    /// <summary>
    /// Resets every piece of tour state to idle before telling the treemap to stop, so a later tour
    /// starts from step 0.
    /// </summary>
    private void StopTour()
    {
        HideTreemapOverlay();
        TourControlsPanel.IsVisible = false;
        imgPausePlay.Source = BitmapManager.Pause;
        m_TourStep = 0;
        _isPaused = false;
        _isTourActive = false;
        treemap.StopTour(CityData, new CityCommandsData());
    }

    public void UpdateProjectInfo(DashboardData dashboard)
    {
        m_DashboardData = dashboard;
        // Projet
        CityName.Text = dashboard.DashboardSummary.ProjectName;
        LOC.Text = StringHelper.GetFormattedNumber(dashboard.DashboardSummary.Loc);
        NbMethods.Text = StringHelper.GetFormattedNumber(dashboard.DashboardSummary.NbMethods);
        NbTypes.Text = StringHelper.GetFormattedNumber(dashboard.DashboardSummary.NbTypes);

        // Debt
        CityDebt.Text = dashboard.DashboardIssues.Debt;
        UpdateRankingVisuals(dashboard.DashboardIssues.DebtRating);

        // Gates Status
        if (dashboard.DashboardGates.FailGates.Count > 0)
        {
            GateStatus.Source = BitmapManager.TrafficRed;
        }
        else if (dashboard.DashboardGates.WarnGates.Count > 0)
        {
            GateStatus.Source = BitmapManager.TrafficOrange;
        }
        else
            GateStatus.Source = BitmapManager.TrafficGreen;
        
        // The connector count is the number of coverage files plus the number of plugins, and each
        // missing level counts as 0. For example, 2 coverage files and 1 plugin show "3
        // Connectors".
        txtConnectorCount.Text = ((m_MainView.ConfigSettings?.CoverageFiles?.CoverageFile?.Count ?? 0) + (m_MainView.ConfigSettings?.Plugins?.Plugin?.Count ?? 0)) + " Connectors";

        NewsPaper.UpdateNewsData(dashboard);
    }

    /// <summary>
    /// Ratings A and B are green, C is yellow, D is orange, E is red, and anything else is gray.
    /// The backgrounds are the same hues at alpha 0x44. A null rank throws here, unlike GetRankRun.
    /// </summary>
    public void UpdateRankingVisuals(string rank)
    {
        // Couleur par défaut
        var color = Avalonia.Media.Colors.Gray;
        var backgroundColor = Avalonia.Media.Color.Parse("#44888888"); // Gris translucide

        switch (rank.ToUpper())
        {
            case "A":
            case "B":
                color = Avalonia.Media.Colors.LimeGreen;
                backgroundColor = Avalonia.Media.Color.Parse("#4400FF00"); // Vert translucide
                break;
            case "C":
                color = Avalonia.Media.Colors.Yellow;
                backgroundColor = Avalonia.Media.Color.Parse("#44FFFF00"); // Jaune translucide
                break;
            case "D":
                color = Avalonia.Media.Colors.Orange;
                backgroundColor = Avalonia.Media.Color.Parse("#44FFA500"); // Orange translucide
                break;
            case "E":
                color = Avalonia.Media.Colors.Red;
                backgroundColor = Avalonia.Media.Color.Parse("#44FF0000"); // Rouge translucide
                break;
        }

        CityRanking.Text = "CLASS " + rank.ToUpper();
        CityRanking.Foreground = new Avalonia.Media.SolidColorBrush(color);
        RankingContainer.Background = new Avalonia.Media.SolidColorBrush(backgroundColor);
    }

    private void ShowInteractions_Click(object? sender, RoutedEventArgs e)
    {
        InteractionsPanel.IsVisible = true;
        // On le positionne sur le canvas
        Canvas.SetLeft(InteractionsPanel, 200);
        Canvas.SetTop(InteractionsPanel, 10);
        btnStartZenithTour.Flyout?.Hide();
    }
    
    private void OnStopClick(object? sender, RoutedEventArgs e)
    {
        StopTour();
    }

    private void CloseInteractions_Click(object? sender, RoutedEventArgs e)
    {
        InteractionsPanel.IsVisible = false;
    }

    /// <summary>
    /// Stops the tour when the treemap reports that the last step has been reached. Step 0 is
    /// excluded, so an empty tour (0 of 0) does not stop at once.
    /// </summary>
    public void UpdateTourData(int currentStep, int totalSteps, long nodeId)
    {
        m_TourStep = currentStep;

        if (currentStep != 0 && currentStep == totalSteps)
            StopTour();
    }

    public Avalonia.Controls.Documents.Run GetRankRun(string rank)
    {
        string r = rank?.ToUpper() ?? "N/A";
        var color = r switch
        {
            "A" or "B" => Avalonia.Media.Colors.LimeGreen,
            "C" => Avalonia.Media.Colors.Yellow,
            "D" => Avalonia.Media.Colors.Orange,
            "E" => Avalonia.Media.Colors.Red,
            _ => Avalonia.Media.Colors.Gray
        };

        return new Avalonia.Controls.Documents.Run("CLASS " + r)
        {
            Foreground = new Avalonia.Media.SolidColorBrush(color),
            FontWeight = Avalonia.Media.FontWeight.Black
        };
    }

    /// <summary>
    /// Maps the marker names typed in the terminal to their menu item. The names are matched
    /// exactly as written, and an unknown name gives null.
    /// </summary>
    private MenuItem? GetMenuByAlias(string alias) => alias switch
    {
        "clouds" or "hotspots" or "smog" => MenuShowClouds,
        "issues" or "bugs" or "errors" => MenuShowNewIssues,
        "priority" or "hot" or "stingers" => MenuShowPriority,
        "popular" or "traffic" => MenuShowPopular,
        "new" or "added" => MenuShowNewCode,
        "modified" or "delta" => MenuShowModifiedCode,
        "sky" or "limit" => MenuShowSkyLimit,
        "parents" or "tree" => MenuShowParents,
        _ => null
    };

    /// <summary>
    /// Sets each marker menu and then runs the same click handler as a user click, so CityData and
    /// the city are updated for each marker in turn.
    /// </summary>
    private void SetAllMarkers(bool isEnabled)
    {
        var menus = new[] { MenuShowPriority, MenuShowPopular, MenuShowClouds, MenuShowNewIssues, MenuShowNewCode, MenuShowModifiedCode, MenuShowSkyLimit, MenuShowParents };
        foreach (var menu in menus)
        {
            if (menu != null)
            {
                menu.IsChecked = isEnabled;
                BtnToggleCategory_Click(menu, null);
            }
        }
    }
}
