/*
 * Builds the rich-text content of a code insight panel as lists of Avalonia inlines, with one
 * entry point for each kind of selected element: types, fields, methods, and containers such as an
 * application, project or namespace. Each Get...Description method appends titled sections in a
 * fixed order, using small builders for headers, markers, separators, badges and clickable links.
 * Metric values come from the CodeInsightData passed in. Comparison mode, coverage availability
 * and the C-project switch are read from CCApplication.GetInstance() on each call. The CodeInsight
 * given to the constructor is shared by all builders: link clicks call back into it, and GetLabel
 * stores some section headers on it. DrawMaintainabilityGraph separately fills a LiveCharts column
 * chart with five band counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using GalveNo.API.CodeModel;

using Avalonia.Media;
using GalveNo.API.CodeInsight;
using GalveNo.Helpers;
using Avalonia.Media.Imaging;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Layout;
using GalveNo.CodeModel;
using Avalonia.Controls.Documents;
using GalveNo.API.Localization;
using Avalonia.Input;
using Avalonia.Controls.Shapes;
using Avalonia.Interactivity;
using Avalonia.Styling;
using LiveChartsCore;
using LiveChartsCore.ConditionalDraw;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using CodeQLNodeKind = GalveNo.API.CodeModel.KindOfElement;

namespace GalveNo.GUI.Components;

/// <summary>
/// Keeps no state besides the CodeInsight reference, so one instance can build descriptions many
/// times. Every call creates fresh controls and brushes rather than reusing earlier ones.
/// </summary>
internal class CodeSummary
{
  /// <summary>
  /// Flag mask of the four type kinds. A test such as (KindOfNode &amp; STypes) != 0 is true for a
  /// class, struct, enum or interface node and false for kinds outside the mask, such as a
  /// namespace. This only works as a type test while each of the four kinds has a bit of its own in
  /// KindOfElement.
  /// </summary>
  private static readonly CodeQLNodeKind STypes =
    CodeQLNodeKind.Class | CodeQLNodeKind.Struct | CodeQLNodeKind.Enum | CodeQLNodeKind.Interface;

  /// <summary>
  /// Target of every link click handler built here, and receiver of the header borders set in
  /// GetLabel. It must be non-null before any builder that creates links or headers runs, because
  /// the constructor stores it without a check.
  /// </summary>
  private CodeInsight m_codeInsight;

  public CodeSummary(CodeInsight codeInsight)
  {
    m_codeInsight = codeInsight;
  }

  /// <summary>
  /// Enums and interfaces get a shorter layout than classes and structs. They skip the debt
  /// section, the size and method lists, the coupled and used method lists, the baseline diff and
  /// the coverage section. The kind tests repeat throughout, so a new kind that is neither Enum nor
  /// Interface falls into the full class layout.
  /// </summary>
  public List<Inline> GetTypeDescription(NodeBaseProxy codeContainer, CodeInsightData codeInsightData)
  {

    var content = new List<Inline>();

    // The debt header is the first thing shown for classes, so it is drawn with hastop false to
    // leave out its top border line.
    if (codeContainer.KindOfNode != CodeQLNodeKind.Enum && codeContainer.KindOfNode != CodeQLNodeKind.Interface)
    {
      content.AddRange(GetLabel(Localization.Loc("Debt and Issues"), ColorsManager.Yellow, ColorsManager.YellowBorder, BitmapManager.Debt, false));
      content.Add(new LineBreak());
      content.Add(new LineBreak());
      content.AddRange(GetIssues(codeContainer, codeInsightData));
      content.Add(new LineBreak());
      content.Add(new LineBreak());
    }

    // For enums and interfaces this header opens the panel. It is drawn with the default top
    // border, unlike the debt header above.
    content.AddRange(GetLabel(Localization.Loc("Code Implementation"), ColorsManager.Blue, ColorsManager.BlueBorder, BitmapManager.Source));
    content.Add(new LineBreak());

    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("The") + " " + codeContainer.GetElementType() + " "));
    content.Add(new Run(codeContainer.Name) { FontWeight = FontWeight.Bold });

    // Only the count badge differs by kind: classes show methods and fields, enums show NbFields
    // labelled as enum values, and interfaces show methods only. For example, an enum with
    // NbFields = 4 reads "has" followed by a badge with 4 and the enum value label.
    if (codeContainer.KindOfNode != CodeQLNodeKind.Enum && codeContainer.KindOfNode != CodeQLNodeKind.Interface)
    {
      content.Add(new Run(" " + Localization.Loc("has") + " "));
      content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("method"), codeInsightData.NbMethods));
      content.Add(new Run(" " + Localization.Loc("and") + " "));
      content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("field"), codeInsightData.NbFields));
    }
    else if (codeContainer.KindOfNode == CodeQLNodeKind.Enum)
    {
      content.Add(new Run(" " + Localization.Loc("has") + " "));
      content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("enum value"), codeInsightData.NbFields));
    }
    else if (codeContainer.KindOfNode == CodeQLNodeKind.Interface)
    {
      content.Add(new Run(" " + Localization.Loc("has") + " "));
      content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("method"), codeInsightData.NbMethods));
    }

    content.Add(new LineBreak());
    content.AddRange(GetLineSeparator());

    // isType is computed inside the non-enum, non-interface block. It is true for classes and
    // structs, and it decides whether GetSizeInfo appends the Check Source link after the line
    // counts.
    if (codeContainer.KindOfNode != CodeQLNodeKind.Enum && codeContainer.KindOfNode != CodeQLNodeKind.Interface)
    {
      bool isType = (codeContainer.KindOfNode & STypes) != 0;
      content.AddRange(GetSizeInfo(codeContainer, codeInsightData, isType));
      content.AddRange(GetLineSeparator());
      content.AddRange(GetMostBigMethodsForType(codeInsightData));
      content.AddRange(GetLineSeparator());
      content.AddRange(GetMostComplexMethodsForType(codeInsightData));
      content.AddRange(GetLineSeparator());
      content.AddRange(GetHardlyMaintainableMethodsForType(codeInsightData));
    }
    content.Add(new LineBreak());
    content.AddRange(GetLineSeparator());
    content.AddRange(GetLabel(Localization.Loc("Code Design"), ColorsManager.Green, ColorsManager.GreenBorder,
      BitmapManager.CallGraph2));

    content.Add(new LineBreak());

    // A null or empty BaseClasses list skips the whole line, marker included. With two or more
    // entries each base class becomes a link on its own line at the default indent of 20.
    if (codeInsightData.BaseClasses != null && codeInsightData.BaseClasses.Count() > 0)
    {
      content.AddRange(GetInfoMarker());

      if (codeInsightData.BaseClasses.Count > 1)
      {
        content.Add(new Run(" " + Localization.Loc("Base classes:") + ":"));

        foreach (var baseClass in codeInsightData.BaseClasses)
        {
          content.AddRange(GetNodeBaseLink(baseClass));
        }
      }
      else if (codeInsightData.BaseClasses.Count == 1)
      {
        // A single base class is passed with addLine true, the same as the default, so its link
        // also starts on a new line after the label.
        content.Add(new Run(" " + Localization.Loc("Base class:") + " "));
        content.AddRange(GetNodeBaseLink(codeInsightData.BaseClasses[0], true));
      }
      content.Add(new Run(" "));
    }

    content.AddRange(GetLineSeparator());
    content.AddRange(GetInfoMarker());
    // The namespace and project links pass addLine false with margin 5, so they stay inline in the
    // sentence with a small icon gap instead of the list indent. GetNodeBaseLink reads the proxy's
    // KindOfNode, Name and Id, so ParentNamespace and ParentProject must be non-null here.
    content.Add(new Run(" " + Localization.Loc("The parent namespace is")) { BaselineAlignment = BaselineAlignment.Center });
    content.AddRange(GetNodeBaseLink(codeInsightData.ParentNamespace, false, 5));

    content.Add(new Run(" " + Localization.Loc("and the parent project is")) { BaselineAlignment = BaselineAlignment.Center });
    content.AddRange(GetNodeBaseLink(codeInsightData.ParentProject, false, 5));
    // The cohesion line appears only for type kinds that have code. For example, NbLinesOfCode = 0
    // hides it, LCOM4 = 3 gives the success bar and the cohesive text, and LCOM4 = 4 gives the red
    // flag.
    if ((codeContainer.KindOfNode & STypes) != 0 && codeInsightData.NbLinesOfCode > 0)
    {
      content.Add(new LineBreak());
      content.AddRange(GetLineSeparator());

      if (codeInsightData.LCOM4 < 4)
      {
        content.AddRange(GetSuccessMarker());
        content.Add(new Run(" " + Localization.Loc("The class is cohesive => LCOM=") + StringHelper.GetFormattedNumber(codeInsightData.LCOM4) + "  "));
      }
      else
      {
        content.AddRange(GetWarnMarker());
        content.Add(new Run(" " + Localization.Loc("The class is not cohesive => LCOM=") + StringHelper.GetFormattedNumber(codeInsightData.LCOM4) + "  "));
      }
      content.AddRange(GetCohesionLink());
    }
    content.AddRange(GetLineSeparator());
    // Bitwise test against the Enum flag: non-enums show efferent and afferent coupling, while
    // enums show only afferent coupling.
    if ((codeContainer.KindOfNode & CodeQLNodeKind.Enum) == 0)
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("EfferentCoupling") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling)) { FontWeight = FontWeight.Bold });
      content.Add(new Run(" , "));
      content.Add(new Run(Localization.Loc("AfferentCoupling") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling)) { FontWeight = FontWeight.Bold });
      content.Add(new Run("  "));
    }
    else
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("AfferentCoupling") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling)) { FontWeight = FontWeight.Bold });
      content.Add(new Run("  "));
    }
    content.Add(new LineBreak());
    content.AddRange(GetDependencyLink());
    content.Add(new Run(" " + Localization.Loc("or") + " "));
    content.AddRange(GetCallGraphLink());

    // Classes and structs continue with the coupled and used method lists, the baseline comparison
    // and coverage. Enums and interfaces end the panel after the dependency and call graph links.
    if (codeContainer.KindOfNode != CodeQLNodeKind.Enum && codeContainer.KindOfNode != CodeQLNodeKind.Interface)
    {
      content.AddRange(GetLineSeparator());
      content.AddRange(GetMostCoupledMethodsForType(codeInsightData));
      content.AddRange(GetLineSeparator());
      content.AddRange(GetMostUsedMethodsForType(codeInsightData));

      content.Add(new LineBreak());
      content.AddRange(GetLineSeparator());
      content.AddRange(GetLabel(Localization.Loc("DiffWithBaseline"), ColorsManager.Purple, ColorsManager.PurpleBorder,
          BitmapManager.Compare));

      content.Add(new LineBreak());
      // The cases are checked in order. If no comparison is loaded at all, the panel says no
      // baseline was found. If one is loaded and this element has baseline data, the diff is
      // shown. Otherwise the element had no match in the baseline. The explicit == true sends any
      // value other than true to the last branch.
      if (!CCApplication.GetInstance().IsComparing)
      {
        content.AddRange(GetWarnMarker());
        content.Add(new Run(" " + Localization.Loc("NoBaselineFound")));
        content.Add(new Run(" "));
      }
      else if (codeInsightData.IsComparing == true)
      {
        content.AddRange(GetDiffWithBaseline(codeContainer, codeInsightData));
      }
      else
      {
        content.AddRange(GetWarnMarker());
        content.Add(new Run(" " + Localization.Loc("No previous type found")));
        content.Add(new Run(" "));
      }

      content.Add(new LineBreak());
      content.Add(new LineBreak());
      //COVERAGE
      content.AddRange(
        GetLabel(Localization.Loc("Coverage"), ColorsManager.Yellow, ColorsManager.YellowBorder, BitmapManager.Testing));
      content.Add(new LineBreak());

      if (!CCApplication.GetInstance().CoverageDataAvailable)
      {
        content.AddRange(GetInfoMarker());
        content.Add(new Run(" " + Localization.Loc("NoCoverageData")));
      }
      else
      {
        // Coverage bands: below 30 gives the red flag, 30 up to but not including 70 gives the
        // blue info bar, and 70 or more gives the green flag. For example, 45 shows the info bar
        // and 70 shows the green flag. The percentage is joined into the text as-is, not through
        // GetFormattedNumber.
        if (codeInsightData.PercentageCoverage < 30)
          content.AddRange(GetWarnMarker());
        else if (codeInsightData.PercentageCoverage >= 30 && codeInsightData.PercentageCoverage < 70)
          content.AddRange(GetInfoMarker());
        else
          content.AddRange(GetGreenMarker());


        content.Add(new Run(
          " " + codeInsightData.PercentageCoverage + "% " + Localization.Loc("Covered")));
      }

      content.AddRange(new Inline[] { new Run(" ") });
    }

    return content;
  }

  /// <summary>
  /// Fields get three parts: debt and issues, the design section with the parent type, namespace
  /// and project, and the two coupling figures with the dependency and call graph links. There is
  /// no implementation, baseline or coverage section. The debt header uses hastop false because it
  /// opens the panel.
  /// </summary>
  public List<Inline> GetFieldDescription(NodeBaseProxy field, CodeInsightData codeInsightData)
  {

    var content = new List<Inline>();
    content.AddRange(GetLabel(Localization.Loc("Debt and Issues"), ColorsManager.Yellow, ColorsManager.YellowBorder, BitmapManager.Debt, false));
    content.Add(new LineBreak());
    content.Add(new LineBreak());
    content.AddRange(GetIssues(field, codeInsightData));
    content.Add(new LineBreak());
    content.AddRange(GetLabel(Localization.Loc("Code Design"), ColorsManager.Green, ColorsManager.GreenBorder,
      BitmapManager.CallGraph2));
    content.Add(new LineBreak());
    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("The parent type is") + " ") { BaselineAlignment = BaselineAlignment.Center });
    // ParentType is the only parent checked for null. When it is missing, the label text is
    // followed directly by the namespace clause. ParentNamespace and ParentProject are used
    // without a check.
    if (codeInsightData.ParentType != null)
      content.AddRange(GetNodeBaseLink(codeInsightData.ParentType, false, 5));

    content.Add(new Run(", " + Localization.Loc("the parent namespace is") + " ") { BaselineAlignment = BaselineAlignment.Center });
    // Here the namespace link keeps the default margin of 20, so its icon sits further from the
    // text than the type and project icons, which use 5.
    content.AddRange(GetNodeBaseLink(codeInsightData.ParentNamespace, false));

    content.Add(new Run("  " + Localization.Loc("and the parent project is") + " ") { BaselineAlignment = BaselineAlignment.Center });
    content.AddRange(GetNodeBaseLink(codeInsightData.ParentProject, false, 5));

    content.Add(new LineBreak());
    content.AddRange(GetLineSeparator());
    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("Nb Methods using me")));
    // The first figure is read from EfferentCoupling and the second from AfferentCoupling, each
    // shown in bold after its label run.
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling))
      { FontWeight = FontWeight.Bold });
    content.Add(new Run(" " + Localization.Loc("and Nb methods assigning me")));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling))
      { FontWeight = FontWeight.Bold });
    content.Add(new Run("  "));
    content.Add(new LineBreak());
    content.AddRange(GetDependencyLink());
    content.Add(new Run(" " + Localization.Loc("or") + " "));
    content.AddRange(GetCallGraphLink());
    content.Add(new Run(" "));
    content.Add(new LineBreak());

    return content;
  }

  /// <summary>
  /// Methods get five sections in order: debt and issues, implementation, design, baseline diff and
  /// coverage. The implementation part starts with the parameter and local-variable badges, then
  /// takes its figures from GetMethodSizeInfo. The debt header uses the warning bitmap here instead
  /// of the debt bitmap used for types and containers.
  /// </summary>
  public List<Inline> GetMethodDescription(NodeBaseProxy method, CodeInsightData codeInsightData)
  {
    var content = new List<Inline>();

    content.AddRange(GetLabel(Localization.Loc("Debt and Issues"), ColorsManager.Yellow, ColorsManager.YellowBorder, BitmapManager.Warning, false));
    content.Add(new LineBreak());
    content.Add(new LineBreak());
    content.AddRange(GetIssues(method, codeInsightData));
    content.Add(new LineBreak());
    content.Add(new LineBreak());

    content.AddRange(GetLabel(Localization.Loc("Code Implementation"), ColorsManager.Blue, ColorsManager.BlueBorder, BitmapManager.Source));
    content.Add(new LineBreak());
    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("The") + " " + method.GetElementType() + " "));
    content.Add(new Run(method.Name) { FontWeight = FontWeight.Bold });
    content.Add(new Run(" " + Localization.Loc("has") + " "));
    content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("parameter"), codeInsightData.NbParams));
    // The local-variable clause appears only when NbVars is above zero. With zero locals the
    // sentence ends after the parameter badge.
    if (codeInsightData.NbVars > 0)
    {
      content.Add(new Run(" " + Localization.Loc("and uses") + " "));
      content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("local variable"), codeInsightData.NbVars));
    }
    content.AddRange(GetLineSeparator());
    // Adds the maintainability, cyclomatic complexity, line counts and Halstead figures, each
    // separated by a rule.
    content.AddRange(GetMethodSizeInfo(codeInsightData));
    content.Add(new LineBreak());
    content.Add(new LineBreak());

    content.AddRange(GetLabel(Localization.Loc("Code Design"), ColorsManager.Green, ColorsManager.GreenBorder,
      BitmapManager.CallGraph2));
    content.Add(new LineBreak());
    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("The parent type is") + " ") { BaselineAlignment = BaselineAlignment.Center });
    // As with fields, a null ParentType is skipped and the sentence runs on to the namespace
    // clause.
    if (codeInsightData.ParentType != null)
      content.AddRange(GetNodeBaseLink(codeInsightData.ParentType, false, 5));

    content.Add(new Run(", " + Localization.Loc("the parent namespace is") + " ") { BaselineAlignment = BaselineAlignment.Center });
    content.AddRange(GetNodeBaseLink(codeInsightData.ParentNamespace, false));

    content.Add(new Run("  " + Localization.Loc("and the parent project is") + " ") { BaselineAlignment = BaselineAlignment.Center });
    content.AddRange(GetNodeBaseLink(codeInsightData.ParentProject, false, 5));

    content.AddRange(GetLineSeparator());
    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("EfferentCoupling")));
    content.Add(new Run(" "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling))
      { FontWeight = FontWeight.Bold });
    content.Add(new Run(" , "));
    content.Add(new Run(" " + Localization.Loc("AfferentCoupling")));
    content.Add(new Run(" "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling))
      { FontWeight = FontWeight.Bold });
    content.Add(new Run("  "));
    content.Add(new LineBreak());
    content.AddRange(GetDependencyLink());
    content.Add(new Run(" " + Localization.Loc("or") + " "));
    content.AddRange(GetCallGraphLink());

    content.Add(new LineBreak());
    content.Add(new LineBreak());
    content.AddRange(GetLabel(Localization.Loc("DiffWithBaseline"), ColorsManager.Purple, ColorsManager.PurpleBorder,
        BitmapManager.Compare));
    content.Add(new LineBreak());
    // Same three-way choice as for types, but the matched case uses the method diff, which adds
    // cyclomatic complexity and leaves out issue and count changes.
    if (!CCApplication.GetInstance().IsComparing)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("NoBaselineFound") + " "));
    }
    else if (codeInsightData.IsComparing == true)
    {
      content.AddRange(GetDiffMethodWithBaseline(codeInsightData));
    }
    else
    {
      content.AddRange(GetWarnMarker());

      content.Add(new Run(" " + Localization.Loc("No previous method found") + " "));
    }

    content.Add(new LineBreak());
    content.Add(new LineBreak());

    content.AddRange(GetLabel(Localization.Loc("Coverage"), ColorsManager.Yellow, ColorsManager.YellowBorder,
      BitmapManager.Testing));
    content.Add(new LineBreak());

    if (!CCApplication.GetInstance().CoverageDataAvailable)
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("NoCoverageData")));
    }
    else
    {

      // Uses the same coverage bands as types: below 30 gives the red flag, 30 to 69 the info bar,
      // and 70 or more the green flag.
      if (codeInsightData.PercentageCoverage < 30)
        content.AddRange(GetWarnMarker());
      else if (codeInsightData.PercentageCoverage >= 30 && codeInsightData.PercentageCoverage < 70)
        content.AddRange(GetInfoMarker());
      else
        content.AddRange(GetGreenMarker());

      content.Add(new Run(" " + codeInsightData.PercentageCoverage + "% " + Localization.Loc("Covered")));
    }

    content.AddRange(new Inline[] { new Run(" ") });
    return content;

  }

  /// <summary>
  /// Serves the application, projects, namespaces and type kinds passed as containers. The metric
  /// badges, the coupling block and the diff content change with Id and KindOfNode. The
  /// implementation part adds top-five style lists of big and complex methods and types. The design
  /// part adds the most used, least cohesive and most coupled lists.
  /// </summary>
  public List<Inline> GetCodeContainerDescription(NodeBaseProxy codeContainer, CodeInsightData codeInsightData)
  {

    var content = new List<Inline>();

    // nsText is the key passed to Localization.Loc for the namespace badges below.
    string nsText = "namespace";

    if (CCApplication.GetInstance().IsCProject)
      nsText = "file";

    content.AddRange(GetLabel(Localization.Loc("Debt and Issues"), ColorsManager.Yellow, ColorsManager.YellowBorder, BitmapManager.Debt, false));
    content.Add(new LineBreak());
    content.Add(new LineBreak());
    content.AddRange(GetIssues(codeContainer, codeInsightData));
    content.Add(new LineBreak());
    content.Add(new LineBreak());
    content.AddRange(GetLabel(Localization.Loc("Code Implementation"), ColorsManager.Blue, ColorsManager.BlueBorder,
      BitmapManager.Source));
    content.Add(new LineBreak());
    content.AddRange(GetInfoMarker());

    // The application is introduced by a fixed localized phrase with no name. Every other kind
    // shows its element type and its name in bold.
    if (codeContainer.KindOfNode == CodeQLNodeKind.Application)
    {
      content.Add(new Run(" " + Localization.Loc("TheApplication") + " "));
    }
    else
    {
      content.Add(new Run(" " + Localization.Loc("The") + " " + codeContainer.GetElementType() + " "));
      content.Add(new Run(codeContainer.Name) { FontWeight = FontWeight.Bold });
    }

    content.Add(new Run(" " + Localization.Loc("has") + " "));

    // An Id of -1 selects the widest count line: projects, then namespaces unless this is a C
    // project. Projects, namespaces and type kinds show the namespace badge only outside C
    // projects. For example, a project in a non-C solution reads "has N namespace , M type and K
    // method", while in a C project the namespace part is dropped.
    if (codeContainer.Id == -1)
    {
      content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("project"), codeInsightData.NbProjects));

      if (!CCApplication.GetInstance().IsCProject)
      {
        content.Add(new Run(" , "));
        content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc(nsText), codeInsightData.NbNamespaces));
      }
    }
    else if (codeContainer.KindOfNode == CodeQLNodeKind.Project)
    {
      if (!CCApplication.GetInstance().IsCProject)
      {
        content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc(nsText), codeInsightData.NbNamespaces));
        content.Add(new Run(" , "));
      }
    }
    else if (codeContainer.KindOfNode == CodeQLNodeKind.Namespace || (codeContainer.KindOfNode & STypes) != 0)
    {
      if (!CCApplication.GetInstance().IsCProject)
      {
        content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc(nsText), codeInsightData.NbNamespaces));
        content.Add(new Run(" , "));
      }
    }

    content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("type"), codeInsightData.NbTypes));
    content.Add(new Run(" " + Localization.Loc("and") + " "));
    content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("method"), codeInsightData.NbMethods));

    content.Add(new LineBreak());
    content.AddRange(GetLineSeparator());
    // isType is false, so no Check Source link follows the line counts for containers.
    content.AddRange(GetSizeInfo(codeContainer, codeInsightData, false));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetMostBigMethods(codeInsightData));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetMostBigTypes(codeInsightData));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetMostComplexMethods(codeInsightData));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetMostComplexTypes(codeInsightData));
    content.Add(new LineBreak());
    content.Add(new LineBreak());

    content.AddRange(GetLabel(Localization.Loc("Code Design"), ColorsManager.Green, ColorsManager.GreenBorder,
      BitmapManager.CallGraph2));

    content.Add(new LineBreak());

    // Projects show coupling plus the number of projects they use and that use them. Namespaces
    // and type kinds show the same NbUsed and NbUsingMe fields under namespace labels. Any other
    // kind, including the application, skips straight to the abstract class count.
    if (codeContainer.KindOfNode == CodeQLNodeKind.Project)
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("EfferentCoupling") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling))
        { FontWeight = FontWeight.Bold });
      content.Add(new Run(" , "));
      content.Add(new Run(Localization.Loc("AfferentCoupling") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling))
        { FontWeight = FontWeight.Bold });
      content.Add(new Run("  "));
      content.Add(new LineBreak());

      content.AddRange(GetLineSeparator());

      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("NbProjectsUsed") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbUsed))
      { FontWeight = FontWeight.Bold });
      content.Add(new Run(" , "));
      content.Add(new Run(Localization.Loc("NbProjectsUsingMe") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbUsingMe))
      { FontWeight = FontWeight.Bold });
      content.Add(new Run("  "));
      content.Add(new LineBreak());
      content.AddRange(GetDependencyLink());
      content.Add(new Run(" " + Localization.Loc("or") + " "));
      content.AddRange(GetCallGraphLink());
      content.AddRange(GetLineSeparator());
    }
    else if (codeContainer.KindOfNode == CodeQLNodeKind.Namespace || (codeContainer.KindOfNode & STypes) != 0)
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("EfferentCoupling") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling))
        { FontWeight = FontWeight.Bold });
      content.Add(new Run(" , "));
      content.Add(new Run(Localization.Loc("AfferentCoupling") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling))
        { FontWeight = FontWeight.Bold });
      content.Add(new Run("  "));

      content.AddRange(GetLineSeparator());

      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("NbNamespacesUsed") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbUsed))
      { FontWeight = FontWeight.Bold });
      content.Add(new Run(" , "));
      content.Add(new Run(Localization.Loc("NbNamespacesUsingMe") + ":"));
      content.Add(new Run(" "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbUsingMe))
      { FontWeight = FontWeight.Bold });
      content.Add(new Run("  "));
      content.Add(new LineBreak());
      content.AddRange(GetDependencyLink());
      content.Add(new Run(" " + Localization.Loc("or") + " "));
      content.AddRange(GetCallGraphLink());
      content.AddRange(GetLineSeparator());
    }

    // The abstract class count is shown for every container kind, even when it is zero.
    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("ItContains") + " "));
    content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("AbstractClass"), codeInsightData.NbAbstracts));

    content.AddRange(GetLineSeparator());
    content.AddRange(GetMostUsedTypes(codeInsightData));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetMostUsedMethods(codeInsightData));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetNotCohesiveTypes(codeInsightData));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetMostCoupledTypes(codeInsightData));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetMostCoupledMethods(codeInsightData));
    content.Add(new LineBreak());

    content.Add(new LineBreak());
    content.AddRange(GetLabel(Localization.Loc("DiffWithBaseline"), ColorsManager.Purple, ColorsManager.PurpleBorder,
        BitmapManager.Compare));
    // Only the matched-baseline branch inserts a line break before its content. The other two put
    // their marker directly after the header on the same line.
    if (!CCApplication.GetInstance().IsComparing)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("NoBaselineFound")));
      content.Add(new Run(" "));
    }
    else if (codeInsightData.IsComparing == true)
    {
      content.Add(new LineBreak());
      content.AddRange(GetDiffWithBaseline(codeContainer, codeInsightData));
    }
    else
    {
      // A container with no baseline match gets the info bar, where types and methods use the red
      // flag for the same case.
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("NoPreviousCodeElement")));
      content.AddRange(new Inline[] { new Run(" ") });
    }

    content.Add(new LineBreak());
    content.Add(new LineBreak());
    //COVERAGE
    content.AddRange(
      GetLabel(Localization.Loc("Coverage"), ColorsManager.Yellow, ColorsManager.YellowBorder, BitmapManager.Testing));
    content.Add(new LineBreak());

    if (!CCApplication.GetInstance().CoverageDataAvailable)
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("NoCoverageData")));
    }
    else
    {
      // Same coverage thresholds as the other descriptions: under 30, from 30 up to 70, and 70 or
      // above.
      if (codeInsightData.PercentageCoverage < 30)
        content.AddRange(GetWarnMarker());
      else if (codeInsightData.PercentageCoverage >= 30 && codeInsightData.PercentageCoverage < 70)
        content.AddRange(GetInfoMarker());
      else
        content.AddRange(GetGreenMarker());


      content.Add(new Run(" " + codeInsightData.PercentageCoverage + "% " + Localization.Loc("Covered")));
    }

    content.AddRange(new Inline[] { new Run(" ") });
    return content;
  }

  /// <summary>
  /// Builds the debt and issues block for any node. It shows the total issue count as a grey pill,
  /// then a fixed red pill, then the critical, high, medium and low counts, each in its own colour.
  /// The Check Issues link appears only when NbIssues is above zero. A separator follows, then the
  /// technical debt text and, except for enum values, a rating badge.
  /// </summary>
  public List<Inline> GetIssues(NodeBaseProxy node, CodeInsightData insightData)
  {
    var content = new List<Inline>();

    content.AddRange(GetWarnMarker());

    // The element type goes through Localization.Loc here, unlike the description methods, which
    // join GetElementType() directly.
    content.Add(new Run(" " + Localization.Loc("The") + " " + Localization.Loc(node.GetElementType()) + " " + Localization.Loc("has") + " "));
    // The spaces on both sides of the number pad the grey background so the count looks like a
    // badge.
    content.Add(new Run(" " + StringHelper.GetFormattedNumber(insightData.NbIssues) + " ")
      { Foreground = Brushes.White, Background = Brushes.Gray });

    content.Add(new Run(" " + Localization.Loc("IssuesSensitive") + " ")
    {
      Foreground = Brushes.White,
      Background = new SolidColorBrush(Color.Parse("#EC5E69"))
    });

    int NbCriticalIssues = insightData.NbCriticalIssues;
    int NbHighIssues = insightData.NbHighIssues;
    int NbMediumIssues = insightData.NbMediumIssues;
    int NbLowIssues = insightData.NbLowIssues;

    content.Add(new Run(" " + Localization.Loc("Critical") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(NbCriticalIssues))
      { Foreground = ColorsManager.CriticalIssue, FontWeight = FontWeight.Bold });

    content.Add(new Run(" " + Localization.Loc("High") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(NbHighIssues))
      { Foreground = ColorsManager.HighIssue, FontWeight = FontWeight.Bold });

    content.Add(new Run(" " + Localization.Loc("Medium") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(NbMediumIssues))
      { Foreground = ColorsManager.MediumIssue, FontWeight = FontWeight.Bold });

    content.Add(new Run(" " + Localization.Loc("Low") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(NbLowIssues))
      { Foreground = ColorsManager.LowIssue, FontWeight = FontWeight.Bold });

    // With NbIssues = 0 no link is added, even if a severity count is non-zero, because only the
    // total is tested.
    if (insightData.NbIssues > 0)
      content.AddRange(GetIssuesLink(node));

    content.Add(new Run(" "));
    content.AddRange(GetLineSeparator());
    content.AddRange(GetWarnMarker());
    // Debt is joined to the label as-is, with no number formatting.
    content.Add(new Run(" " + Localization.Loc("TechnicalDebt") + " " + insightData.Debt)
      { BaselineAlignment = BaselineAlignment.Center });
    content.Add(new Run(" "));
    // Bit test against EnumValue: any node whose kind has that flag gets the debt value but no
    // rating badge.
    if ((node.KindOfNode & CodeQLNodeKind.EnumValue) == 0)
    {
      content.Add(new Run(" " + Localization.Loc("Rating") + " ") { BaselineAlignment = BaselineAlignment.Center });
      content.AddRange(GetDebtRating(insightData.DebRating));
    }

    return content;
  }

  /// <summary>
  /// Lists current values beside their baseline changes. Every metric is shown as the bold current
  /// value followed by DiffHelper.GetDiffInfo(current, old, kind). Maintainability is the only
  /// metric passed DiffEvolutionKind.Decrease; every count uses Increase. The rows shown depend on
  /// the element's Id and on whether it is a type kind.
  /// </summary>
  protected List<Inline> GetDiffWithBaseline(NodeBaseProxy codeContainer, CodeInsightData codeInsightData)
  {
    var content = new List<Inline>();

    content.AddRange(GetInfoMarker());

    content.Add(new Run(" " + Localization.Loc("LOC") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbLinesOfCode))
      { FontWeight = FontWeight.Bold });
    content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.NbLinesOfCode, codeInsightData.OldLoc,
      DiffEvolutionKind.Increase));

    // Enum value kinds show only lines of code. Every other kind also gets the coloured
    // maintainability value and its change.
    if ((codeContainer.KindOfNode & CodeQLNodeKind.EnumValue) == 0)
    {
      content.Add(new Run(", " + Localization.Loc("Maintainability") + " "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.MaintainabilityIndex))
        { Foreground = ColorsManager.GetPercentColor(codeInsightData.MaintainabilityIndex), FontWeight = FontWeight.Bold });
      content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.MaintainabilityIndex,
        codeInsightData.OldMaintainability, DiffEvolutionKind.Decrease));
    }

    content.Add(new Run(" "));
    content.AddRange(GetLineSeparator());

    // New issues: a positive count gets the red flag and a Check Issues link, and zero gets the
    // green flag with no link.
    if (codeInsightData.NewIssues > 0)
      content.AddRange(GetWarnMarker());
    else
      content.AddRange(GetGreenMarker());

    content.Add(new Run("  "));
    content.Add(new Run(" " + StringHelper.GetFormattedNumber(codeInsightData.NewIssues) + " "));
    content.Add(new Run(" " + Localization.Loc("New Issues") + " "));


    if (codeInsightData.NewIssues > 0)
    {
      content.AddRange(GetIssuesLink(codeContainer));
      content.Add(new Run(" "));
    }

    // Every element except the one with Id -1 compares coupling. The Id -1 element compares
    // project and namespace counts instead.
    if (codeContainer.Id != -1)
    {
      content.AddRange(GetLineSeparator());
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("Efferent Coupling") + " "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling))
        { FontWeight = FontWeight.Bold });
      content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.EfferentCoupling, codeInsightData.OldEfferentCoupling,
        DiffEvolutionKind.Increase));

      content.Add(new Run(", " + Localization.Loc("Afferent Coupling") + " "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling))
        { FontWeight = FontWeight.Bold });
      content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.AfferentCoupling, codeInsightData.OldAfferentCoupling,
        DiffEvolutionKind.Increase));
      content.Add(new Run(" "));
    }
    else
    {
      content.AddRange(GetLineSeparator());
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("Nb Projects") + " "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbProjects))
        { FontWeight = FontWeight.Bold });
      content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.NbProjects, codeInsightData.OldNbProjects,
        DiffEvolutionKind.Increase));

      content.Add(new Run(", " + Localization.Loc("Nb Namespaces") + " "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbNamespaces))
        { FontWeight = FontWeight.Bold });
      content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.NbNamespaces, codeInsightData.OldNbNamespaces,
        DiffEvolutionKind.Increase));
    }

    // Non-type elements add type and method counts. The marker and separator are added only when
    // Id is not -1, because in the Id -1 case these counts continue the same line as the project
    // and namespace counts. For example, the application reads "Nb Projects 3, Nb Namespaces 12 Nb
    // Types 40, Nb Methods 300", each value followed by its change.
    if ((codeContainer.KindOfNode & STypes) == 0)
    {
      if (codeContainer.Id != -1)
      {
        content.AddRange(GetLineSeparator());
        content.AddRange(GetInfoMarker());
      }

      content.Add(new Run(" " + Localization.Loc("Nb Types") + " "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbTypes))
        { FontWeight = FontWeight.Bold });
      content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.NbTypes, codeInsightData.OldNbTypes,
        DiffEvolutionKind.Increase));

      content.Add(new Run(", " + Localization.Loc("Nb Methods") + " "));
      content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbMethods))
        { FontWeight = FontWeight.Bold });
      content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.NbMethods, codeInsightData.OldNbMethods,
        DiffEvolutionKind.Increase));
    }

    return content;
  }

  /// <summary>
  /// Method version of the diff: lines of code, maintainability and cyclomatic complexity on one
  /// line, then a line break and the two coupling values on the next. There is no separator and no
  /// new-issue row.
  /// </summary>
  protected List<Inline> GetDiffMethodWithBaseline(CodeInsightData codeInsightData)
  {
    var content = new List<Inline>();

    content.AddRange(GetInfoMarker());

    content.Add(new Run(" " + Localization.Loc("LOC") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.NbLinesOfCode))
      { FontWeight = FontWeight.Bold });
    content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.NbLinesOfCode, codeInsightData.OldLoc,
      DiffEvolutionKind.Increase));

    content.Add(new Run(", " + Localization.Loc("Maintainability") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.MaintainabilityIndex))
      { Foreground = ColorsManager.GetPercentColor(codeInsightData.MaintainabilityIndex), FontWeight = FontWeight.Bold });
    content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability,
      DiffEvolutionKind.Decrease));


    content.Add(new Run(", " + Localization.Loc("CC") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.CC))
      { FontWeight = FontWeight.Bold });
    content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.CC, codeInsightData.OldCC,
      DiffEvolutionKind.Increase));
    content.Add(new LineBreak());

    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("Efferent Coupling") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling))
      { FontWeight = FontWeight.Bold });
    content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.EfferentCoupling, codeInsightData.OldEfferentCoupling,
      DiffEvolutionKind.Increase));

    content.Add(new Run(", " + Localization.Loc("Afferent Coupling") + " "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling))
      { FontWeight = FontWeight.Bold });
    content.AddRange(DiffHelper.GetDiffInfo(codeInsightData.AfferentCoupling, codeInsightData.OldAfferentCoupling,
      DiffEvolutionKind.Increase));


    return content;
  }

  /// <summary>
  /// Builds the method size block in this order: maintainability, cyclomatic complexity, line
  /// counts with the Check Source link, then Halstead counts. Rules separate the parts.
  /// </summary>
  private List<Inline> GetMethodSizeInfo(CodeInsightData codeInsightData)
  {
    var content = new List<Inline>();

    // The marker separates only MI below 40 (red flag) from everything else (info bar). The
    // wording below uses three bands.
    if (codeInsightData.MaintainabilityIndex < 40)
      content.AddRange(GetWarnMarker());
    else
      content.AddRange(GetInfoMarker());

    content.Add(new Run(" " + Localization.Loc("The Maintainability Index is") + " ")
      { BaselineAlignment = BaselineAlignment.Center });
    content.AddRange(GetMaintainability(codeInsightData.MaintainabilityIndex));

    // Wording bands: below 40 is hardly maintainable, 40 to 69 is partially maintainable, and 70
    // or above is easy. For example, MI 55 gets the info bar and "partially maintainable".
    if (codeInsightData.MaintainabilityIndex < 40)
    {
      content.Add(new Run(". " + Localization.Loc("It's a hardly maintainable method") + " ")
        { BaselineAlignment = BaselineAlignment.Center });
    }
    else if (codeInsightData.MaintainabilityIndex >= 40 && codeInsightData.MaintainabilityIndex < 70)
    {
      content.Add(new Run(". " + Localization.Loc("It's a partially maintainable method") + " ")
        { BaselineAlignment = BaselineAlignment.Center });
    }
    else
    {
      content.Add(new Run(". " + Localization.Loc("It's an easy maintainable method") + " ")
        { BaselineAlignment = BaselineAlignment.Center });
    }

    content.Add(new Run(" "));
    content.AddRange(GetLineSeparator());

    // Complexity bands: above 25 gives the red flag and "complex", 16 to 25 gives "partially
    // complex", and 15 or below gives "not complex". For example, CC 20 shows the info bar and
    // "partially complex", and CC 26 shows the red flag.
    if (codeInsightData.CC > 25)
      content.AddRange(GetWarnMarker());
    else
      content.AddRange(GetInfoMarker());

    content.Add(new Run(" " + Localization.Loc("The Cyclomatic Complexity is") + " ")
      { BaselineAlignment = BaselineAlignment.Center });
    // The number's colour comes from ColorsManager.GetCCColor, separately from the thresholds used
    // here for the marker and text.
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.CC))
    { Foreground = ColorsManager.GetCCColor(codeInsightData.CC), FontWeight = FontWeight.Bold, BaselineAlignment = BaselineAlignment.Center });

    if (codeInsightData.CC > 25)
    {
      content.Add(new Run(". " + Localization.Loc("It's a complex method") + " ")
        { BaselineAlignment = BaselineAlignment.Center });
    }
    else if (codeInsightData.CC > 15 && codeInsightData.CC <= 25)
    {
      content.Add(new Run(". " + Localization.Loc("It's a partially complex method") + " ")
        { BaselineAlignment = BaselineAlignment.Center });
    }
    else
    {
      content.Add(new Run(". " + Localization.Loc("It's not a complex method") + " ")
        { BaselineAlignment = BaselineAlignment.Center });
    }

    content.Add(new Run(" "));
    content.AddRange(GetLineSeparator());

    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("It has") + " "));
    content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("logical line"), codeInsightData.NbLinesOfCode));
    content.Add(new Run(" " + Localization.Loc("and") + " "));
    content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("comment line"),
      codeInsightData.NbLinesOfComment, Brushes.LightSeaGreen));
    // Methods always get the Check Source link after their line counts. Types get it only through
    // the isType flag of GetSizeInfo.
    content.AddRange(GetSourceLink());
    content.AddRange(GetLineSeparator());
    content.AddRange(GetInfoMarker());
    // The four Halstead counts sit on two indented lines: unique operands and unique operators
    // first, then the total operands and operators.
    content.Add(new Run(" " + Localization.Loc("Halstead metrics") + " "));
    content.Add(new LineBreak());
    content.Add(new Run("    => " + Localization.Loc("Nb Unique Operands") + " = "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.UOperands))
    { FontWeight = FontWeight.Bold });
    content.Add(new Run(", " + Localization.Loc("Nb Unique Operators") + " = "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.UOperators))
    { FontWeight = FontWeight.Bold });
    content.Add(new LineBreak());
    content.Add(new Run("    => " + Localization.Loc("Nb Operands") + " = "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.Operands))
    { FontWeight = FontWeight.Bold });
    content.Add(new Run(", " + Localization.Loc("Nb Operators") + " = "));
    content.Add(new Run(StringHelper.GetFormattedNumber(codeInsightData.Operators))
    { FontWeight = FontWeight.Bold });

    return content;
  }

  /// <summary>
  /// Shared size block for types and containers. The parameter named codeContainer is the metrics
  /// object, and codeElement supplies the kind. Enum value kinds skip the maintainability badge,
  /// its link and the separator. For example, with isType false a namespace gets the line and
  /// comment badges with no source link.
  /// </summary>
  protected List<Inline> GetSizeInfo(NodeBaseProxy codeElement, CodeInsightData codeContainer, bool isType)
  {
    var content = new List<Inline>();
    if ((codeElement.KindOfNode & CodeQLNodeKind.EnumValue) == 0)
    {
      content.AddRange(GetInfoMarker());
      content.Add(
        new Run(" " + Localization.Loc("The Maintainability Index is") + " ")
          { BaselineAlignment = BaselineAlignment.Center });
      content.AddRange(GetMaintainability(codeContainer.MaintainabilityIndex));

      content.Add(new Run(" "));
      content.AddRange(GetMaintainabilityLink());

      content.Add(new Run(" "));
      content.AddRange(GetLineSeparator());
    }

    content.AddRange(GetInfoMarker());
    content.Add(new Run(" " + Localization.Loc("It has") + " "));
    content.AddRange(ControlsHelper
      .GetMetricBadge(Localization.Loc("logical line"), codeContainer.NbLinesOfCode));
    content.Add(new Run(" " + Localization.Loc("and") + " "));
    content.AddRange(ControlsHelper.GetMetricBadge(Localization.Loc("comment line"),
      codeContainer.NbLinesOfComment, Brushes.LightSeaGreen));

    if (isType)
    {
      content.AddRange(GetSourceLink());
    }

    return content;
  }

  /// <summary>
  /// Follows the same pattern as the other list builders. A non-empty list gives the red flag, a
  /// heading, and one link per entry on its own line at indent 20. An empty list gives the success
  /// bar and a "none found" sentence. A null list makes the LINQ Count() call throw
  /// ArgumentNullException.
  /// </summary>
  protected List<Inline> GetMostCoupledMethodsForType(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.MostCoupledMethods;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most highly coupled methods are")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No highly coupled methods found") + " "));
    }

    return content;
  }

  /// <summary>
  /// Reads HardlyMaintainableMethods and uses the same layout as the other type-level lists: a
  /// warning header with links, or the success bar when the list is empty.
  /// </summary>
  protected List<Inline> GetHardlyMaintainableMethodsForType(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.HardlyMaintainableMethods;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most hardly maintainable methods are")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No hardly maintainable methods found") + " "));
    }

    return content;
  }

  /// <summary>
  /// Type-level big-method list. Unlike the container version, the empty message has no extra
  /// trailing space run.
  /// </summary>
  protected List<Inline> GetMostBigMethodsForType(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.MostBigMethods;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most big methods are")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No big methods found") + " "));
    }

    return content;
  }

  /// <summary>
  /// Builds one section header: an icon and bold text inside a bordered panel, 2000 wide and left
  /// aligned, wrapped in an InlineUIContainer. hastop false removes the top border so the first
  /// header does not draw a line above itself. The Name is the label with its spaces removed.
  /// </summary>
  protected InlineUIContainer GetLabel(string label, IImmutableSolidColorBrush brush,
    IImmutableSolidColorBrush borderbrush, IImage bitmap, bool hastop = true)
  {
    // The theme is read once, when the header is built. A missing Application.Current counts as
    // not dark, and the colours picked here stay fixed if the theme changes later.
    bool dark = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;

    var border = new Border
    {
      BorderThickness = hastop ? new Thickness(0, 1, 1, 1) : new Thickness(0, 0, 1, 1),
      Background = dark ? new SolidColorBrush(Color.Parse("#3D3D42")) : new SolidColorBrush(Color.Parse("#f8f8fa")),
      BorderBrush = dark ? new SolidColorBrush(Color.Parse("#5A5A5E")) : new SolidColorBrush(Colors.LightGray),
      Width = 2000,
      HorizontalAlignment = HorizontalAlignment.Left,
      Name = label.Replace(" ", ""),
      Padding = new Thickness(3)
    };

    var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
    var image = new Image { Width = 16, Height = 16, Source = bitmap };
    var textBlock = new TextBlock
    {
      Text = label,
      FontWeight = FontWeight.Bold,
      VerticalAlignment = VerticalAlignment.Center,
      Margin = new Thickness(4, 0, 0, 0),
      Foreground = dark
        ? new SolidColorBrush(Color.Parse("#D4D4D4"))
        : new SolidColorBrush(Colors.Black)
    };

    stackPanel.Children.Add(image);
    stackPanel.Children.Add(textBlock);
    border.Child = stackPanel;

    var inlineUIContainer = new InlineUIContainer { Child = border };

    // Stores the border on the CodeInsight only when the label text exactly equals one of these
    // literals. Callers pass the localized text, so any other text leaves these CodeInsight
    // properties unchanged. A later header with a matching text replaces the stored border.
    if (label == "Debt and Issues")
      m_codeInsight.DebtSection = border;
    else if (label == "Code Implementation")
      m_codeInsight.ImplementationSection = border;
    else if (label == "Code Design")
      m_codeInsight.DesignSection = border;
    else if (label == "Coverage")
      m_codeInsight.CoverageSection = border;
    else if (label == "Diff with baseline")
      m_codeInsight.DiffSection = border;

    return inlineUIContainer;
  }

  /// <summary>
  /// Type-level list of the most complex methods, using the same warning or success layout as the
  /// other lists.
  /// </summary>
  protected List<Inline> GetMostComplexMethodsForType(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    var methods = codeContainer.MostComplexMethods;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most complex methods are")));
      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No complex methods found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// Popular methods get the info bar, not the red flag, when the list is non-empty. The empty case
  /// still shows the success bar.
  /// </summary>
  protected List<Inline> GetMostUsedMethodsForType(CodeInsightData codeContainer)
  {

    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.MostUsedMethods;
    if (methods.Count() > 0)
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("Most popular methods are")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No popular methods found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// Container variant of the coupled-methods list. Unlike the type-level version, an empty list
  /// starts its message on a new line.
  /// </summary>
  protected List<Inline> GetMostCoupledMethods(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.MostCoupledMethods;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most highly coupled methods are")));
      foreach (var item in methods)
      {
       content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.Add(new LineBreak());
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No highly coupled methods found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// Container list of popular methods. An empty list also adds a line break before its success
  /// message.
  /// </summary>
  protected List<Inline> GetMostUsedMethods(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.MostUsedMethods;
    if (methods.Count() > 0)
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("Most popular methods are")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.Add(new LineBreak());
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No popular methods found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// Despite the variable name, the entries are types read from MostNotCohesiveTypes. Each becomes
  /// a link at the list indent.
  /// </summary>
  protected List<Inline> GetNotCohesiveTypes(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.MostNotCohesiveTypes;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most not cohesive types are")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No not cohesive class found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// Container list of the most coupled types. Its empty branch adds a leading line break, like the
  /// other container lists.
  /// </summary>
  protected List<Inline> GetMostCoupledTypes(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();
    List<NodeBaseProxy> methods = codeContainer.MostCoupledTypes;


    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most highly coupled types are")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.Add(new LineBreak());
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No highly coupled types found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// A transparent spacer one pixel high, with a one-pixel top margin, as wide as the separator.
  /// </summary>
  private List<Inline> GetLineReturn()
  {
    var content = new List<Inline>();

    var line = new Border
    {
      Background = Brushes.Transparent,
      Height = 1,
      Width = 2000,
      Margin = new Thickness(0, 1, 0, 0)
    };

    var inlineUIContainer = new InlineUIContainer { Child = line };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// A one-pixel light grey bar 2000 wide, placed inline as a horizontal rule between rows. A fresh
  /// Border is created on every call.
  /// </summary>
  private List<Inline> GetLineSeparator()
  {
    var content = new List<Inline>();

    var line = new Border
    {
      Background = Brushes.LightGray,
      Height = 1,
      Width = 2000
    };

    var inlineUIContainer = new InlineUIContainer { Child = line };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// Green flag icon, 16 by 16. Its margin nudges it down and right so it lines up with the text,
  /// the same as the red flag.
  /// </summary>
  private List<Inline> GetGreenMarker()
  {
    var content = new List<Inline>();

    var image = new Image { Width = 16, Height = 16, Margin = new Thickness(5, 4, 0, 0) };
    image.Source = BitmapManager.GreenFlag;
    var inlineUIContainer = new InlineUIContainer { Child = image };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// Red flag icon used for warnings. It has the same size and margin as the green flag, so the two
  /// can swap without shifting the text.
  /// </summary>
  private List<Inline> GetWarnMarker()
  {
    var content = new List<Inline>();

    var image = new Image { Width = 16, Height = 16, Margin = new Thickness(5, 4, 0, 0) };
    image.Source = BitmapManager.RedFlag;
    var inlineUIContainer = new InlineUIContainer { Child = image };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// Success marker: a sea-green bar 3 wide and 20 high. It has the same shape as the info marker,
  /// which differs only in colour.
  /// </summary>
  private List<Inline> GetSuccessMarker()
  {
    var content = new List<Inline>();
    var line = new Border
    {
      Background = Brushes.LightSeaGreen,
      Height = 20,
      Width = 3,
      Margin = new Thickness(0, 4, 0, 0)
    };

    var inlineUIContainer = new InlineUIContainer { Child = line };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// Info marker: a blue bar 3 wide and 20 high, with a small top margin.
  /// </summary>
  private List<Inline> GetInfoMarker()
  {
    var content = new List<Inline>();

    var line = new Border
    {
      Background = Brushes.Blue,
      Height = 20,
      Width = 3,
      Margin = new Thickness(0, 4, 0, 0)
    };

    var inlineUIContainer = new InlineUIContainer { Child = line };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// Lists MostUsedTypes with the info bar. An empty list starts its message on a new line.
  /// </summary>
  protected List<Inline> GetMostUsedTypes(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> types = codeContainer.MostUsedTypes;
    if (types.Count() > 0)
    {
      content.AddRange(GetInfoMarker());
      content.Add(new Run(" " + Localization.Loc("Most popular types are")));
      foreach (var item in types)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.Add(new LineBreak());
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No popular types found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// Reads MostComplexTypes but labels the list as hardly maintainable types to refactor.
  /// </summary>
  protected List<Inline> GetMostComplexTypes(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    var methods = codeContainer.MostComplexTypes;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most hardly maintainable types to refactor")));
      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No hardly maintainable types found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// Container list of the biggest types, with the warning or success layout.
  /// </summary>
  protected List<Inline> GetMostBigTypes(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();
    List<NodeBaseProxy> methods = codeContainer.MostBigTypes;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most big types")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No big types found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// A clickable text built from a TextBlock. It reacts to PointerPressed rather than a button
  /// Click and calls ActivateSource on the shared CodeInsight. A space run follows so the next
  /// inline does not touch it.
  /// </summary>
  private List<Inline> GetSourceLink()
  {
    var content = new List<Inline>();

    var source = new TextBlock { Text = Localization.Loc("Check Source"), Padding = new Thickness(5, 0, 0, 0) };
    source.Cursor = new Cursor(StandardCursorType.Hand);
    source.VerticalAlignment = VerticalAlignment.Bottom;
    source.Foreground = ColorsManager.CornflowerBlue;
    source.PointerPressed += (sender, args) => m_codeInsight.ActivateSource();

    content.Add(new InlineUIContainer { Child = source });

    content.Add(new Run(" "));
    return content;
  }

  /// <summary>
  /// Has no left padding, because callers put the localized "or" text with spaces in front of it.
  /// </summary>
  private List<Inline> GetCallGraphLink()
  {
    var content = new List<Inline>();

    var source = new TextBlock { Text = Localization.Loc("Check Call Graph"), Padding = new Thickness(0, 0, 0, 0) };
    source.Cursor = new Cursor(StandardCursorType.Hand);
    source.VerticalAlignment = VerticalAlignment.Bottom;
    source.Foreground = ColorsManager.CornflowerBlue;
    source.PointerPressed += (sender, args) => m_codeInsight.ActivateCallGraph();

    content.Add(new InlineUIContainer { Child = source, BaselineAlignment = BaselineAlignment.Bottom });

    content.Add(new Run(" "));
    return content;
  }

  /// <summary>
  /// The node is captured in the handler and its kind is checked at click time. The Application
  /// kind calls ShowIssues, and every other kind calls ActivateIssues.
  /// </summary>
  private List<Inline> GetIssuesLink(NodeBaseProxy codeContainer)
  {
    var content = new List<Inline>();

    var source = new TextBlock
    {
      Text = Localization.Loc("Check Issues"),
      Background = null,
      Padding = new Thickness(5, 0, 0, 0),
      Cursor = new Cursor(StandardCursorType.Hand),
      Foreground = ColorsManager.CornflowerBlue,
      VerticalAlignment = VerticalAlignment.Bottom
    };

    source.PointerPressed += (sender, args) =>
    {
      if (codeContainer.KindOfNode == CodeQLNodeKind.Application)
        m_codeInsight.ShowIssues();
      else
        m_codeInsight.ActivateIssues();
    };

    content.Add(new InlineUIContainer { Child = source });

    content.Add(new Run(" "));
    return content;
  }

  /// <summary>
  /// Unlike most other links, it adds no trailing space run. Callers follow it with " or " and the
  /// call graph link.
  /// </summary>
  private List<Inline> GetDependencyLink()
  {
    var content = new List<Inline>();

    var source = new TextBlock
    {
      Text = Localization.Loc("Check Dependencies"),
      VerticalAlignment = VerticalAlignment.Bottom,
      Padding = new Thickness(5, 0, 0, 0),
      Cursor = new Cursor(StandardCursorType.Hand),
      Foreground = ColorsManager.CornflowerBlue
    };
    source.PointerPressed += (sender, args) => m_codeInsight.ActivateDependencies();
    content.Add(new InlineUIContainer { Child = source, BaselineAlignment = BaselineAlignment.Bottom });

    return content;
  }

  /// <summary>
  /// Vertically centred and bottom-aligned in the text flow. It has no trailing space run, because
  /// GetSizeInfo adds its own space afterwards.
  /// </summary>
  private List<Inline> GetMaintainabilityLink()
  {
    var content = new List<Inline>();

    var source = new TextBlock { Text = Localization.Loc("Check Maintainability"), Padding = new Thickness(5, 0, 0, 0) };
    source.Cursor = new Cursor(StandardCursorType.Hand);
    source.VerticalAlignment = VerticalAlignment.Center;
    source.Foreground = ColorsManager.CornflowerBlue;
    source.PointerPressed += (sender, args) => m_codeInsight.ActivateMaintainability();

    content.Add(new InlineUIContainer { Child = source, BaselineAlignment = BaselineAlignment.Bottom });

    return content;
  }

  /// <summary>
  /// Shown only next to the LCOM line of a type. Clicking it calls ActivateCohesion.
  /// </summary>
  private List<Inline> GetCohesionLink()
  {
    var content = new List<Inline>();

    var source = new TextBlock
    {
      Text = Localization.Loc("Check Cohesion Clusters"),
      VerticalAlignment = VerticalAlignment.Center,
      Background = null,
      Padding = new Thickness(5, 0, 0, 0),
      Cursor = new Cursor(StandardCursorType.Hand),
      Foreground = ColorsManager.CornflowerBlue
    };
    source.PointerPressed += (sender, args) => m_codeInsight.ActivateCohesion();

    content.Add(new InlineUIContainer { Child = source });

    content.Add(new Run(" "));
    return content;
  }

  /// <summary>
  /// Container list of the biggest methods. The heading text differs from the type-level version,
  /// "Most big methods are".
  /// </summary>
  protected List<Inline> GetMostBigMethods(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.MostBigMethods;
    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most big methods")));

      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No big methods found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// Badge showing the maintainability index as plain int text in black on a background from
  /// ColorsManager.GetPercentColor. The description methods reuse it for both types and methods.
  /// </summary>
  private List<Inline> GetMaintainability(int maintainability)
  {
    var content = new List<Inline>();
    var border = new Border
    {
      BorderBrush = Brushes.Black,
      BorderThickness = new Thickness(1),
      Background = ColorsManager.GetPercentColor(maintainability),
      Padding = new Thickness(5)
    };

    var textBlock = new TextBlock
    {
      Text = maintainability.ToString(),
      HorizontalAlignment = HorizontalAlignment.Center,
      FontWeight = FontWeight.Bold,
      Foreground = Brushes.Black
    };

    border.Child = textBlock;
    var inlineUIContainer = new InlineUIContainer { Child = border };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// Fixed-width rating badge. The background and text colours both come from ColorsManager, keyed
  /// by the rating string, and the text is the rating itself.
  /// </summary>
  private List<Inline> GetDebtRating(string rating)
  {
    var content = new List<Inline>();
    var border = new Border
    {
      BorderBrush = Brushes.Black,
      BorderThickness = new Thickness(1),
      Background = ColorsManager.DebtBackColor(rating),
      Padding = new Thickness(2),
      Width = 30
    };

    var textBlock = new TextBlock
    {
      Text = rating,
      HorizontalAlignment = HorizontalAlignment.Center,
      FontWeight = FontWeight.Bold,
      Foreground = ColorsManager.DebtForeColor(rating)
    };

    border.Child = textBlock;
    var inlineUIContainer = new InlineUIContainer { Child = border };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// Builds a link to another code element: an optional line break, an icon chosen by KindOfNode,
  /// and a flat hand-cursor Button showing the name shortened by StringHelper.ReduceString to 100.
  /// margin sets the icon's left indent: 20 by default for list entries, 5 for links inside a
  /// sentence. A null proxy throws when its kind is read.
  /// </summary>
  private List<Inline> GetNodeBaseLink(NodeBaseProxy nodeBaseProxy, bool addLine = true, int margin = 20)
  {
    var content = new List<Inline>();

    if (addLine)
      content.Add(new LineBreak());

    // Create a StackPanel to hold the image and button
    var stackPanel = new StackPanel();
    stackPanel.Orientation = Orientation.Horizontal;

    var img = new Image { Source = BitmapManager.GetBitmap(nodeBaseProxy.KindOfNode) };
    img.Width = 16;
    img.Height = 16;
    img.Margin = new Thickness(margin, 0, 0, 0);

    // Add a clickable Button
    var clickableButton = new Button();
    clickableButton.Content = StringHelper.ReduceString(nodeBaseProxy.Name, 100);
    clickableButton.Background = null;
    clickableButton.BorderBrush = null;
    clickableButton.Padding = new Thickness(0);
    clickableButton.Cursor = new Cursor(StandardCursorType.Hand);
    clickableButton.VerticalAlignment = VerticalAlignment.Center;
    clickableButton.Foreground = ColorsManager.CornflowerBlue;
    clickableButton.Margin = new Thickness(5, 0, 0, 0);
    // The handler reads the Id back from Tag instead of the captured proxy, so whatever Tag holds
    // at click time decides which element SetectCodeElement selects.
    clickableButton.Tag = nodeBaseProxy.Id; // Store the element id as the Tag

    // Event handler for button click
    clickableButton.Click += (sender, args) =>
    {
      object nod = clickableButton.Tag;
      // Converts the Tag back with Convert.ToInt32 and passes null as the second argument.
      m_codeInsight.SetectCodeElement(Convert.ToInt32(nod), null);
    };

    stackPanel.Children.Add(img);
    stackPanel.Children.Add(clickableButton);
    // Add the StackPanel to an InlineUIContainer

    var inlineUIContainer = new InlineUIContainer { Child = stackPanel };
    content.Add(inlineUIContainer);

    return content;
  }

  /// <summary>
  /// Container list of the most complex methods, with refactoring wording in the heading.
  /// </summary>
  protected List<Inline> GetMostComplexMethods(CodeInsightData codeContainer)
  {
    var content = new List<Inline>();

    List<NodeBaseProxy> methods = codeContainer.MostComplexMethods;

    if (methods.Count() > 0)
    {
      content.AddRange(GetWarnMarker());
      content.Add(new Run(" " + Localization.Loc("Most complex methods to refactor")));
      foreach (var item in methods)
      {
        content.AddRange(GetNodeBaseLink(item));
      }
    }
    else
    {
      content.AddRange(GetSuccessMarker());
      content.Add(new Run(" " + Localization.Loc("No complex methods found") + " "));
      content.Add(new Run(" "));
    }

    return content;
  }

  /// <summary>
  /// This draws the methods of the element in five maintainability bands, lowest first, one
  /// coloured column per band, as the type chart of the code insight page does.
  /// </summary>
  public Task DrawMaintainabilityGraph(int m1, int m2, int m3, int m4, int m5, CartesianChart chart)
  {
    // Five paints, one per column, ordered from the lowest band to the highest. The chart keeps
    // these paints through the OnPointMeasured callback.
    var paints = new[]
    {
      new SolidColorPaint(SKColor.Parse("#EC5E69")),
      new SolidColorPaint(SKColor.Parse("#FD832A")),
      new SolidColorPaint(SKColor.Parse("#ffde1a")),
      new SolidColorPaint(SKColor.Parse("#01B969")),
      new SolidColorPaint(SKColor.Parse("#238b45"))
    };
    // The five counts are widened to doubles for the series. For example, m1 = 3, m2 = 0, m3 = 7,
    // m4 = 12 and m5 = 20 give five columns left to right, and the first column, with value 3,
    // gets the first paint.
    chart.Series = new ISeries[]
    {
      new ColumnSeries<double>
      {
        Name = "Methods Count",
        IsVisibleAtLegend = false,
        Values = new double[] { m1, m2, m3, m4, m5 },
      }.OnPointMeasured(point =>
      {
        // A point whose visual is not created yet is skipped. The index modulo the paint count
        // keeps the lookup in range even if more values are added.
        if (point.Visual is null) return;
        point.Visual.Fill = paints[point.Index % paints.Length];
      })
    };
    chart.XAxes = new Axis[]
    {
      new Axis
      {
        // One label per column, in the same order as the values, so the counts m1 to m5 must be
        // passed in band order.
        Labels = new[] { "MI<20", "20<=MI<40", "40<=MI<60", "60<MI<=80", "80<MI<=100" },
        ForceStepToMin = true,
        MinStep = 1
      }
    };
    // All the work is done synchronously before this returns a completed task. The chart must
    // therefore be touched from a thread allowed to update it.
    return Task.CompletedTask;
  }
}
