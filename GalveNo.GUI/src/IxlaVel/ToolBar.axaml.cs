/*
 * A toolbar control that draws its own status strip in Render and reacts to the project and
 * analysis lifecycle driven by the main view. The main view calls methods such as LoadProject,
 * BeginAnalysis, UpdateProgress, EndAnalysis, ProjectLoaded or AbortAnalysis, which set the shared
 * fields percentDone, description and isRunning, start or stop the timer and request a repaint.
 * Render reads those fields: with percentDone at 0 it shows the page title in a pill, otherwise an
 * animated icon and a progress bar, followed by the description text. Bitmaps and brushes are
 * rebuilt whenever the application theme changes. Init must be called before any button handler
 * runs, because they all go through the main view it stores.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using System;
using Avalonia.Layout;
using GalveNo.API;
using GalveNo.CodeModel;
using Avalonia.Threading;
using GalveNo.Helpers;
using System.Collections.Generic;
using Avalonia.Input;
using IxlaVel.Windows;
using static System.Net.Mime.MediaTypeNames;
using System.Linq;


namespace IxlaVel
{
    public partial class ToolBar : UserControl
    {
        /// <summary>
        /// Set by Init; click handlers and several status methods dereference it, so it must be
        /// assigned before any of them fires.
        /// </summary>
        GalveNo.GUI.MainView m_mainWindow;
        bool m_isProjectLoaded = false;
        /// <summary>
        /// Receives the text after the "Analysis Failed:" prefix in UpdateProgress.
        /// </summary>
        string m_failedMessage = "";

        /// <summary>
        /// Reassigned by InitThemeResources from the light or dark asset folder each time the theme
        /// changes.
        /// </summary>
        Bitmap backgroundImage;
        Bitmap statusbarImage;
        Bitmap warnImage;
        Bitmap statusImage;
        Bitmap OkImage;
        Bitmap ViolatedImage;
        Bitmap CriticalImage;
        Bitmap ExecuteNormal;
        Bitmap Run;
        Bitmap Play;
        Bitmap Stop;
        /// <summary>
        /// Twelve animation frames, indexed by currentanim, which Timer_Tick wraps modulo 12.
        /// </summary>
        Bitmap[] anims = new Bitmap[12];

        /// <summary>
        /// Rebuilt together with the bitmaps on every theme change, so Render always paints with
        /// the current theme's colours.
        /// </summary>
        IBrush statusBackgroundBrush;
        SolidColorBrush penbrush;
        SolidColorBrush penbrush2;
        SolidColorBrush brush;
        IBrush progressFillBrush;
        Pen pen;
        IBrush backgroundBrush;

        /// <summary>
        /// Hit areas tested by ToolBar_PointerPressed: PlayRect while idle, StopRect while running.
        /// </summary>
        Rect PlayRect;
        Rect StopRect;

        /// <summary>
        /// Zero means idle, and Render draws the title pill; any positive value makes Render draw
        /// the animation and the progress bar instead.
        /// </summary>
        int percentDone = 0;
        /// <summary>
        /// Drawn as the last element of Render, after the title pill or after the start of the
        /// progress bar.
        /// </summary>
        string description = "No Project Loaded, Create a new project or load an existing one";
        uint nbcritical = 0;
        uint nbviolated = 0;
        uint nbok = 0;

        /// <summary>
        /// Ticks every 0.1 s while work is running, so the twelve frames cycle roughly once every
        /// 1.2 s.
        /// </summary>
        DispatcherTimer _timer;
        int currentanim = 0;
        /// <summary>
        /// Decides whether RunProjectAnalysis stops or launches a run, and which rectangle the
        /// pointer handler tests.
        /// </summary>
        bool isRunning = false;
        string _currentTitle = "Start Page";

        /// <summary>
        /// The title is only visible while percentDone is 0, but it is stored regardless so it
        /// reappears when a run ends.
        /// </summary>
        public void SetTitle(string title)
        {
            _currentTitle = title;
            this.InvalidateVisual();
        }
        
        /// <summary>
        /// The main view whose pages and actions the toolbar buttons open.
        /// </summary>
        public void Init(GalveNo.GUI.MainView mainView)
        {
            m_mainWindow = mainView;
        }

        /// <summary>
        /// Checked by Back, Next and RunProjectAnalysis, which show an alert instead of acting
        /// while it is false.
        /// </summary>
        public bool IsProjectLoaded
        {
            get { return m_isProjectLoaded; }
            set { m_isProjectLoaded = value; }
        }

        public ToolBar()
        {
            // Must run first so the named controls referenced below exist before handlers are
            // attached to them.
            InitializeComponent();

            InitThemeResources();
            AttachThemeChangeListener();

            initAnim();
            
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(0.1);
            _timer.Tick += Timer_Tick;
            // Tunnel routing lets this handler see the press before the child control can mark it
            // handled, which would otherwise stop a bubbling handler from running.
            loadProject.AddHandler(InputElement.PointerPressedEvent, LoadProject_PointerPressed, RoutingStrategies.Tunnel);
            IssuesCount.Click += IssuesCount_Click;
            // All three gate counters lead to the same gates page.
            FailGatesCount.Click += GatesCount_Click;
            WarnGatesCount.Click += GatesCount_Click;
            PassGatesCount.Click += GatesCount_Click;

            // Maps the menu label to a culture code; LangClick reads it forward and SetLanguage
            // reads it in reverse.
            LanguageMap = new Dictionary<string, string>() { { "EN", "en" }, { "DE", "de" }, { "CN", "zh" }, { "JP", "ja" }, { "FR", "fr" }, { "ES", "es" } };
        }

        private void AttachThemeChangeListener()
        {
            if (Avalonia.Application.Current != null)
            {
                // Reloads every bitmap and brush on each theme change.
                Avalonia.Application.Current.ActualThemeVariantChanged += (s, e) => InitThemeResources();
            }
        }

        private void InitThemeResources()
        {
            // isDark is true only when the requested variant is exactly Dark; any other variant,
            // Default included, selects the light asset folder.
            bool isDark = Avalonia.Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
            string assetDir = isDark ? "Assets/Dark/" : "Assets/";

            backgroundImage = LoadBitmap("bar1.png", assetDir);
            statusbarImage = LoadBitmap("statusbar.png", assetDir);
            warnImage = LoadBitmap("warning-24.png", assetDir);
            statusImage = LoadBitmap("statusready.png", assetDir);
            OkImage = LoadBitmap("StatusBigOk.png", assetDir);
            ViolatedImage = LoadBitmap("StatusBigWarning.png", assetDir);
            CriticalImage = LoadBitmap("StatusBigWarningCritical.png", assetDir);
            ExecuteNormal = LoadBitmap("ico-execute-normal-32.png", assetDir);
            Run = LoadBitmap("ico-execute-normal-32.png", assetDir);
            Play = LoadBitmap("Run.png", assetDir);
            Stop = LoadBitmap("icons8-stop-64.png", assetDir);
            // Files AnalyzeAnim1 to AnalyzeAnim12 fill array slots 0 to 11.
            for (int i = 1; i <= 12; i++)
                anims[i - 1] = LoadBitmap($"AnalyzeAnim{i}.png", assetDir);

            penbrush = new SolidColorBrush(isDark ? Colors.White : Colors.Black, 1);
            penbrush2 = new SolidColorBrush(isDark ? Color.FromArgb(255, 60, 60, 70) : Color.FromArgb(214, 220, 222, 255), 1);
            brush = new SolidColorBrush(isDark ? Color.Parse("#2D2D30") : Color.Parse("#CFD6E5"), 1);
            backgroundBrush = new SolidColorBrush(isDark ? Color.Parse("#4D5156") : Color.Parse("#CFD6E5"), 1);
            pen = new Pen(penbrush2, 2);
            statusBackgroundBrush = new SolidColorBrush(isDark ? Color.Parse("#283138") : Color.FromRgb(247, 249, 254), 1);
            progressFillBrush = new SolidColorBrush(isDark ? Color.Parse("#39ADDF") : Color.Parse("#CFD6E5"), 1);

            // Forces a repaint so the newly created brushes and images are used immediately.
            InvalidateVisual();
        }

        /// <summary>
        /// Load image from Assets folder with optional sub-folder prefix.
        /// </summary>
        private Bitmap LoadBitmap(string fileName, string folder)
        {
            try
            {
                // Builds an avares resource URI from the folder prefix and file name, e.g.
                // "Assets/Dark/" plus "bar1.png".
                var uri = $"avares://XDepend.GUI/{folder}{fileName}";
                return new Bitmap(AssetLoader.Open(new Uri(uri)));
            }
            catch
            {
                // Fallback to root Assets/ if sub-folder image doesn't exist
                if (folder == "Assets/Dark/")
                {
                    var fallbackUri = $"avares://XDepend.GUI/Assets/{fileName}";
                    return new Bitmap(AssetLoader.Open(new Uri(fallbackUri)));
                }
                // A bare rethrow keeps the original exception and stack trace.
                throw;
            }
        }

        public void DisableActions()
        {
            // Toggles the same six controls that EnableActions restores.
            AnalysisStatus.IsEnabled = false;

            loadProject.IsEnabled = false;
            NextButton.IsEnabled = false;
            BackButton.IsEnabled = false;
            PlayButton.IsEnabled = false;
            CustomDropDown.IsEnabled = false;
        }

        public void EnableActions()
        {
            AnalysisStatus.IsEnabled = true;

            loadProject.IsEnabled = true;
            NextButton.IsEnabled = true;
            BackButton.IsEnabled = true;
            PlayButton.IsEnabled = true;
            CustomDropDown.IsEnabled = true;
        }
        
        void QueriesCount_Click(object sender, RoutedEventArgs e)
        {
            m_mainWindow.GotoQueries();
        }

        void GatesCount_Click(object sender, RoutedEventArgs e)
        {
            m_mainWindow.GotoGates();
        }


        void IssuesCount_Click(object sender, RoutedEventArgs e)
        {
            m_mainWindow.GotoRules();
        }


        void LoadProject_PointerPressed(object sender, Avalonia.Input.PointerPressedEventArgs e)
        {
            // Loads the project, then swaps the load button out for the status counters.
            m_mainWindow.LoadCurrentProject();
            loadProject.IsVisible = false;
            AnalysisStatus.IsVisible = true;
            
        }
        /// <summary>
        /// Reverses the swap done by LoadProject_PointerPressed so the user can load a newly
        /// available result.
        /// </summary>
        public void NewAnalysisToLoad()
        {
            loadProject.IsVisible = true;
            AnalysisStatus.IsVisible = false;
        }

        void ToolBar_PointerPressed(object sender, Avalonia.Input.PointerPressedEventArgs e)
        {
            // While idle only a press inside PlayRect starts a run; while running only a press
            // inside StopRect stops it.
            if (!isRunning)
            {
                if (PlayRect.Contains(e.GetPosition(this)))
                    m_mainWindow.LaunchAnalysisOnCurrentProject(false);
            }
            else
            {
                if (StopRect.Contains(e.GetPosition(this)))
                    m_mainWindow.StopAnalysisOnCurrentProject();
            }
        }

        private void WorkingSets_SelectionChanged(object sender, Avalonia.Controls.SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// async void so the alert can be awaited; when no project is loaded, navigation is skipped
        /// entirely.
        /// </summary>
        async void Back_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (!IsProjectLoaded)
            {
                await IxlaVel.Windows.MessageBox.Show(m_mainWindow, "Info", "No project loaded yet", IxlaVel.Windows.MessageKind.Alert);
                return;
            }
            m_mainWindow.NavigateBack();
        }

        async void Next_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (!IsProjectLoaded)
            {
                await IxlaVel.Windows.MessageBox.Show(m_mainWindow, "Info", "No project loaded yet", IxlaVel.Windows.MessageKind.Alert);
                return;
            }
            m_mainWindow.NavigateForward();
        }

        public async void RunProjectAnalysis(bool isFullAnalysis)
        {
            // Clicking while a run is active stops it; the stopped console's AnalysisReady reloads
            // the project. isFullAnalysis is not used on this path.
            if (isRunning)
            {
                m_mainWindow.StopAnalysisOnCurrentProject();
                PlayImage.Source = Play;
            }
            else 
            {
                if (!IsProjectLoaded)
                {
                    await IxlaVel.Windows.MessageBox.Show(m_mainWindow, "Info", "No project loaded yet", IxlaVel.Windows.MessageKind.Alert);
                    return;
                }
                
                if (!isRunning)
                {
                    m_mainWindow.LaunchAnalysisOnCurrentProject(isFullAnalysis);
                    // The button stays enabled so a second click can reach the stop branch once
                    // BeginAnalysis has set isRunning.
                    PlayButton.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Always requests a non-full analysis.
        /// </summary>
        async void RunAnalysis(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            RunProjectAnalysis(false);
        }


        public void UpdateCounts(int issues, int gates, int queries)
        {
            // The issue count is formatted by the helper, while the three gate counters are read
            // from the main view's fail, warn and pass lists.
            IssuesCount.Content = StringHelper.GetFormattedNumber(issues);

            FailGatesCount.Content = m_mainWindow.DashboardData.DashboardGates.FailGates.Count.ToString();
            WarnGatesCount.Content = m_mainWindow.DashboardData.DashboardGates.WarnGates.Count.ToString();
            PassGatesCount.Content = m_mainWindow.DashboardData.DashboardGates.PassGates.Count.ToString();

        }




        #region Animation
        void initAnim()
        {
        }


        /// <summary>
        /// Acts only when nothing is running. Setting percentDone to 5 switches Render to the
        /// progress view, and the Play image becomes Stop.
        /// </summary>
        public async void BeginAnalysis()
        {
            if (!isRunning)
            {
                percentDone = 5;
                description = GalveNo.API.Localization.Localization.Loc("Begin Analysis");
                PlayImage.Source = Stop;
                // isRunning and the timer start are posted to the UI thread; the direct Timer_Tick
                // call advances one frame and repaints without waiting for the first 0.1 s tick.
                Dispatcher.UIThread.Post(() =>
                {
                    AnalysisStatus.IsVisible = false;
                    isRunning = true;
                    _timer.Start();
                    Timer_Tick(null, null);
                });
            }
        }

        public void EnableButtons()
        {
            PlayButton.IsEnabled=true;
        }

        /// <summary>
        /// The default of 10 keeps percentDone above 0 so the progress bar is shown; passing 0
        /// would start the timer while Render still shows the title view.
        /// </summary>
        public void LoadProject(int percent = 10)
        {
            description = GalveNo.API.Localization.Localization.Loc("Loading Project");
            AnalysisStatus.IsVisible = false;
            _timer.Start();
            percentDone = percent;
            isRunning = true;
            this.InvalidateVisual();
        }

        public void ProjectLoaded()
        {

            IPlatformProxy proxy = CCApplication.GetInstance().PlatformProxy;
            // The description combines the localized prefix with the dashboard's analysis date.
            description = GalveNo.API.Localization.Localization.Loc("IxlaVel Analysis done at") + " " + m_mainWindow.DashboardData.DashboardSummary.AnalysisDateDesc;
            AnalysisStatus.IsVisible = true;
            percentDone = 0;
            isRunning = false;
            _timer.Stop();
            PlayImage.Source = Play;
            this.InvalidateVisual();
        }

        public void AnalysisAborted()
        {

            description = GalveNo.API.Localization.Localization.Loc("IxlaVel Analysis aborted");
            AnalysisStatus.IsVisible = true;
            percentDone = 0;
            isRunning = false;
            _timer.Stop();
            PlayImage.Source = Play;
            this.InvalidateVisual();
        }
       
        public async void ResetAnalysis()
        {
            _timer.Stop();
            isRunning = false;
            AnalysisStatus.IsVisible = true;
            description = "IxlaVel";
            percentDone = 0;
            loadProject.IsVisible = false;
            this.InvalidateVisual();

        }

        /// <summary>
        /// A non-empty message is shown verbatim. An empty one builds the localized "done at" text
        /// from the dashboard date, and appends the base analysis date when the dashboard is
        /// comparing two analyses.
        /// </summary>
        public async void EndAnalysis(string message = "")
        {
            CCApplication application = CCApplication.GetInstance();
  
            _timer.Stop();
            isRunning = false;
            AnalysisStatus.IsVisible = true;
            PlayImage.Source = Play;
            if (message != "")
                description = message;
            else
            {
                description = GalveNo.API.Localization.Localization.Loc("IxlaVel Analysis done at") + " " + m_mainWindow.DashboardData.DashboardSummary.AnalysisDateDesc;
                if (m_mainWindow.DashboardData.DashboardSummary.IsComparing)
                    description += " " + GalveNo.API.Localization.Localization.Loc("compared to analysis done at") + " " + m_mainWindow.DashboardData.DashboardSummary.BaseAnalysisDateDesc;
            }
            percentDone = 0;
            // Hides the load button because the finished result is already the one on display.
            loadProject.IsVisible = false;
            this.InvalidateVisual();
        }

        public async void AbortAnalysis()
        {
            _timer.Stop();
            isRunning = false;
            AnalysisStatus.IsVisible = true;
            PlayImage.Source = Play;
            description = GalveNo.API.Localization.Localization.Loc("IxlaVel Analysis Aborted");
            percentDone = 0;
            loadProject.IsVisible = false;
            this.InvalidateVisual();
        }
        
        /// <summary>
        /// Changes only the text; the progress state and the timer are left as they are.
        /// </summary>
        public void ShowMessage(string Message)
        {
            description = Message;
            this.InvalidateVisual();
        }

        public void UpdateProgress(int progress, string Message)
        {
            // Progress only ever rises: with percentDone at 40, a report of 30 keeps 40. A report
            // of 120 is first taken, then capped to 95 by the next check.
            if (progress > percentDone)
                percentDone = progress;
            if (percentDone > 100)
                percentDone = 95;
            // "Begin Analysis" changes nothing beyond the progress value. Message must not be
            // null, since the StartsWith call below would throw on a null value.
            if (Message == "Begin Analysis")
            {
            }
            else if (Message == "End Sync Analysis")
            {
                // The synchronous run has finished; the load button is shown so the user can open
                // the new result.
                _timer.Stop();
                this.isRunning = false;
                this.description = "New result is available.";
                this.loadProject.IsVisible = true;
                this.percentDone = 0;
            }
            else if (Message.StartsWith("Analysis Failed:"))
            {
                _timer.Stop();
                isRunning = false;
                this.description = "Analysis Failed, please check the logs.";
                // The prefix "Analysis Failed:" is 16 characters long, so "Analysis Failed:
                // timeout" stores " timeout", keeping the leading space.
                m_failedMessage = Message.Substring(16);
                this.percentDone = 0;
            }
            else
            {
                // Any other message becomes the visible status text and hides the load button.
                description = Message;
                loadProject.IsVisible = false;
            }
            this.InvalidateVisual();
        }

        public override void Render(DrawingContext g)

        {
            // Layout for a width of 800: the status box spans x 60 to 700 (lenbar = w - 160 =
            // 640), the bar starts at 95 and is 590 wide (stopx = lenbar - 50).
            double w = this.Bounds.Width;
            double h = this.Bounds.Height;
            base.Render(g);

            int top = 5;
            int offset = 3;

            int x = 60;
            int startsxbar = x + 35;
            int lenbar = (int)(w - x - 100);
            int stopx = lenbar - 50;

            // Paints a 44-pixel background band with a separator line along its bottom edge.
            g.FillRectangle(backgroundBrush, new Rect(0, 0, w, 44), 0);
            g.DrawLine(new Pen(), new Point(0, 44), new Point(w, 44));

            int descpos = 0;



            g.DrawRectangle(statusBackgroundBrush, new Pen(), new RoundedRect(new Rect(x, top + 1, lenbar, 32), 4, 4));





            if (percentDone == 0)
            {
                // In the idle view the title pill starts at x + 10 = 70, and the description
                // follows 10 pixels after the pill's right edge.
                descpos += x+10;

                string title = _currentTitle;

                if (!string.IsNullOrEmpty(title))
                {
                    var typeface = new Typeface("Arial", FontStyle.Normal, FontWeight.SemiBold);
                    var formattedText = new FormattedText(
                        title,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        typeface,
                        14,
                        Brushes.White);

                    var paddingX = (double)12;
                    var paddingY = (double)6;
                    var rectX = (double)descpos;
                    var rectY = (double)8;
                    // The pill size is the measured text plus 12 pixels of padding on each side
                    // horizontally and 6 vertically.
                    var rectWidth = (double)(formattedText.Width + paddingX * 2);
                    var rectHeight = (double)(formattedText.Height + paddingY * 2);

                    var rect = new SolidColorBrush(Color.FromRgb(0x8A, 0x2B, 0xE2), 1);

                    // Bordure extérieure sobre (transparent = pas de bordure violette)
                    g.DrawRectangle(rect, new Pen(Brushes.Transparent, 1), new RoundedRect(new Rect(rectX, rectY, rectWidth, rectHeight), 8));

                    var textX = rectX + paddingX;
                    var textY = rectY + paddingY;
                    g.DrawText(formattedText, new Point(textX, textY));

                    descpos += (int)rectWidth + 10;
                }
            }



            if (percentDone > 0)
            {
                // In the progress view the text starts 3 pixels inside the bar, at x = 98.
                descpos = startsxbar + 3;

                // The current frame is drawn at its native pixel size, left of the bar, at (77,
                // 15).
                g.DrawImage(anims[currentanim], new Rect(x + 17, top + 7 + offset, anims[currentanim].PixelSize.Width, anims[currentanim].PixelSize.Height));

                g.DrawRectangle(pen, new Rect(startsxbar, top + 7, stopx, 20), 0);
                // The fill is scaled to stopx - 30 rather than stopx, so at 100% it stops 30
                // pixels short of the outline; with stopx 590 and 50% the fill is 280 wide.
                g.FillRectangle(progressFillBrush, new Rect(startsxbar, (top+7), (stopx - 30) *   percentDone / 100, 20), 0);
            }
            FormattedText formattedText2 = new FormattedText(
                description,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("Arial", FontStyle.Normal, FontWeight.Normal),
                12,
                penbrush);
            // With top at 5, the text baseline area starts at y = 16, inside the status box.
            g.DrawText(formattedText2, new Point(descpos, top+11));

        }


        #endregion

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Advances the frame and wraps from 11 back to 0, then repaints.
            currentanim = (currentanim + 1) % 12;
            this.InvalidateVisual();
        }

        private Dictionary<string, string> LanguageMap;

        private Dictionary<string, string> ReverseLanguageMap
        {
            // Rebuilt on every access; this works because the codes in LanguageMap are all
            // distinct, so no duplicate key arises.
            get { return LanguageMap.ToDictionary(kvp => kvp.Value, kvp => kvp.Key); }
        }
        
        private void LangClick(object sender, RoutedEventArgs e)
        {
            if (sender is MenuItem item)
            {
               // The menu header text is used as the lookup key.
               var selected = item.Header.ToString();
                string symbol;

                if (!LanguageMap.TryGetValue(selected, out symbol))
                    symbol = "en"; // fallback default

                LanguageText.Text = selected;
                m_mainWindow.ChangeLanguage(symbol);
            }            
        }

        public void SetLanguage(string language)
        {
           // An unknown code leaves the displayed label unchanged; the reverse map is built twice
           // here, once for the check and once for the read.
           if (ReverseLanguageMap.ContainsKey(language))
               LanguageText.Text = ReverseLanguageMap[language];
        }
    }
}
