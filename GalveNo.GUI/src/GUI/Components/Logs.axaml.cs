/*
 * Shows analysis log lines in a text block, coloured by kind: white for info, yellow for warnings
 * and stats, red for errors. Init() reloads the whole list from the platform's logs when a project
 * is loaded, while AddMessage appends single lines from category strings. Every message passes
 * through LocalizeMessage, which swaps known English phrases for their localized text.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using Avalonia;
using CommandLine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GalveNo.API.Analysis;
using GalveNo.CodeModel;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Platform;
using GalveNo.API;
using System;
using System.Collections.Generic;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;
using System.Net.Http;
using Avalonia.Threading;

namespace GalveNo.GUI.Components;

public partial class Logs : UserControl
{
   MainView m_mainView;
   public Logs(MainView mainView)
   {
      InitializeComponent();
      m_mainView = mainView;
      // Placeholder shown until Init replaces the content.
      LogsData.Inlines.Clear();
      LogsData.Inlines.Add(new Run("No Logs available")
      {
         Foreground = Brushes.White
      });
   }

   /// <summary>
   /// Replaces all content with one red message, for example an error shown instead of the logs.
   /// </summary>
   public void Init(string message)
   {
      LogsData.Inlines.Clear();
      LogsData.Inlines.Add(new Run(message)
      {
         Foreground = Brushes.Red
      });
   }

   public void ClearLogs() => LogsData.Inlines.Clear();

   /// <summary>
   /// Phrases are replaced in list order on the running result, so a longer phrase listed earlier
   /// ("Check rules.") is translated before a shorter one it contains ("Check rules").
   /// </summary>
   List<string> infoWarningLiterals = new List<string>() {
      "Begin analysis with",
      "The parser used is Clang",
      "Cores are used, you can change this value from the menu Settings-Analysis Settings-Parser Configuration",
      "Parsing source files...",
      "file not found at",
      "Some include files are not found for the project Foundation,to see them you can activate the Clang parsing errors tab. You can specify additional include folders from Project Properties->Code To Analyze.",
      "No dependency cycle detected in Projects referencement graph.",
      "Analyse dependencies of your application.",
      "Log trend metrics values.",
      "Check rules.",
      "Execute queries and rules.",
      "quality gates fail.",
      "IxlaVel analysis done.",
      "Building the report (standard).",
      "Cores are used, you can change this value from Settings-Analysis Settings-Parser Configuration",
      "Check rules",
      "quality gate fail",
      "quality gates fail",
      "value is",
      "greater than fail threshold",
      "lower than fail threshold",
      "Begin full analysis with",
      "Codebase parsing",
      "The dependency",
      "referenced from the pom file is not found",
      "consider adding the third party folder from settings",
      "Third Party parsing",
      "Some external used jars are not found, the external classes are added to the project named",
      "You can specify the external jars paths from Project Properties panel",
      "Code To Analyze tab",
      "Parsing source files using PMD",
      "No dependency cycle detected in projects referencement graph",
      "Analyse dependencies of your application",
      "Execute queries and rules",
      "IxlaVel analysis done"
   };

   /// <summary>
   /// Replaces every occurrence of each listed phrase with its localized form. Text outside the
   /// phrases is kept as it is, and a message with no known phrase comes back unchanged.
   /// </summary>
   string LocalizeMessage(string message)
   {
      string result = message;
      foreach (var literal in infoWarningLiterals)
      {
         result = result.Replace(literal, GalveNo.API.Localization.Localization.Loc(literal));
      }
      return result;
   }
   /// <summary>
   /// Clears first, so without a loaded project the panel stays empty. The callback appends a
   /// coloured run and a line break for each log; a kind outside the four handled ones adds only
   /// the line break.
   /// </summary>
   public void Init()
   {    
      LogsData.Inlines.Clear();
      if (m_mainView.IsProjectLoaded)
      {        
         CCApplication ccApp = CCApplication.GetInstance();
         ccApp.PlatformProxy.GetLogs(logs =>
         {
            foreach (var log in logs)
            {
               if (log.Kind == LogKind.Info)
               {
                  LogsData.Inlines.Add(new Run(LocalizeMessage(log.Message))
                  {
                     Foreground = Brushes.White
                  });
               }
               else if (log.Kind == LogKind.Warning)
               {
                  LogsData.Inlines.Add(new Run(LocalizeMessage(log.Message))
                  {
                     Foreground = Brushes.Yellow
                  });

               }
               else if (log.Kind == LogKind.Error)
               {
                  LogsData.Inlines.Add(new Run(LocalizeMessage(log.Message))
                  {
                     Foreground = Brushes.Red
                  });
               }
               else if (log.Kind == LogKind.Stat)
               {
                  LogsData.Inlines.Add(new Run(LocalizeMessage(log.Message))
                  {
                     Foreground = Brushes.Yellow
                  }); ;
               }
               LogsData.Inlines.Add(new LineBreak());
            }
         });
      }
   }

   /// <summary>
   /// Appends to the existing content without clearing it. Categories "0", "Log0" and "Info" are
   /// white; "1", "Log1", "3" and "Log3" are yellow; "2", "Log2" and "Error" are red. Any other
   /// category adds only a line break.
   /// </summary>
   public void AddMessage(string category, string message)
   {
      if(category == "0" || category == "Log0" || category == "Info") { 
         LogsData.Inlines.Add(new Run(LocalizeMessage(message))
         {
            Foreground = Brushes.White
         });
      }
      else if(category == "1" || category == "Log1" || category == "3" || category == "Log3") { 
         LogsData.Inlines.Add(new Run(LocalizeMessage(message))
         {
            Foreground = Brushes.Yellow
         });
      }
      else if(category == "2" || category == "Log2"|| category == "Error") {
         LogsData.Inlines.Add(new Run(LocalizeMessage(message))
         {
            Foreground = Brushes.Red

         });
      }

      LogsData.Inlines.Add(new LineBreak());
   }
}
