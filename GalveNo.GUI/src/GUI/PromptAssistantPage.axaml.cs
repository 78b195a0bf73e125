/*
 * Builds an AI prompt for one chosen code element, mirroring an AiPromptConfig in radio buttons
 * and check boxes and keeping the context choices in m_MainView.ConfigSettings. Most option
 * changes follow the same order: snapshot the context settings into the config, regenerate the
 * prompt, then save the project. Prompt text is requested from CCApplication's
 * PlatformProxy.GetPromptMessage, whose callback posts the message to the UI thread and writes it
 * into PromptTextBlock. currentNode, currentIssue and currentIssueLine are shared by the
 * generators, the issue grid handlers and the two public entry points, ShowIssuePrompt and
 * ShowDocumentPrompt. Those entry points set the node and task first, then rebuild the summary
 * line and the prompt.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using AvaloniaEdit.Document;
using IxlaVel.Windows;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.Helpers;
using GalveNo.CodeModel;
using GalveNo.API.AI.Model;

namespace GalveNo.GUI
{
    public partial class PromptAssistantPage : UserControl
    {
        /// <summary>
        /// Bit masks tested with &amp; against a node's KindOfNode cast to long. A nonzero result
        /// picks the matching branch in ShowIssuePrompt and ShowDocumentPrompt.
        /// </summary>
        private const long TypeKindsMask = 111149056L;
        private const long NamespaceKindMask = 268435456L;
        private const long ProjectKindMask = 134217728L;
        private const long CodeElementKindsMask = 1073750015L;

        /// <summary>
        /// Only sets controls from the config. Each radio button is checked when its enum value
        /// equals the config's, so a value that matches no button in a group leaves every button in
        /// that group unchecked.
        /// </summary>
        public void SetGUIFromConfig(AiPromptConfig config)
        {
            // Every button gets an explicit true or false, so a button left checked from an
            // earlier config is cleared rather than kept.
            TaskExplain.IsChecked = config.Task == AiTask.Explain;
            TaskResolveIssue.IsChecked = config.Task == AiTask.ResolveIssue;
            TaskRefactor.IsChecked = config.Task == AiTask.Refactor;
            TaskDocument.IsChecked = config.Task == AiTask.Document;
            TaskGenerateUnitTests.IsChecked = config.Task == AiTask.GenerateUnitTests;
            TaskEnrichContext.IsChecked = config.Task == AiTask.EnrichContext;
            
            FocusGeneral.IsChecked = config.Focus == AiFocus.General;
            FocusPerformance.IsChecked = config.Focus == AiFocus.Performance;
            FocusMaintainability.IsChecked = config.Focus == AiFocus.Maintainability;
            FocusSecurity.IsChecked = config.Focus == AiFocus.Security;

            StyleBulletSummary.IsChecked = (config.ResponseStyle == AiResponseStyle.BulletSummary);
            StyleConciseExplanation.IsChecked = (config.ResponseStyle == AiResponseStyle.ConciseExplanation);
            StyleDetailedAnalysis.IsChecked = (config.ResponseStyle == AiResponseStyle.DetailedAnalysis);
            StyleCodeOnly.IsChecked = (config.ResponseStyle == AiResponseStyle.CodeOnly);

            ChkPreservePublicAPI.IsChecked = config.Constraints.PreservePublicAPI;
            ChkPreserveBehavior.IsChecked = config.Constraints.PreserveBehavior;
            ChkMinimalChanges.IsChecked = config.Constraints.MinimalChanges;
            ChkHighlightRisks.IsChecked = config.Constraints.HighlightRisks;

            // MaxTokens is shown as plain text; nothing here parses it back.
            TxtMaxTokens.Text = config.MaxTokens.ToString();
        }

        /// <summary>
        /// The context snapshot is stored before GeneratePrompt runs, because the prompt request
        /// reads PromptContextConfig from the config and not from the check boxes.
        /// </summary>
        private void OnContextOptionChanged(object sender, RoutedEventArgs e)
        {
            m_MainView.ConfigSettings.PromptContextConfig = GetContextConfig();
            GeneratePrompt();
            m_MainView.SaveProject();
        }

        /// <summary>
        /// This handler only ever sets the copy button visible, and only when the prompt text is
        /// non-empty.
        /// </summary>
        private void QueryCodeEditor_TextChanged(object? sender, EventArgs e)
        {
            if (PromptTextBlock.Text != "")
                CopyToClipBoard.IsVisible = true;
        }

        /// <summary>
        /// Clearing the tip first makes the new "Copied!" ToolTip replace any earlier one on the
        /// target. After 1500 ms it is closed and removed again, so no tip stays attached.
        /// </summary>
        private async void ShowCopiedToolTip(Control target)
        {
            ToolTip.SetTip(target, null);
            ToolTip.SetTip(target, new ToolTip { Content = "Copied!" });
            ToolTip.SetIsOpen(target, true);
            await Task.Delay(1500);
            ToolTip.SetIsOpen(target, false);
            ToolTip.SetTip(target, null);
        }


        /// <summary>
        /// Stores the picked grid row as the current issue and takes its line from number column 1.
        /// The double is cast to int, so a value such as 42.0 becomes 42. If the key is missing,
        /// currentIssueLine keeps its previous value.
        /// </summary>
        private void IssuesGrid_RowDoubleClicked(object sender, CCQueryRowResult row)
        {        
            IssuesPopup.IsOpen = false;
            currentIssue = row;
            if (row.NumberColumns.ContainsKey(1))
                currentIssueLine = (int)row.NumberColumns[1];
            GeneratePrompt();
        }

        /// <summary>
        /// Returns null only when Feature, Intent and OtherTags are all empty. If only Intent holds
        /// "cache", for example, a tag is still built, carrying two empty strings and that one
        /// value.
        /// </summary>
        private AITag? GetCurrentTag()
        {
            if (Feature.Text == "" && Intent.Text == "" && OtherTags.Text == "")
                return null;

            var tag = new AITag();
            tag.Feature = Feature.Text;
            tag.Intent = Intent.Text;
            tag.Others = OtherTags.Text;
            return tag;
        }
        
        private void GeneratePrompt()
        {
            if (currentNode != null)
            {
                if (SelectedAction == AiTask.ResolveIssue) 
                {
                    if (currentIssue != null && currentIssueLine!=-1)
                    {
                        // The issue's NodeProxy.Name is sent as the rule name, together with the
                        // stored line.
                        var rule = currentIssue.NodeProxy.Name;

                        CCApplication.GetInstance().PlatformProxy.GetPromptMessage(
                            currentNode.Id,
                            m_MainView.ConfigSettings.AIPromptConfig,
                            m_MainView.ConfigSettings.PromptContextConfig,
                            GetCurrentTag(),
                            rule, currentIssueLine,
                            (message) =>
                            {
                                // The reply is written on the UI thread. Both invalidations make
                                // the text block re-measure and redraw, so longer or shorter
                                // prompts resize at once.
                                Dispatcher.UIThread.Post(() =>
                                {
                                    PromptTextBlock.Text = message;
                                    PromptTextBlock.InvalidateMeasure();
                                    PromptTextBlock.InvalidateVisual();
                                });
                            });
                     }
                    else
                    {
                        PromptTextBlock.Text = "Choose method issue from the toolbar to generate its prompt";
                    }
                }
                else if (SelectedAction != AiTask.ResolveIssue)
                {
                    // Outside ResolveIssue no rule or line applies, so "" and 0 are passed in
                    // their place.
                    CCApplication.GetInstance().PlatformProxy.GetPromptMessage(
                        currentNode.Id,
                        m_MainView.ConfigSettings.AIPromptConfig,
                        m_MainView.ConfigSettings.PromptContextConfig,
                        GetCurrentTag(), "",0,
                        (message) =>
                        {
                            Dispatcher.UIThread.Post(() =>
                            {
                                PromptTextBlock.Text = message;
                                PromptTextBlock.InvalidateMeasure();
                                PromptTextBlock.InvalidateVisual();
                            });
                        });
                }
            }
            else
                PromptTextBlock.Text =" Choose a method first to generate its prompt";
        }

        /// <summary>
        /// Like GeneratePrompt, but with an explicit line. The line is stored in currentIssueLine,
        /// so later GeneratePrompt calls reuse it, and no -1 check is made here. When the task is
        /// not ResolveIssue, and a node is set, the prompt text is left unchanged.
        /// </summary>
        private void GenerateIssuePrompt(int line)
        {
            if (currentNode != null)
            {
                if (SelectedAction == AiTask.ResolveIssue && currentIssue!=null)
                {
                    var rule = currentIssue.NodeProxy.Name;
                    currentIssueLine = line;
                    CCApplication.GetInstance().PlatformProxy.GetPromptMessage(currentNode.Id,
                        m_MainView.ConfigSettings.AIPromptConfig,
                        m_MainView.ConfigSettings.PromptContextConfig,
                        GetCurrentTag(),
                        rule,line,
                        (message) =>
                        {
                            Dispatcher.UIThread.Post(() =>
                            {
                                PromptTextBlock.Text = message;
                                PromptTextBlock.InvalidateMeasure();
                                PromptTextBlock.InvalidateVisual();
                            });
                        }
                    );
                }
                else if (SelectedAction == AiTask.ResolveIssue)
                {
                    PromptTextBlock.Text = "Choose method issue from the toolbar to generate its prompt";
                }
            }
            else
                PromptTextBlock.Text =" Choose a method first to generate its prompt";
        }

        /// <summary>
        /// Opens the code search popup limited to the "Method" level and gives it focus, so typing
        /// starts there.
        /// </summary>
        private void ChooseMethodButton_Click(object? sender, RoutedEventArgs e)
        {
            SearchPopup.IsOpen = true;
            codeSearch.SetLevel("Method");
            codeSearch.Focus();

        }

        /// <summary>
        /// Preset that clears every metric, call-graph and issue box, then stores and saves the
        /// context. Unlike OnContextOptionChanged, it does not call GeneratePrompt itself.
        /// </summary>
        private async void SelectNoContext(object? sender, RoutedEventArgs e)
        {
            ChkMetricComplexity.IsChecked = false;
            ChkMetricLOC.IsChecked = false;
            ChkMetricEfferentCoupling.IsChecked = false;
            ChkMetricAfferentCoupling.IsChecked = false;
            ChkMetricMaintainability.IsChecked = false;

            ChkCalledSignatures.IsChecked = false;
            ChkCallingSignatures.IsChecked = false;
            ChkCalledBodies.IsChecked = false;
            ChkCallingBodies.IsChecked = false;

            ChkIssueCritical.IsChecked = false;
            ChkIssueHigh.IsChecked = false;
            ChkIssueMedium.IsChecked = false;
            ChkIssueLow.IsChecked = false;
            m_MainView.ConfigSettings.PromptContextConfig = GetContextConfig();
            m_MainView.SaveProject();
        }
        /// <summary>
        /// Light preset: all five metrics plus called and calling signatures, but no bodies and no
        /// issues.
        /// </summary>
        private async void SelectLightContext(object? sender, RoutedEventArgs e)
        {
            ChkMetricComplexity.IsChecked = true;
            ChkMetricLOC.IsChecked = true;
            ChkMetricEfferentCoupling.IsChecked = true;
            ChkMetricAfferentCoupling.IsChecked = true;
            ChkMetricMaintainability.IsChecked = true;

            ChkCalledSignatures.IsChecked = true;
            ChkCallingSignatures.IsChecked = true;
            ChkCalledBodies.IsChecked = false;
            ChkCallingBodies.IsChecked = false;

            ChkIssueCritical.IsChecked = false; 
            ChkIssueHigh.IsChecked = false;
            ChkIssueMedium.IsChecked = false;
            ChkIssueLow.IsChecked = false;
            m_MainView.ConfigSettings.PromptContextConfig = GetContextConfig();
            m_MainView.SaveProject();
        }

        /// <summary>
        /// Rich preset: all metrics, signatures and bodies, with issues limited to Critical and
        /// High; Medium and Low stay off.
        /// </summary>
        private async void SelectRichContext(object? sender, RoutedEventArgs e)
        {
            ChkMetricComplexity.IsChecked = true;
            ChkMetricLOC.IsChecked = true;
            ChkMetricEfferentCoupling.IsChecked = true;
            ChkMetricAfferentCoupling.IsChecked = true;
            ChkMetricMaintainability.IsChecked = true;

            ChkCalledSignatures.IsChecked = true;
            ChkCallingSignatures.IsChecked = true;
            ChkCalledBodies.IsChecked = true;
            ChkCallingBodies.IsChecked = true;

            ChkIssueCritical.IsChecked = true;
            ChkIssueHigh.IsChecked = true;
            ChkIssueMedium.IsChecked = false;
            ChkIssueLow.IsChecked = false;
            m_MainView.ConfigSettings.PromptContextConfig = GetContextConfig();
            m_MainView.SaveProject();
        }

        /// <summary>
        /// Adds a category tag like: [ "Focus:"  "Performance" ]
        /// </summary>
        void AddCategoryWithTag(string category, string value, IBrush background, IBrush foreground)
        {
            // Category label
            TxtSelectedOptions.Inlines.Add(new Run(category + " ") { FontWeight = FontWeight.Bold, BaselineAlignment = BaselineAlignment.Center });

            // Tag border + text
            var tagBorder = new Border
            {
                Background = background,
                CornerRadius = new CornerRadius(6),
                Padding = new Thickness(6, 2),
                Margin = new Thickness(0, 0, 12, 0),
                Child = new TextBlock { Text = value, Foreground = foreground, FontSize = 12, FontWeight = FontWeight.SemiBold, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center }
            };

            // InlineUIContainer lets the bordered tag control sit inline between the text runs of
            // TxtSelectedOptions.
            TxtSelectedOptions.Inlines.Add(new InlineUIContainer { Child = tagBorder });
        }

        /// <summary>
        /// Built once and cached in chooseIssuePanel. UpdateSelectedOptionsText clears and re-adds
        /// inlines on each call, so reusing the panel keeps one PointerReleased handler instead of
        /// stacking a new one each time.
        /// </summary>
        StackPanel CreateChooseIssuePanel()
        {
            
            if (chooseIssuePanel != null) 
                return chooseIssuePanel;

            chooseIssuePanel = new StackPanel()
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 4, 0),
                Spacing = 2,
                Cursor = new Cursor(StandardCursorType.Hand),
            };

            var chooseMethodImage = new Image()
            {
                Source = BitmapManager.Severity_High,
                Width = 16,
                Height = 16,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
            };
            chooseIssuePanel.Children.Add(chooseMethodImage);

            var chooseMethodText = new TextBlock()
            {
                Text = "Choose Issue",
                Foreground = ColorsManager.CornflowerBlue,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };
            chooseIssuePanel.Children.Add(chooseMethodText);

            // Clicking requires a chosen node: it fills IssuesGrid with that element's issues and
            // opens the popup. Without a node, an info box asks for a method instead.
            chooseIssuePanel.PointerReleased += (s, e) => 
            {         
                if (currentNode != null)
                {
                    // The query keeps only the code element whose UniqueID equals currentNode.Id
                    // and selects each of its issues with its declaration line and severity.
                    var query = $"from codeElement in CodeElements where codeElement.UniqueID=={currentNode.Id} from issue in codeElement.AllIssues()\r\n" +
                        @"        select new{issue,issue.SourceDecl.Line,issue.Severity}";
                    // The wide first column and the reset grouping give a flat list of issues,
                    // with none left grouped from an earlier query.
                    IssuesGrid.FirstColumnWidth = 500;
                    IssuesGrid.ResetGrouping(false, false, false);
                    IssuesGrid.UpdateWithQuery(query);
                    IssuesPopup.IsOpen = true;
                }
                else 
                    MessageBox.Show(this, "Issues", "Please choose a method first", MessageKind.Info);
                    
            };

            return chooseIssuePanel;
        }

        /// <summary>
        /// Shown in the summary line in place of the method name while no node is chosen.
        /// </summary>
        StackPanel CreateChooseMethodPanel()
        {
            // Cached like the issue panel so the choose-method handler is not attached twice.
            if (chooseMethodPanel!=null) return chooseMethodPanel;

            chooseMethodPanel = new StackPanel()
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 4, 0),
                Spacing=2,
                Cursor = new Cursor(StandardCursorType.Hand),
            };

            var chooseMethodImage = new Image()
            {
                Source = BitmapManager.NodeIcon_MethodPublic,
                Width = 16,
                Height = 16,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
            };
            chooseMethodPanel.Children.Add(chooseMethodImage);

            var chooseMethodText = new TextBlock()
            {
                Text = "Choose Method",
                Foreground = ColorsManager.CornflowerBlue,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };
            chooseMethodPanel.Children.Add(chooseMethodText);

            // Clicking the panel raises btn_ChooseMethod.
            chooseMethodPanel.PointerReleased += btn_ChooseMethod;
            return chooseMethodPanel;
        }

        /// <summary>
        /// Rebuilds the summary from scratch each time by reading the controls, not the config. It
        /// shows the method name cut to 40 characters or a choose-method link, then one tag each
        /// for task, focus and response style.
        /// </summary>
        void UpdateSelectedOptionsText()
        {
            TxtSelectedOptions.Inlines.Clear();
            TxtSelectedOptions.Inlines.Add(new Run("Method: ") { FontWeight = FontWeight.Bold, BaselineAlignment = BaselineAlignment.Center });
            if (currentNode != null)
            {

                // Trailing spaces keep the name from touching the first tag.
                TxtSelectedOptions.Inlines.Add(new Run(StringHelper.ReduceString(currentNode.Name, 40) + "   ") { BaselineAlignment = BaselineAlignment.Center });
            }
            else
            {
                var button = CreateChooseMethodPanel();
                TxtSelectedOptions.Inlines.Add(new InlineUIContainer { Child = button, BaselineAlignment = BaselineAlignment.Center });
            }
            // GetValueOrDefault treats an unset (null) check state as false. In each else-if
            // chain, only the first checked button adds a tag. EnrichContext has no branch, so no
            // task tag is shown for it.
            if (TaskExplain.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Task:", "Explain", ColorsManager.GreenBrush, Brushes.Black);
            else if (TaskResolveIssue.IsChecked.GetValueOrDefault())
            {
                // Only ResolveIssue adds the choose-issue link after its tag, because that task
                // needs an issue as well as a method.
                AddCategoryWithTag("Task:", "Resolve Issue", ColorsManager.RedBrush, Brushes.Black);
                var button = CreateChooseIssuePanel();
                TxtSelectedOptions.Inlines.Add(new InlineUIContainer { Child = button, BaselineAlignment = BaselineAlignment.Center });
            }
            else if (TaskRefactor.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Task:", "Refactor", ColorsManager.YellowBrush, Brushes.Black);
            else if (TaskDocument.IsChecked .GetValueOrDefault())
                AddCategoryWithTag("Task:", "Document", ColorsManager.GreenBrush, Brushes.Black);
            else if (TaskGenerateUnitTests.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Task:", "Generate Unit Tests", Brushes.LightBlue, Brushes.DarkBlue);
            

            if (FocusGeneral.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Focus:", "General", Brushes.LightGreen, Brushes.DarkGreen);
            else if (FocusPerformance.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Focus:", "Performance", Brushes.LightGreen, Brushes.DarkGreen);
            else if (FocusMaintainability.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Focus:", "Maintainability", Brushes.LightGreen, Brushes.DarkGreen);
            else if (FocusSecurity.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Focus:", "Security", Brushes.LightGreen, Brushes.DarkGreen);

            if (StyleBulletSummary.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Response Style:", "Bullet Summary", ColorsManager.YellowBrush, Brushes.Black);
            else if (StyleConciseExplanation.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Response Style:", "Concise Explanation", ColorsManager.YellowBrush, Brushes.Black);
            else if (StyleDetailedAnalysis.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Response Style:", "Detailed Analysis", ColorsManager.YellowBrush, Brushes.Black);
            else if (StyleCodeOnly.IsChecked.GetValueOrDefault())
                AddCategoryWithTag("Response Style:", "Code Only", ColorsManager.YellowBrush, Brushes.Black);

            


        }
        /// <summary>
        /// Reads the task stored in the config rather than the radio buttons, so GeneratePrompt and
        /// GenerateIssuePrompt branch on the config value.
        /// </summary>
        public AiTask SelectedAction
        {
            get { return m_MainView.ConfigSettings.AIPromptConfig.Task; }
        }

        /// <summary>
        /// Fetches the node, line and rule for an issue. Issues on a node matching the type,
        /// namespace or project mask only raise an alert, tested in that order, so a kind matching
        /// several masks gets the first message. Any other node becomes the current issue and its
        /// prompt is generated.
        /// </summary>
        public void ShowIssuePrompt(int issueId)
        {
            // The callback may arrive off the UI thread, so, like the prompt callbacks, it posts its
            // message boxes and control changes to the dispatcher.
            CCApplication.GetInstance().PlatformProxy.GetIssueData(issueId, (nodeBaseProxy, line, rule) =>
            Dispatcher.UIThread.Post(() =>
            {
                // KindOfNode is widened to long so it can be ANDed with the 64-bit mask constants.
                if (((long)nodeBaseProxy.KindOfNode & TypeKindsMask) != 0L)
                {
                    MessageBox.Show(this, "AI Prompt", "This issue concern the whole class, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
                }
                else if (((long)nodeBaseProxy.KindOfNode & NamespaceKindMask) != 0L)
                {
                    MessageBox.Show(this, "AI Prompt", "This issue concern the whole namespace, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
                }
                else if (((long)nodeBaseProxy.KindOfNode & ProjectKindMask) != 0L)
                {
                    MessageBox.Show(this, "AI Prompt", "This issue concern the whole project, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
                }
                else
                {
                    // A row is built by hand so the issue looks like one picked in the issues
                    // grid: NodeProxy is the issue, named by its rule, and NumberColumns[1] holds
                    // the line, the same key IssuesGrid_RowDoubleClicked and GeneratePrompt read.
                    currentIssue = new CCQueryRowResult();
                    currentIssue.NodeProxy = new NodeBaseProxy { Id = issueId, Name = rule };
                    currentIssue.NumberColumns = new Dictionary<int, double>();
                    currentIssue.NumberColumns[1] = line;
                    // currentNode is set before the summary is rebuilt, so the method name
                    // replaces the choose-method link.
                    currentNode  = nodeBaseProxy;
                    // Checking the ResolveIssue button makes the summary show the Resolve Issue
                    // tag and the choose-issue link.
                    TaskResolveIssue.IsChecked = true;
                    UpdateSelectedOptionsText();
                    // Passing the line directly also stores it in currentIssueLine for later
                    // regenerations.
                    GenerateIssuePrompt(line);
                }
            }));
        }

        /// <summary>
        /// The code-element mask is tested first, so a kind that also matches the type, namespace
        /// or project mask still takes the Document path. Kinds matching no mask cause no action.
        /// </summary>
        public async void ShowDocumentPrompt(CCQueryRowResult rowresult)
        {
            if (((long)rowresult.NodeProxy.KindOfNode & CodeElementKindsMask) != 0L)
            {
                // The row's node becomes current, and Document is checked so the summary tag
                // matches before the prompt is requested.
                currentNode = rowresult.NodeProxy;
                TaskDocument.IsChecked = true;
                UpdateSelectedOptionsText();
                GeneratePrompt();
            }
            else if (((long)rowresult.NodeProxy.KindOfNode & TypeKindsMask) != 0L)
            {
                // The alert is awaited, so the method does not finish until the message box
                // closes.
                await MessageBox.Show(this, "AI Prompt", "This issue concern the whole class, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
            }
            else if (((long)rowresult.NodeProxy.KindOfNode & NamespaceKindMask) != 0L)
            {
                await MessageBox.Show(this, "AI Prompt", "This issue concern the whole namespace, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
            }
            else if (((long)rowresult.NodeProxy.KindOfNode & ProjectKindMask) != 0L)
            {
                await MessageBox.Show(this, "AI Prompt", "This issue concern the whole project, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
            }


        }

    }


}
