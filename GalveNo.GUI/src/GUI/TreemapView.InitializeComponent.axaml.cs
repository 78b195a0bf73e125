using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;

namespace GalveNo.GUI
{
	public partial class TreemapView : UserControl
	{
#if false // the fields and InitializeComponent are generated from TreemapView.axaml
		[GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
    	[ExcludeFromCodeCoverage]
    	public void InitializeComponent([global::System.Diagnostics.CodeAnalysis.SuppressMessage("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "AvaloniaXamlLoader.Load is marked as RequiresUnreferencedCode")] bool loadXaml = true)
    	{
    		if (loadXaml)
    		{
    			AvaloniaXamlLoader.Load(this);
    		}
    		INameScope nameScope = this.FindNameScope();
    		CityZonesButton = nameScope?.Find<Button>("CityZonesButton");
    		SelectedZoneText = nameScope?.Find<TextBlock>("SelectedZoneText");
    		CityZonesPopup = nameScope?.Find<Popup>("CityZonesPopup");
    		ZonesPanel = nameScope?.Find<WrapPanel>("ZonesPanel");
    		BtnAddZone = nameScope?.Find<Button>("BtnAddZone");
    		LevelCaption = nameScope?.Find<TextBlock>("LevelCaption");
    		LevelDropDown = nameScope?.Find<Button>("LevelDropDown");
    		LevelImage = nameScope?.Find<Image>("LevelImage");
    		LevelLabel = nameScope?.Find<TextBlock>("LevelLabel");
    		ZoomInButton = nameScope?.Find<Button>("ZoomInButton");
    		ZoomFactor = nameScope?.Find<TextBlock>("ZoomFactor");
    		ZoomOutButton = nameScope?.Find<Button>("ZoomOutButton");
    		SizeCaption = nameScope?.Find<TextBlock>("SizeCaption");
    		SizeDropDown = nameScope?.Find<Button>("SizeDropDown");
    		SizeLabel = nameScope?.Find<TextBlock>("SizeLabel");
    		PaintingLabel = nameScope?.Find<TextBlock>("PaintingLabel");
    		ColorSwitch = nameScope?.Find<ToggleButton>("ColorSwitch");
    		ColorDropDown = nameScope?.Find<Button>("ColorDropDown");
    		ColorLabel = nameScope?.Find<TextBlock>("ColorLabel");
    		CityExtraToolbar = nameScope?.Find<StackPanel>("CityExtraToolbar");
    		DiffDropDown = nameScope?.Find<Button>("DiffDropDown");
    		DiffImage = nameScope?.Find<Image>("DiffImage");
    		DiffLabel = nameScope?.Find<TextBlock>("DiffLabel");
    		InsightsDropDown = nameScope?.Find<Button>("InsightsDropDown");
    		AILabel = nameScope?.Find<TextBlock>("AILabel");
    		MarkersDropDown = nameScope?.Find<Button>("MarkersDropDown");
    		MenuShowPriority = nameScope?.Find<MenuItem>("MenuShowPriority");
    		MenuShowPopular = nameScope?.Find<MenuItem>("MenuShowPopular");
    		MenuShowClouds = nameScope?.Find<MenuItem>("MenuShowClouds");
    		MenuShowNewIssues = nameScope?.Find<MenuItem>("MenuShowNewIssues");
    		MenuShowLowLevelCode = nameScope?.Find<MenuItem>("MenuShowLowLevelCode");
    		MenuShowNewCode = nameScope?.Find<MenuItem>("MenuShowNewCode");
    		MenuShowModifiedCode = nameScope?.Find<MenuItem>("MenuShowModifiedCode");
    		MenuShowSkyLimit = nameScope?.Find<MenuItem>("MenuShowSkyLimit");
    		MenuShowParents = nameScope?.Find<MenuItem>("MenuShowParents");
    		ThirdPartyButton = nameScope?.Find<Button>("ThirdPartyButton");
    		QAButton = nameScope?.Find<Button>("QAButton");
    		QualityIndexPopup = nameScope?.Find<Popup>("QualityIndexPopup");
    		CityQualityIndex = nameScope?.Find<GalveNo.GUI.Components.QueryDataGrid>("CityQualityIndex");
    		NewsButton = nameScope?.Find<Button>("NewsButton");
    		NewsPopup = nameScope?.Find<Popup>("NewsPopup");
    		NewsPaper = nameScope?.Find<GalveNo.GUI.Components.NewsPaper>("NewsPaper");
    		btnToggleOverlay = nameScope?.Find<ToggleButton>("btnToggleOverlay");
    		PinCodeElement = nameScope?.Find<Button>("PinCodeElement");
    		SearchPopup = nameScope?.Find<Popup>("SearchPopup");
    		PopupGrid = nameScope?.Find<Grid>("PopupGrid");
    		SearchArea = nameScope?.Find<Grid>("SearchArea");
    		codeSearch = nameScope?.Find<GalveNo.GUI.Components.CodeSearch>("codeSearch");
    		ConfigSidebar = nameScope?.Find<Border>("ConfigSidebar");
    		SelectedElementName = nameScope?.Find<TextBlock>("SelectedElementName");
    		PinColorPicker = nameScope?.Find<ComboBox>("PinColorPicker");
    		PinNoteText = nameScope?.Find<TextBox>("PinNoteText");
    		this.Settings = nameScope?.Find<Button>("Settings");
    		Tips = nameScope?.Find<Button>("Tips");
    		CitySearch = nameScope?.Find<StackPanel>("CitySearch");
    		NodeToSearch = nameScope?.Find<TextBox>("NodeToSearch");
    		SearchPopup2 = nameScope?.Find<Popup>("SearchPopup2");
    		codeSearch2 = nameScope?.Find<GalveNo.GUI.Components.CodeSearch>("codeSearch2");
    		StatusBorder = nameScope?.Find<Border>("StatusBorder");
    		HighlightCountRun = nameScope?.Find<Avalonia.Controls.Documents.Run>("HighlightCountRun");
    		HighlightMessage = nameScope?.Find<Avalonia.Controls.Documents.Run>("HighlightMessage");
    		ResetCityLabel = nameScope?.Find<TextBlock>("ResetCityLabel");
    		scrollViewer = nameScope?.Find<ScrollViewer>("scrollViewer");
    		SubMatrixContainer = nameScope?.Find<Grid>("SubMatrixContainer");
    		TreemapContainer = nameScope?.Find<Border>("TreemapContainer");
    		PriorityWorksBorder = nameScope?.Find<Border>("PriorityWorksBorder");
    		btnExpandWorks = nameScope?.Find<ToggleButton>("btnExpandWorks");
    		TerminalOverlay = nameScope?.Find<Grid>("TerminalOverlay");
    		TerminalGrid = nameScope?.Find<Grid>("TerminalGrid");
    		TerminalScroll = nameScope?.Find<ScrollViewer>("TerminalScroll");
    		TerminalOutput = nameScope?.Find<SelectableTextBlock>("TerminalOutput");
    		TerminalInput = nameScope?.Find<TextBox>("TerminalInput");
    		ToggleBtn = nameScope?.Find<Button>("ToggleBtn");
    		btnStartZenithTour = nameScope?.Find<Button>("btnStartZenithTour");
    		TourControlsPanel = nameScope?.Find<Border>("TourControlsPanel");
    		txtActiveTourName = nameScope?.Find<TextBlock>("txtActiveTourName");
    		txtCityZone = nameScope?.Find<TextBlock>("txtCityZone");
    		imgPausePlay = nameScope?.Find<Image>("imgPausePlay");
    		btnConnectors = nameScope?.Find<Button>("btnConnectors");
    		txtConnectorCount = nameScope?.Find<TextBlock>("txtConnectorCount");
    		btnAnalysis = nameScope?.Find<Button>("btnAnalysis");
    		CityTraffic = nameScope?.Find<Border>("CityTraffic");
    		GateStatus = nameScope?.Find<Image>("GateStatus");
    		CityTooltipBorder = nameScope?.Find<Border>("CityTooltipBorder");
    		CityName = nameScope?.Find<TextBlock>("CityName");
    		btnExpandCityInfo = nameScope?.Find<ToggleButton>("btnExpandCityInfo");
    		LOC = nameScope?.Find<TextBlock>("LOC");
    		NbMethods = nameScope?.Find<TextBlock>("NbMethods");
    		NbTypes = nameScope?.Find<TextBlock>("NbTypes");
    		CityDebt = nameScope?.Find<TextBlock>("CityDebt");
    		RankingContainer = nameScope?.Find<Border>("RankingContainer");
    		CityRanking = nameScope?.Find<TextBlock>("CityRanking");
    		CallGraphPopup = nameScope?.Find<Popup>("CallGraphPopup");
    		CallGraphContainer = nameScope?.Find<Border>("CallGraphContainer");
    		IssuesPopup = nameScope?.Find<Popup>("IssuesPopup");
    		CodeIssuesSummary = nameScope?.Find<GalveNo.GUI.Components.IssuesSummary>("CodeIssuesSummary");
    		MetricsPopup = nameScope?.Find<Popup>("MetricsPopup");
    		CodePropertyGrid = nameScope?.Find<GalveNo.GUI.Components.PropertyGrid>("CodePropertyGrid");
    		SummaryPopup = nameScope?.Find<Popup>("SummaryPopup");
    		Synthesis = nameScope?.Find<GalveNo.GUI.Components.Synthesis>("Synthesis");
    		SourceBrowserPopup = nameScope?.Find<Popup>("SourceBrowserPopup");
    		sourceBrowser = nameScope?.Find<GalveNo.GUI.Components.SourceBrowser>("sourceBrowser");
    		SidebarPanel = nameScope?.Find<Grid>("SidebarPanel");
    		BtnShowBrowser = nameScope?.Find<ToggleButton>("BtnShowBrowser");
    		BtnShowCodeQuest = nameScope?.Find<ToggleButton>("BtnShowCodeQuest");
    		BtnShowProperties = nameScope?.Find<ToggleButton>("BtnShowProperties");
    		BtnShowDependencies = nameScope?.Find<ToggleButton>("BtnShowDependencies");
    		BtnShowIssues = nameScope?.Find<ToggleButton>("BtnShowIssues");
    		BtnCloseSidebar = nameScope?.Find<Button>("BtnCloseSidebar");
    		CodeInsightInfoGrid = nameScope?.Find<Border>("CodeInsightInfoGrid");
    		CodeInsightInfo = nameScope?.Find<TextBlock>("CodeInsightInfo");
    		CodeBrowserComponent = nameScope?.Find<Border>("CodeBrowserComponent");
    		CodeQuestComponent = nameScope?.Find<Border>("CodeQuestComponent");
    		propertyGrid = nameScope?.Find<GalveNo.GUI.Components.PropertyGrid>("propertyGrid");
    		DependenciesView = nameScope?.Find<Grid>("DependenciesView");
    		UsedListdataGrid = nameScope?.Find<GalveNo.GUI.Components.QueryDataGrid>("UsedListdataGrid");
    		UsingMeListdataGrid = nameScope?.Find<GalveNo.GUI.Components.QueryDataGrid>("UsingMeListdataGrid");
    		issuesSummary = nameScope?.Find<GalveNo.GUI.Components.IssuesSummary>("issuesSummary");
    		SpinnerBorder = nameScope?.Find<Border>("SpinnerBorder");
    		Spinner = nameScope?.Find<LoadingIndicators.Avalonia.LoadingIndicator>("Spinner");
    		SpinnerLabel = nameScope?.Find<TextBlock>("SpinnerLabel");
    		HelpCanvas = nameScope?.Find<Canvas>("HelpCanvas");
    		InteractionsPanel = nameScope?.Find<Border>("InteractionsPanel");
    		HudCanvas = nameScope?.Find<Canvas>("HudCanvas");
    		MiniToolbar = nameScope?.Find<Grid>("MiniToolbar");
    		NodeNameText = nameScope?.Find<TextBlock>("NodeNameText");
    		PinElement = nameScope?.Find<Button>("PinElement");
    		UnPinElement = nameScope?.Find<Button>("UnPinElement");
    		ParentMiniToolbar = nameScope?.Find<Border>("ParentMiniToolbar");
    		ParentNodeNameText = nameScope?.Find<TextBlock>("ParentNodeNameText");
    		PinNoteBorder = nameScope?.Find<Border>("PinNoteBorder");
    		PinNoteTextDisplay = nameScope?.Find<TextBlock>("PinNoteTextDisplay");
    		TreemapOverlay = nameScope?.Find<Canvas>("TreemapOverlay");
    		TooltipBorder = nameScope?.Find<StackPanel>("TooltipBorder");
    		MetricsTooltip = nameScope?.Find<Border>("MetricsTooltip");
    		ProjectData = nameScope?.Find<StackPanel>("ProjectData");
    		ProjectName = nameScope?.Find<TextBlock>("ProjectName");
    		NamespaceData = nameScope?.Find<StackPanel>("NamespaceData");
    		NamespaceName = nameScope?.Find<TextBlock>("NamespaceName");
    		TypeData = nameScope?.Find<StackPanel>("TypeData");
    		TypeName = nameScope?.Find<TextBlock>("TypeName");
    		ElementHeader = nameScope?.Find<StackPanel>("ElementHeader");
    		TooltipImage = nameScope?.Find<Image>("TooltipImage");
    		ElementName = nameScope?.Find<TextBlock>("ElementName");
    		ElementData = nameScope?.Find<StackPanel>("ElementData");
    		TooltipLocLabel = nameScope?.Find<TextBlock>("TooltipLocLabel");
    		TooltipLoc = nameScope?.Find<TextBlock>("TooltipLoc");
    		TooltipLocDiff = nameScope?.Find<TextBlock>("TooltipLocDiff");
    		TooltipDebtLabel = nameScope?.Find<TextBlock>("TooltipDebtLabel");
    		TooltipDebt = nameScope?.Find<TextBlock>("TooltipDebt");
    		TooltipDebtDiff = nameScope?.Find<TextBlock>("TooltipDebtDiff");
    		TooltipMI = nameScope?.Find<TextBlock>("TooltipMI");
    		TooltipMIDiff = nameScope?.Find<TextBlock>("TooltipMIDiff");
    		RatingBadge = nameScope?.Find<Border>("RatingBadge");
    		TooltipRating = nameScope?.Find<TextBlock>("TooltipRating");
    		TooltipCCLabel = nameScope?.Find<TextBlock>("TooltipCCLabel");
    		TooltipCC = nameScope?.Find<TextBlock>("TooltipCC");
    		TooltipCCDiff = nameScope?.Find<TextBlock>("TooltipCCDiff");
    		TooltipIssues = nameScope?.Find<TextBlock>("TooltipIssues");
    		TooltipIssuesDiff = nameScope?.Find<TextBlock>("TooltipIssuesDiff");
    		TooltipEC = nameScope?.Find<TextBlock>("TooltipEC");
    		TooltipECDiff = nameScope?.Find<TextBlock>("TooltipECDiff");
    		TooltipComments = nameScope?.Find<TextBlock>("TooltipComments");
    		TooltipCommentsDiff = nameScope?.Find<TextBlock>("TooltipCommentsDiff");
    		RecommendationsBorder = nameScope?.Find<Border>("RecommendationsBorder");
    		RecommendationText = nameScope?.Find<TextBlock>("RecommendationText");
    		ConnectionSection = nameScope?.Find<Border>("ConnectionSection");
    		TxtSourceProject = nameScope?.Find<TextBlock>("TxtSourceProject");
    		TxtTargetProject = nameScope?.Find<TextBlock>("TxtTargetProject");
    	}
#endif

    	private void AppendRecommendationRun(string text, string color = "#DCDCDC", bool isBold = false)
        {
            var run = new Avalonia.Controls.Documents.Run(text)
            {
                Foreground = Avalonia.Media.SolidColorBrush.Parse(color)
            };
            if (isBold) run.FontWeight = Avalonia.Media.FontWeight.Bold;
            RecommendationText.Inlines.Add(run);
        }

        private void OnSizeMetricMenuItemClick(object s, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (s is Avalonia.Controls.MenuItem { Tag: GalveNo.API.Treemap.MetricApplied metric })
            {
                DoUpdateSizeTreemap(metric);
            }
        }
    }
}
