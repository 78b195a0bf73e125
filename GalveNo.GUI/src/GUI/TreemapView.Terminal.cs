/*
 * Runs one line typed into the treemap view's terminal. It echoes the line, adds it to the command
 * history, and acts on the first word: it can move the city, change its zone, toggle markers,
 * print a project summary, clear the output, show help or close the overlay. All output goes
 * through AddLineToTerminal as coloured inlines appended to TerminalOutput, so a leading "\n" in
 * the text is what starts a new line. Any exception a command throws is caught and printed as a
 * red line instead of propagating. After every command the scroll view jumps to the end.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using System;
using System.Linq;
using GalveNo.API.CodeModel;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI
{
   public partial class TreemapView
   {
      private void ExecuteTerminalCommand(string input)
      {
         // Blank or whitespace-only input returns before anything is echoed or recorded. This also
         // guarantees that args has at least one element when args[0] is read below.
         if (string.IsNullOrWhiteSpace(input)) return;

         // Echo the command
         AddLineToTerminal("\n λ ", Color.Parse("#00D4FF"));
         AddLineToTerminal(input, Colors.White);

         _commandHistory.Add(input);
         // The history cursor is set back to -1 whenever a new entry is appended.
         _historyIndex = -1;
         TerminalInput.Text = string.Empty;

         // Splitting on single spaces with RemoveEmptyEntries collapses runs of spaces, so "zone
         // new  code" gives ["zone","new","code"]. Only the command word is lowercased; arguments
         // such as the goto target keep their case.
         string[] args = input.Split(' ', StringSplitOptions.RemoveEmptyEntries);
         string cmd = args[0].ToLower();

         try
         {
            switch (cmd)
            {
               case "goto":
                  if (args.Length > 1)
                  {
                     // Only the first argument is used, so "goto Foo Bar" navigates to "Foo". The
                     // confirmation is printed after ModifyCity returns, so if ModifyCity throws,
                     // the catch block prints the error instead.
                     CityCommandsData data = new() { TargetName = args[1] };
                     treemap.ModifyCity(CityData, data);
                     AddLineToTerminal($"\n [SYSTEM] Navigating to {args[1]}...", Color.Parse("#00FF00"));
                  }
                  break;

               case "zone":
               case "view":
                  if (args.Length > 1)
                  {
                     // All words after the command are rejoined with single spaces and lowercased,
                     // so multi-word profiles can match. For example, "view New   Code" becomes
                     // "new code" and maps to "New Code".
                     string zone = string.Join(" ", args.Skip(1)).ToLower();
                     // Each profile accepts two or three aliases. Anything unmatched yields null,
                     // which is reported as an unknown zone.
                     string? title = zone switch
                     {
                        "critical" or "risk" => "Critical",
                        "new" or "new code" => "New Code",
                        "changed" or "construction" => "Under Construction",
                        "new issues" or "regression" => "New Issues",
                        "high issues" or "danger" => "With High Issues",
                        "issues" or "bugs" => "With Issues",
                        "default" or "all" or "standard" => "Standard",
                        _ => null
                     };

                     if (title != null)
                     {
                        AddLineToTerminal($"\n [SYSTEM] Reconfiguring city sectors for: ", Colors.White);
                        AddLineToTerminal(title.ToUpper(), Color.Parse("#00D4FF"));
                        // The display title itself is the key handed to UpdateCityZone, together
                        // with a null second argument.
                        UpdateCityZone(title, null);
                     }
                     else
                     {
                        AddLineToTerminal($"\n [ERROR] Unknown zone profile: {zone}", Colors.Red);
                     }
                  }
                  else
                  {
                     AddLineToTerminal("\n [USAGE] ", Colors.Yellow);
                     AddLineToTerminal("zone [critical|new|changed|issues|high issues]", Colors.White);
                  }
                  break;

               case "marker":
                  if (args.Length > 1)
                  {
                     string target = args[1].ToLower();
                     // "all" turns every marker on, while both "none" and "clear" turn every
                     // marker off.
                     if (target == "all" || target == "none" || target == "clear")
                     {
                        bool show = target == "all";
                        SetAllMarkers(show);
                        AddLineToTerminal("\n [SYSTEM] Global marker state: ", Colors.White);
                        AddLineToTerminal(show ? "ALL ENABLED" : "ALL PURGED", show ? Colors.LimeGreen : Colors.Orange);
                     }
                     else
                     {
                        // The on/off word is optional; without it, onOff stays null and the marker
                        // toggles.
                        string? onOff = args.Length > 2 ? args[2].ToLower() : null;
                        MenuItem? menuItem = GetMenuByAlias(target);
                        if (menuItem != null)
                        {
                           // "on", "show" and "1" force visible, and "off", "hide" and "0" force
                           // hidden. Any other word, or no word, inverts the current state. For
                           // example, "marker issues" on a checked item unchecks it.
                           bool desiredState = onOff == "on" || onOff == "show" || onOff == "1" ? true :
                                               onOff == "off" || onOff == "hide" || onOff == "0" ? false :
                                               !menuItem.IsChecked;

                           menuItem.IsChecked = desiredState;
                           // IsChecked is set before the click handler is called with the menu
                           // item as sender, so the handler sees the new state. The handler
                           // receives null event args and must not rely on them.
                           BtnToggleCategory_Click(menuItem, null!);
                           AddLineToTerminal($"\n [MARKER] {target.ToUpper()} is now: ", Colors.White);
                           AddLineToTerminal(desiredState ? "VISIBLE" : "HIDDEN", desiredState ? Colors.LimeGreen : Colors.Red);
                        }
                        else
                        {
                           AddLineToTerminal($"\n [ERROR] Unknown marker: {target}", Colors.Red);
                        }
                     }
                  }
                  else
                  {
                     AddLineToTerminal("\n [USAGE] ", Colors.Yellow);
                     AddLineToTerminal("marker [name] (on/off)", Colors.White);
                  }
                  break;

               case "summary":
                  AddLineToTerminal("\n --- PROJECT SUMMARY", Color.Parse("#00D4FF"));

                  // Quality Rank (The most important one)
                  AddLineToTerminal("\n  [RANKING]      ", Colors.White);
                  // The rank comes back from GetRankRun as a ready-made Run. It is appended
                  // directly rather than through AddLineToTerminal, so it keeps its own styling.
                  TerminalOutput.Inlines!.Add(GetRankRun(m_DashboardData.DashboardIssues.DebtRating));

                  AddLineToTerminal("\n  [LOC]          ", Colors.White);
                  AddLineToTerminal($"{StringHelper.GetFormattedNumber(m_DashboardData.DashboardSummary.Loc)} lines", Colors.Cyan);

                  AddLineToTerminal("\n  [TYPES]        ", Colors.White);
                  AddLineToTerminal($"{StringHelper.GetFormattedNumber(m_DashboardData.DashboardSummary.NbTypes)} classes/interfaces", Colors.Cyan);

                  AddLineToTerminal("\n  [METHODS]      ", Colors.White);
                  AddLineToTerminal($"{m_DashboardData.DashboardSummary.NbMethods} methods", Colors.Cyan);

                  int fail = m_DashboardData.DashboardGates.FailGates.Count;
                  int warn = m_DashboardData.DashboardGates.WarnGates.Count;
                  int pass = m_DashboardData.DashboardGates.PassGates.Count;
                  // Any failed gate makes the verdict FAILED, otherwise any warning makes it
                  // WARNING, otherwise it is PASSED. The ratio always shows passed gates over all
                  // gates: fail 1, warn 2, pass 7 prints "FAILED (7/10)", and with no gates at all
                  // it prints "PASSED (0/0)".
                  int total = fail + warn + pass;

                  AddLineToTerminal("\n  [QUALITY GATES] ", Colors.White);

                  if (fail > 0)
                  {
                     AddLineToTerminal($"FAILED ({pass}/{total})", Colors.Red);
                  }
                  else if (warn > 0)
                  {
                     AddLineToTerminal($"WARNING ({pass}/{total})", Colors.Yellow);
                  }
                  else
                  {
                     AddLineToTerminal($"PASSED ({pass}/{total})", Colors.LimeGreen);
                  }

                  AddLineToTerminal("\n    Success: ", Colors.Gray);
                  AddLineToTerminal($"{pass}", Colors.LimeGreen);
                  AddLineToTerminal(" | ", Colors.Gray);
                  AddLineToTerminal("Warn: ", Colors.Gray);
                  AddLineToTerminal($"{warn}", Colors.Yellow);
                  AddLineToTerminal(" | ", Colors.Gray);
                  AddLineToTerminal("Fail: ", Colors.Gray);
                  AddLineToTerminal($"{fail}", Colors.Red);

                  AddLineToTerminal("\n  [TECH DEBT]    ", Colors.White);
                  AddLineToTerminal($"{m_DashboardData.DashboardIssues.Debt}", Colors.Orange);

                  AddLineToTerminal("\n  [ISSUES]", Colors.White);

                  AddLineToTerminal("\n    CRITICAL:    ", Color.Parse("#FF4444"));
                  AddLineToTerminal($"{StringHelper.GetFormattedNumber(m_DashboardData.DashboardIssues.Criticalissues)}", Color.Parse("#FF4444"));
                  AddLineToTerminal("\n    HIGH:        ", Colors.Orange);
                  AddLineToTerminal($"{StringHelper.GetFormattedNumber(m_DashboardData.DashboardIssues.Highissues)}", Colors.Orange);
                  AddLineToTerminal("\n    MEDIUM:      ", Colors.Yellow);
                  AddLineToTerminal($"{StringHelper.GetFormattedNumber(m_DashboardData.DashboardIssues.Mediumissues)}", Colors.Yellow);
                  AddLineToTerminal("\n    LOW:         ", Colors.Gray);
                  AddLineToTerminal($"{StringHelper.GetFormattedNumber(m_DashboardData.DashboardIssues.Lowissues)}", Colors.Gray);

                  AddLineToTerminal("\n --- SCAN COMPLETE ---", Color.Parse("#00D4FF"));
                  break;

               case "clear":
                  // Clearing removes every inline, including earlier echoes, but _commandHistory
                  // is kept. The banner has no leading "\n" because the buffer is now empty.
                  TerminalOutput.Inlines!.Clear();
                  AddLineToTerminal("[NEO-TOKYO OS] Console Buffer Purged.", Color.Parse("#00FF00"));
                  break;

               case "help":
                  AddLineToTerminal("\n [SYSTEM HELP MENU]", Color.Parse("#FFD700"));
                  AddLineToTerminal("\n  CORE:    ", Color.Parse("#00D4FF")); AddLineToTerminal("goto [name], summary, clear, exit", Colors.White);
                  AddLineToTerminal("\n  VIEW:    ", Color.Parse("#00D4FF")); AddLineToTerminal("zone [critical|new|changed|issues|high issues]", Colors.White);
                  AddLineToTerminal("\n  MARKER:  ", Color.Parse("#00D4FF")); AddLineToTerminal("marker [name] [on|off]", Colors.White);
                  AddLineToTerminal("\n           (Targets: clouds, issues, priority, modified, all, none)", Colors.Gray);
                  AddLineToTerminal("\n --------------------------------------------", Color.Parse("#FFD700"));
                  break;

               case "exit":
                  // Exit only hides the overlay; the output buffer and the history are left intact
                  // for the next time it opens.
                  TerminalOverlay.IsVisible = false;
                  break;

               default:
                  // The unknown command is reported in its lowercased form.
                  AddLineToTerminal($"\n [ERROR] Unknown command: {cmd}", Color.Parse("#FF4444"));
                  break;
            }
         }
         catch (Exception ex)
         {
            // Only the exception message is shown, and the method then continues to the scroll
            // step as usual.
            AddLineToTerminal($"\n [CRITICAL] {ex.Message}", Colors.Red);
         }

         // This runs after every command, including errors and exit.
         TerminalScroll.ScrollToEnd();
      }

      /// <summary>
      /// Each call appends exactly one Run with its own brush and never adds a line break itself.
      /// Consecutive calls without "\n" stay on the same line, which is how a white label and a
      /// coloured value share one line.
      /// </summary>
      private void AddLineToTerminal(string text, Color color)
      {
         var run = new Run(text) { Foreground = new SolidColorBrush(color) };
         TerminalOutput.Inlines!.Add(run);
      }
   }
}
