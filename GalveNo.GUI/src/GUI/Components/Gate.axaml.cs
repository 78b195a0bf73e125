/*
 * Renders one quality gate result as a card and links it to its query and description. The
 * constructor stores the main view and loads the XAML; Init then fills the named controls from a
 * Settings.Query. Init picks the label, image and border colour from the gate's status, with a
 * fallback for unknown values. The link button shows the query for a gate found by name. Clicking
 * to show the description pulls the text between Description tags out of the query string and
 * shows it in the main view's modal overlay.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using GalveNo.API;
using GalveNo.GUI.Settings;

using GalveNo.API.Issue;
using GalveNo.GUI.Helpers;
using GalveNo.Helpers;
using GalveNo.GUI.Components;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using static GalveNo.API.Localization.Localization;

namespace GalveNo.GUI.Components
{
   public partial class Gate : UserControl
   {
      /// <summary>
      /// Owner of the modal overlay and config settings; set before Init because the link and
      /// dialog handlers read it.
      /// </summary>
      MainView m_MainWindow;
      /// <summary>
      /// Set by Init even when the gate is null; read later by the description click handler.
      /// </summary>
      Settings.Query m_currentGate;

      /// <summary>
      /// Failed maps to FailedGate, Warn to WarnGate, any other status to PassGate; the image is
      /// wrapped in an InlineUIContainer so it can sit among text inlines.
      /// </summary>
      private Inline GetGateStatus(Settings.Query gate)
      {
         Bitmap gateImage = BitmapManager.PassGate;
         if (gate.Status == QueryStatus.Failed)
         {
            gateImage = BitmapManager.FailedGate;
         }
         else if (gate.Status == QueryStatus.Warn)
         {
            gateImage = BitmapManager.WarnGate;
         }
         var control = new Image
         {
            Cursor = new Cursor(StandardCursorType.Hand),
            Source = gateImage
         };
         var uiContainer = new InlineUIContainer
         {
            Child = control
         };
         return uiContainer;
      }

      /// <summary>
      /// A new window is built on each call; the close handler hides the overlay and clears the
      /// presenter, so closing restores the main view.
      /// </summary>
      public void OpenDescriptionDialog(string textDescription)
      {
         var dialog = (new DescriptionWindow());
         dialog.ShowDescription(textDescription);
         dialog.CloseRequested += () =>
         {
            m_MainWindow.ModalOverlay.IsVisible = false;
            m_MainWindow.ModalContentPresenter.Content = null;
         };

         m_MainWindow.ModalContentPresenter.Content = dialog;
         m_MainWindow.ModalOverlay.IsVisible = true;
      }

      /// <summary>
      /// Lazy match takes only the first Description block, and the character class lets it span
      /// lines; e.g. "&lt;Description&gt;\n// Checks x\n&lt;/Description&gt;" yields "Checks x".
      /// </summary>
      public static string ExtractDescription(string input)
      {
         var match = System.Text.RegularExpressions.Regex.Match(input, @"<Description>([\s\S]*?)</Description>", System.Text.RegularExpressions.RegexOptions.Multiline);

         // With no Description block, the dialog still opens, with empty text.
         if (!match.Success)
            return string.Empty;

         // dépile les // en début de ligne
         var content = match.Groups[1].Value;
         // Multiline makes ^ match at each line start; \s* may also consume newlines before the
         // slashes.
         content = System.Text.RegularExpressions.Regex.Replace(content, @"^\s*//\s?", "", System.Text.RegularExpressions.RegexOptions.Multiline);

         return content.Trim();
      }

      private async void ShowDescription_OnClick(object sender, PointerPressedEventArgs e)
      {
         // Does nothing until Init has stored a gate.
         if (m_currentGate != null)
         {
            string description = ExtractDescription(m_currentGate.QueryString);
            OpenDescriptionDialog(description);
         }
      }


      /// <summary>
      /// The button's name content is replaced below by a bold localized TextBlock; the Tag keeps
      /// the gate name.
      /// </summary>
      private Inline GetGateLink(Settings.Query gate)
      {
         var clickableButton = new Button
         {
            Content = gate.Name,
            Background = null,
            BorderBrush = null,
            Padding = new Thickness(0),
            Cursor = new Cursor(StandardCursorType.Hand),
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Top,
            Foreground = ColorsManager.LinkForeground,
            Tag = gate.Name
         };

         // Define the content inside the button
         var buttonContent = new TextBlock
         {
            Text = Loc("MoreDetails"),
            Background = null,
            Cursor=new Cursor(StandardCursorType.Hand),
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Top,
            Foreground = ColorsManager.LinkForeground,
            FontWeight = FontWeight.Bold,
            TextWrapping = Avalonia.Media.TextWrapping.Wrap,
            Padding = new Thickness(0),
            Tag = gate.Name
         };
         clickableButton.Click += (sender, args) =>
         {
            // Retrieve the assigned value from the Tag property
            object tagValue = clickableButton.Tag;
            if (tagValue is string stringValue)
            {
               // Looks the gate up again by name in the config settings; when no gate has that
               // name, the click does nothing.
               Settings.Query gt =  m_MainWindow.ConfigSettings.GetGateByName(stringValue);
               if (gt != null)
               {
                  m_MainWindow.ShowGeneratedQuery(gt.QueryString);
               }
            }
         };

         // Wrap the button in an InlineUIContainer
         clickableButton.Content = buttonContent;
         var uiContainer = new InlineUIContainer
         {
            Child = clickableButton
         };

         return uiContainer;
      }

      /// <summary>
      /// Only the three known statuses are mapped; any other value falls back to the pass visuals,
      /// as in the two helpers below.
      /// </summary>
      private Bitmap GetGateImage(QueryStatus status)
      {
         if (status == QueryStatus.Passed) return BitmapManager.QualityGate_Pass;
         if (status == QueryStatus.Warn) return BitmapManager.QualityGate_Warn;
         if (status == QueryStatus.Failed) return BitmapManager.QualityGate_Fail;
         return BitmapManager.QualityGate_Pass;
      }

      private string GetGateStatusLabel(QueryStatus status)
      {
         if (status == QueryStatus.Passed) return Loc("Pass");
         if (status == QueryStatus.Warn) return Loc("Warn");
         if (status == QueryStatus.Failed) return Loc("Failed");
         return Loc("Pass");
      }

      private SolidColorBrush GetGateStatusColor(QueryStatus status)
      {
         if (status == QueryStatus.Passed) return ColorsManager.GreenBrush;
         if (status == QueryStatus.Warn) return ColorsManager.YellowBrush;
         if (status == QueryStatus.Failed) return ColorsManager.RedBrush;
         return ColorsManager.GreenBrush;
      }

      /// <summary>
      /// InitializeComponent must run before Init, which writes the XAML's named controls.
      /// </summary>
      public Gate(MainView mainWindow, Settings.Query gate, string desc )
      {
         m_MainWindow = mainWindow;
         InitializeComponent();
         Init(gate, desc);
      }

      public void Init(Settings.Query gate,string desc)
      {
         m_currentGate = gate;
         // With a null gate or status, the controls keep their XAML defaults.
         if (gate != null && gate.Status != null  )
         {
            GateMessage.Text = desc;
            GateStatus.Text = GetGateStatusLabel(gate.Status);
            GateImage.Source = GetGateImage(gate.Status);
            GateStatusBorder.Background = GetGateStatusColor(gate.Status);
            // The gate name serves as the localization key.
            GateName.Text = Loc(gate.Name);
            GateQuery.Text = "";
            GateQuery.Inlines.Add(GetGateLink(gate));
         }
      }
   }
}
