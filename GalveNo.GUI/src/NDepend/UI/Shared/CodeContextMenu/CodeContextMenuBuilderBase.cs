/*
 * Builds the ordered list of Avalonia MenuItem and Separator objects for a code element's context
 * menu. Build adds fixed view entries chosen from the element's kind flags and the ShownFromGraph
 * argument. InsertQueries then sends the element to one kind-specific GetItemsFor method, which
 * fills per-category buckets that FillListOfItems wraps into submenus. Each item's Tag carries
 * either a MenuAction or a CodeQueryMenu whose query text CreateMenuItem has already filled with
 * names taken from the extended element. Mode flags read from CCApplication choose between file
 * and namespace queries and decide whether any change queries are offered.
 */
namespace NDepend.UI.Shared.CodeContextMenu {
   using System;
   using System.Collections.Generic;
   using System.Diagnostics;
   using Avalonia;
   using Avalonia.Controls;
   using Avalonia.Controls.Shapes;
   using Avalonia.Input;
   using Avalonia.Media;
   using Avalonia.Media.Imaging;
   using Avalonia.Styling;
   using GalveNo;
   using GalveNo.API.CodeModel;
   using GalveNo.API.Localization;
   using GalveNo.CodeModel;
   using GalveNo.GUI.Components;
   using GalveNo.Helpers;
   using static GalveNo.API.Localization.Localization;

   /// <summary>
   /// This class builds the item list for a code element's context menu. The entries depend on the
   /// element's kind, the application mode (C project, physical, comparing) and whether the element
   /// is third-party.
   /// </summary>
   public class CodeContextMenuBuilderBase {
      /// <summary>
      /// This is required non-null. Build reads its kind flags throughout.
      /// </summary>
      protected readonly NodeBaseProxy m_CodeElement;
      /// <summary>
      /// This supplies names, the third-party flag and change status for the queries. It is not
      /// asserted non-null in the constructor.
      /// </summary>
      private ExtendedNodeBase m_ExtendedCodeElement;

      // ie. System.Int32
      public const string FULL_NAME_TAG = "$FullName$";

      // ie. [NProject]A.B
      public const string FULL_NAME_PREFIXED_TAG = "$FullNamePrefixed$";

      // ie. NProject
      public const string FULL_NAME_PROJECT_TAG = "$ProjectNamePrefixed$";

      // We should avoid hard coding like that, but those are used without being translated and localized
      private const string WAS_ADDED_CQL = "WasAdded";
      private const string HAVE_BEEN_ADDED = "have been Added";
      private const string IS_USED_RECENTLY_CQL = "IsUsedRecently";
      private const string IS_USED_RECENTLY = "is used Recently";

      /// <summary>
      /// These captions are localized once per builder instance, when it is constructed.
      /// </summary>
      public string SHOW_ON_DEPENDENCY_GRAPH = Localization.Loc("Show on Dependency Graph");
      public string SHOW_ON_SUMMARY = Localization.Loc("Show Summary");
      /// <summary>
      /// KEEP_ONLY_USED, KEEP_ONLY_USINGME and KEEP_ONLY_USINGME_USED are the three captions Build
      /// shows in place of the show and append entries when ShownFromGraph is true. They are the
      /// only captions whose choice depends on that argument.
      /// </summary>
      public string KEEP_ONLY_USED = Localization.Loc("Keep only what I use");
      public string KEEP_ONLY_USINGME = Localization.Loc("Keep only what using me");
      public string KEEP_ONLY_USINGME_USED = Localization.Loc("Keep only what used and using me");
      /// <summary>
      /// APPEND_TO_DEPENDENCY_GRAPH and APPEND_ALL_TO_DEPENDENCY_GRAPH caption the two append
      /// entries, both in Build and in InsertOpenOnDependencyMatrixGraph. These are public,
      /// non-readonly instance fields, so a caller or subclass can assign a different caption
      /// before calling Build. Build reads the field when it runs, not when the builder is
      /// constructed.
      /// </summary>
      public string APPEND_TO_DEPENDENCY_GRAPH = Localization.Loc("Append it to  Graph");
      public string APPEND_ALL_TO_DEPENDENCY_GRAPH = Localization.Loc("Append it with its dependencies");
      /// <summary>
      /// Build and InsertMatrixMenu both use this caption, and both pair it with
      /// MenuAction.ViewInternalDependenciesMatrix rather than an action named after showing.
      /// </summary>
      public string SHOW_ON_DEPENDENCY_MATRIX = Localization.Loc("Show on Dependency Matrix");
      /// <summary>
      /// Unlike its neighbours this caption is protected, so only this class and its subclasses can
      /// read or replace it. No method here puts it on an item.
      /// </summary>
      protected string OPEN_SOURCEFILE_DECL = Localization.Loc("Open Source File Decl");
      public string OPEN_VISUALNDEPEND_DECL = Localization.Loc("Go to VisualIxlaVel");
      public string OPEN_REFLECTOR_DECL = Localization.Loc("Go to Reflector");
      public string DISASSEMBLE_WITH_REFLECTOR = Localization.Loc("Disassemble with Reflector");
      public string DISASSEMBLE_AND_COMPARE_WITH_REFLECTOR = Localization.Loc("Compare Older and Newer Versions Disassembled with Reflector");
      public string NDEPEND_MENU_TEXT = Localization.Loc("IxlaVel");
      /// <summary>
      /// Build pairs this caption with MenuAction.OpenNewerSourceFileDecl, and only for kinds
      /// carrying the _Type, _Field or _Method flag.
      /// </summary>
      public string OPEN_NEWER_SOURCE_DECL = Localization.Loc("Open Source in IDE");
      public string COMPARE_SOURCE_DECL = Localization.Loc("Diff Source");
      /// <summary>
      /// InsertAtBeginning uses this caption for the CompareSourceFileVersions entry. Build adds
      /// that entry for every kind that reaches its normal path, with or without a loaded
      /// comparison.
      /// </summary>
      public string REVIEW_DIFF_SINCE_BASELINE = Localization.Loc("Review Diff since Baseline");
      public string GO_TO_METHOD_RETURN_TYPE = Localization.Loc("Go to Method Return Type");
      public string GO_TO_FIELD_TYPE = Localization.Loc("Go to Field Type");

      public string COPY_NAME_TO_CLIPBOARD = Localization.Loc("Copy Name to Clipboard");
      /// <summary>
      /// Build adds the Code Insight entry, with MenuAction.ShowInCodeInsight, after the
      /// method-only prompt builder and before the baseline diff entry.
      /// </summary>
      public string SHOW_CODEINSIGHT = Localization.Loc("Show on Code Insight");

      /// <summary>
      /// Used on two paths: the fixed issue menu and the open-source entries of types, fields and
      /// methods. Both pair it with MenuAction.OpenSourceInIxlaVel and the s_ImageFile icon.
      /// </summary>
      public string OPEN_IN_IXLAVEL = Localization.Loc("Open source in IxlaVel");
      public string VIEW_INTERNAL_DEPENDENCIES_MATRIX = Localization.Loc("View Internal Dependencies on Matrix");
      public string VIEW_INTERNAL_DEPENDENCIES_MATRIX_CYCLES = Localization.Loc("View Internal Dependency Cycles on Matrix");
      public string VIEW_PARENT_ON_DEPENDENCIES_MATRIX = Localization.Loc("View on Dependency Matrix");
      public string VIEW_FRAMEWORK_ON_DEPENDENCIES_MATRIX = Localization.Loc("View Who is Using Me on Dependency Matrix");
      public string VIEW_INTERNAL_DEPENDENCIES_GRAPH = Localization.Loc("View Internal Dependencies on Graph");
      public string VIEW_INTERNAL_DEPENDENCIES_GRAPH_CYCLES = Localization.Loc("View Internal Dependency Cycles on Graph");
      public string VIEW_PARENT_ON_DEPENDENCIES_GRAPH = Localization.Loc("View on Graph");
      public string VIEW_FRAMEWORK_ON_DEPENDENCIES_GRAPH = Localization.Loc("View Who is Using Me on Graph");
      /// <summary>
      /// The two header-copy captions appear only inside InsertMatrixMenu, where they are paired
      /// with CopyToMatrixHeaderH and CopyToMatrixHeaderV respectively.
      /// </summary>
      public string COPY_TO_HORIZONTAL_HEADER = Localization.Loc("Copy to Matrix Columns");
      public string COPY_TO_VERTICAL_HEADER = Localization.Loc("Copy to Matrix Rows");
      public string CENTER_NODE_ON_TREEMAP = Localization.Loc("Center Me in Metric View");
      public string RESET_TREEMAP_WITH_ME = Localization.Loc("Reset Metric View with Me Only");
      public string REBASE_SOURCE_FILES = Localization.Loc("Rebase Source Files");

      /// <summary>
      /// The SELECT_ captions head the query submenus. InsertQueries passes each one to
      /// FillListOfItems together with its bucket, for example SELECT_T with the type queries and
      /// SELECT_Modules with the module queries. A caption whose bucket is empty never reaches the
      /// screen.
      /// </summary>
      public string SELECT_I = Localization.Loc("Select Issues …");
      public string SELECT_A = Localization.Loc("Select Projects …");
      public string SELECT_N = Localization.Loc("Select Namespaces …");
      public string SELECT_Modules = Localization.Loc("Select Modules …");
      public string SELECT_T = Localization.Loc("Select Types …");
      public string SELECT_M = Localization.Loc("Select Methods …");
      public string SELECT_F = Localization.Loc("Select Fields …");
      public string SELECT_Files = Localization.Loc("Select Files …");
      /// <summary>
      /// This caption heads the change-query submenu. InsertQueries adds it before every other
      /// query submenu, but only when at least one change query was built.
      /// </summary>
      public string WHAT_WAS_CHANGED = Localization.Loc("What Was Changed?");

      /// <summary>
      /// The element is asserted only in debug builds. The extended element is stored unchecked.
      /// </summary>
      public CodeContextMenuBuilderBase(NodeBaseProxy codeElement, ExtendedNodeBase extendedCodeElement) {
         // Only the code element is checked. Build and every Insert step read its KindOfNode, so
         // in a release build, where Debug.Assert is compiled out, a null element surfaces as a
         // NullReferenceException at the first flag test.
         Debug.Assert(codeElement != null);
         m_CodeElement = codeElement;
         // The extended element is read only when a query item is built and by the third-party and
         // change checks. The issue path and the exact _GlobalSourceFile path in Build read none
         // of its members, so a builder made for those kinds works without it.
         m_ExtendedCodeElement = extendedCodeElement;
      }

      /// <summary>
      /// This makes a parent or submenu item with no action in its Tag.
      /// </summary>
      private MenuItem CreateMenuItem(Bitmap icon, string header, bool bold = false) {
         // No Tag is set, so this item carries no action of its own. FillListOfItems,
         // InsertPromptEngeneering, InsertOpenOnDependencyMatrixGraph and InsertMatrixMenu use it
         // as a parent and add their children through its Items collection.
         var item = new MenuItem { Header = header };
         // Each item gets a new Image control sized 16 by 16, while the Bitmap itself comes from
         // the shared static fields. An Avalonia control can have only one visual parent, so the
         // controls cannot be shared between items even though the bitmaps are.
         item.Icon = new Avalonia.Controls.Image { Source = icon, Width = 16, Height = 16 };
         // The bold flag defaults to false, and no call in this class passes true, so items built
         // here are drawn at normal weight.
         item.FontWeight = bold ? FontWeight.Bold : FontWeight.Normal;
         return item;
      }

      /// <summary>
      /// The MenuAction in Tag tells the handler which command to run.
      /// </summary>
      private MenuItem CreateMenuItem(Bitmap icon, string header, MenuAction menuAction, bool bold = false) {
         // This differs from the header-only overload only in setting Tag to the MenuAction. The
         // handler reads Tag to find the command, so a leaf item built with the other overload
         // would carry no command.
         var item = new MenuItem { Header = header, Tag = menuAction };
         item.Icon = new Avalonia.Controls.Image { Source = icon, Width = 16, Height = 16 };
         item.FontWeight = bold ? FontWeight.Bold : FontWeight.Normal;
         return item;
      }

      /// <summary>
      /// Fills the query's placeholders with this element's names when the item is built, so every
      /// query is fixed text by the time it is run. No tag is a substring of another ("$FullName$"
      /// stops at the closing "$" before "Prefixed"), so the three replacements do not affect each
      /// other and their order does not matter. m_ExtendedCodeElement is dereferenced here and is
      /// not checked in the constructor, so any caller that builds query items needs a non-null
      /// extended element. Example: with FullName "System.Int32", the query text
      /// a.IsUsing("$FullName$") becomes a.IsUsing("System.Int32").
      /// </summary>
      private MenuItem CreateMenuItem(Bitmap icon, CodeQueryMenuKind kind, string header, string query) {
         // A new CodeQueryMenu is made for each item, so each entry owns its own query text and
         // action and changing one entry's object affects no other entry.
         var cqMenu = new CodeQueryMenu();
         // string.Replace returns a new string and replaces every occurrence, so a query that
         // names the element twice has both occurrences filled. A query with no tag, such as the
         // application-wide rankings, passes through unchanged, although FullName is still read
         // from the extended element.
         query = query.Replace(FULL_NAME_TAG, m_ExtendedCodeElement.FullName);
         query = query.Replace(FULL_NAME_PREFIXED_TAG, m_ExtendedCodeElement.FullNameWithPrefix);
         // The project tag is filled from ProjectName. For example, with ProjectName "Core" the
         // text f.Project.FullName == "$ProjectNamePrefixed$" becomes f.Project.FullName ==
         // "Core", and "A".FromProject("$ProjectNamePrefixed$") becomes "A".FromProject("Core").
         query = query.Replace(FULL_NAME_PROJECT_TAG, m_ExtendedCodeElement.ProjectName);
         // The query is stored after all three substitutions, so the object handed to the handler
         // holds final text with none of these three tags left in it.
         cqMenu.Query = query;
         // Every query item carries the same ExecuteCodeQuery action. What distinguishes one query
         // item from another is only the query text stored above.
         cqMenu.MenuAction = MenuAction.ExecuteCodeQuery;

         // Tag holds the CodeQueryMenu, so the handler reads its query and runs ExecuteCodeQuery.
         // Query items do not set FontWeight and keep the default.
         var item = new MenuItem { Header = header, Tag = cqMenu };
         // The same 16 by 16 icon wrapper is used here as in the other two overloads, so query
         // items line up with the action items in the same menu.
         item.Icon = new Avalonia.Controls.Image { Source = icon, Width = 16, Height = 16 };
         return item;
      }

      /// <summary>
      /// Order of the result: prompt builder (methods only), Code Insight, baseline diff,
      /// open-source entries, graph entries, matrix, separator, query submenus.
      /// </summary>
      public IList<object> Build(bool ShownFromGraph = false) {
         // Build can run long after construction, and it repeats the constructor's check because
         // every branch below reads KindOfNode.
         Debug.Assert(m_CodeElement != null);

         // The list holds both MenuItem and Separator objects, so its element type is object.
         // Callers receive the entries in display order.
         IList<object> list = new List<object>();

         // Issue nodes match if either severity flag is set. They get a short fixed menu, and the
         // early return keeps all the code-element entries and queries out of it.
         if ((m_CodeElement.KindOfNode & (KindOfElement.Issue_Warning | KindOfElement.Issue_Error)) != 0) {
            // This prompt entry reuses MenuAction.Resolve, the same action as the Resolve Issues
            // child of the Prompt Builder submenu, but shows it at top level with the
            // high-severity icon.
            list.Add(CreateMenuItem(BitmapManager.Severity_High, Localization.Loc("AI prompt to fix issue"), MenuAction.Resolve));
            // Issue nodes get the open-source entry with the same caption and action that types,
            // fields and methods get further down.
            list.Add(CreateMenuItem(s_ImageFile, OPEN_IN_IXLAVEL, MenuAction.OpenSourceInIxlaVel));
            // IgnoreIssues and GoToRule appear only on this issue path. No other kind of node
            // receives them.
            list.Add(CreateMenuItem(BitmapManager.Remove, Localization.Loc("Ignore all the issues of the same kind"), MenuAction.IgnoreIssues));
            list.Add(CreateMenuItem(BitmapManager.Settings, Localization.Loc("Go to its rule setting"), MenuAction.GoToRule));
            // An issue kind is not GlobalSource, so InsertOpenWithOtherTools goes on to its
            // declaration step rather than returning early.
            InsertOpenWithOtherTools(list);
            // Returning here also skips InsertQueries, so an issue node gets no query submenus and
            // never causes m_ExtendedCodeElement to be read.
            return list;
         }

         // Only an exact _GlobalSourceFile match gets an empty menu. A kind that has this flag
         // combined with others falls through to the normal menu.
         if (m_CodeElement.KindOfNode == KindOfElement._GlobalSourceFile) {
            // The empty list is returned as it is, so callers receive a menu with zero entries
            // rather than null and must handle an empty result.
            return list;
         }

         // Prompt-builder entries are offered only for kinds that carry the _Method flag.
         if ((m_CodeElement.KindOfNode & KindOfElement._Method) != 0) {
            // Because this runs before the Code Insight entry, the Prompt Builder submenu is the
            // first entry for methods. A subclass that overrides InsertPromptEngeneering changes
            // only this slot and leaves the rest of the order intact.
            InsertPromptEngeneering(list);
         }

         // Code Insight is added for every kind that passes the two early returns, so it is the
         // first entry for non-method kinds and the second for methods.
         list.Add(CreateMenuItem(BitmapManager.Insight, SHOW_CODEINSIGHT, MenuAction.ShowInCodeInsight));
         {
            // These braces only group the steps inside them and add no condition. The baseline
            // diff entry is therefore added for every kind reaching this point.
            InsertAtBeginning(list);
            // This separator divides the Code Insight and diff entries from the source entries and
            // graph actions that follow.
            list.Add(new Separator());
            // The open-source entries need a declaration, so they are limited to types, fields and
            // methods.
            if ((m_CodeElement.KindOfNode & KindOfElement._Type) != 0
               || (m_CodeElement.KindOfNode & KindOfElement._Field) != 0
               || (m_CodeElement.KindOfNode & KindOfElement._Method) != 0) {
               // The two source entries share the s_ImageFile icon and differ only in caption and
               // action: one opens the source in the application, the other uses
               // OpenNewerSourceFileDecl.
               list.Add(CreateMenuItem(s_ImageFile, OPEN_IN_IXLAVEL, MenuAction.OpenSourceInIxlaVel));
               list.Add(CreateMenuItem(s_ImageFile, OPEN_NEWER_SOURCE_DECL, MenuAction.OpenNewerSourceFileDecl));
            }
            // This runs for every kind reaching this point, not only for those that got the source
            // entries above. Anything it adds follows those entries, and it stops at once for
            // GlobalSource.
            InsertOpenWithOtherTools(list);
         }
         // When the menu is opened from the graph, showing or appending the node there would
         // duplicate what is already displayed. The graph gets the three "keep only" filters
         // instead.
         if (!ShownFromGraph) {
            // Example: a type with ShownFromGraph left at its default false gets Show, Append and
            // Append-with-dependencies. The same type with ShownFromGraph true gets the three
            // keep-only filters instead.
            list.Add(CreateMenuItem(s_ImageGraph, SHOW_ON_DEPENDENCY_GRAPH, MenuAction.FocusOnANodeInGraph));
            // Both append entries use the same icon and differ only in their actions,
            // AppendANodeToGraph and AppendANodeWithDepsToGraph.
            list.Add(CreateMenuItem(s_ImageAppendToGraph, APPEND_TO_DEPENDENCY_GRAPH, MenuAction.AppendANodeToGraph));
            list.Add(CreateMenuItem(s_ImageAppendToGraph, APPEND_ALL_TO_DEPENDENCY_GRAPH, MenuAction.AppendANodeWithDepsToGraph));
         }
         else {
            // The filters run from the widest, keeping callers and callees together, to the two
            // single-direction ones. Each filter uses the matching who-uses icon from
            // BitmapManager.
            list.Add(CreateMenuItem(BitmapManager.WhoIUseIndirectly, KEEP_ONLY_USINGME_USED, MenuAction.FocusOnAllCallsInGraph));
            list.Add(CreateMenuItem(BitmapManager.WhoIUseDirectly, KEEP_ONLY_USED, MenuAction.FocusOnUsedInGraph));
            list.Add(CreateMenuItem(BitmapManager.WhoIsUsingMeDirectly, KEEP_ONLY_USINGME, MenuAction.FocusOnUsingMeInGraph));
         }
         // The matrix entry is kept for container kinds only. Methods and fields are excluded.
         if ((m_CodeElement.KindOfNode & KindOfElement._Method) == 0
            && (m_CodeElement.KindOfNode & (KindOfElement._Field)) == 0
            ) {
            // Example: for a namespace neither _Method nor _Field is set, so the matrix entry is
            // added. For a method the first test fails, and the entry is skipped.
            list.Add(CreateMenuItem(s_ImageMatrix, SHOW_ON_DEPENDENCY_MATRIX, MenuAction.ViewInternalDependenciesMatrix));
         }
         // The separator comes before the query submenus so that view actions and queries stay
         // visually apart.
         InsertCenterNodeOnTreemap(list);
         // In the base class, a kind for which InsertQueries builds nothing, such as a plain
         // module outside C-project and physical mode, ends its menu with the separator added just
         // before.
         InsertQueries(list);
         // Nothing here keeps a reference to the list. A new list is built on each call, so the
         // caller owns the result.
         return list;
      }

      /// <summary>
      /// This adds the baseline-diff entry at the end of the list as it stands when called. It is
      /// "beginning" only in the sense that Build calls it early.
      /// </summary>
      protected void InsertAtBeginning(IList<object> list) {
         // Despite the name, this appends to whatever the list already holds. Build calls it after
         // the Code Insight entry.
         Debug.Assert(list != null);

         // No comparison check is made here, so the baseline diff entry appears even when
         // IsComparing is false, unlike the query-based change entries.
         list.Add(CreateMenuItem(s_ImageDiff, REVIEW_DIFF_SINCE_BASELINE, MenuAction.CompareSourceFileVersions));
      }

      /// <summary>
      /// Build calls this on both the issue path and the normal path. It is the one place where the
      /// application root is kept out of the declaration step.
      /// </summary>
      protected void InsertOpenWithOtherTools(IList<object> list) {
         Debug.Assert(list != null);
         // The application root has no source to open.
         if (m_CodeElement.KindOfNode == KindOfElement.GlobalSource)
            return;

         InsertOpenSourceFileDeclaration(list);
      }

      private void InsertOpenSourceFileDeclaration(ICollection<object> list) {
         Debug.Assert(list != null);
      }

      /// <summary>
      /// This is virtual so subclasses can change the AI prompt entries. The base offers five
      /// actions in one submenu.
      /// </summary>
      protected virtual void InsertPromptEngeneering(IList<object> list) {
         // The parent is made with the header-only overload, so it carries no action. Each of its
         // five children carries one MenuAction, and the caller's list receives only the parent.
         var item = CreateMenuItem(s_ImagePrompt, Localization.Loc("Prompt Builder"));
         item.Items.Add(CreateMenuItem(s_ImageUnderstand, Localization.Loc("Understand"), MenuAction.Understand));
         item.Items.Add(CreateMenuItem(s_ImageRefactoring, Localization.Loc("Refactor"), MenuAction.Refactor));
         // Resolve here is the same action as the issue menu's prompt entry, and it also uses the
         // high-severity icon.
         item.Items.Add(CreateMenuItem(BitmapManager.Severity_High, Localization.Loc("Resolve Issues"), MenuAction.Resolve));
         item.Items.Add(CreateMenuItem(BitmapManager.Help, Localization.Loc("Document"), MenuAction.Document));
         item.Items.Add(CreateMenuItem(BitmapManager.Testing, Localization.Loc("Test"), MenuAction.Test));
         list.Add(item);
      }

      protected virtual void InsertOpenOnDependencyMatrixGraph(IList<object> list) {
         // This groups the graph actions under a single Dependency Graph parent, whereas Build
         // adds its graph entries at top level.
         var item = CreateMenuItem(s_ImageGraph, Localization.Loc("Dependency Graph"));
         item.Items.Add(CreateMenuItem(s_ImageGraph, SHOW_ON_DEPENDENCY_GRAPH, MenuAction.FocusOnANodeInGraph));
         item.Items.Add(CreateMenuItem(s_ImageAppendToGraph, APPEND_TO_DEPENDENCY_GRAPH, MenuAction.AppendANodeToGraph));
         item.Items.Add(CreateMenuItem(s_ImageAppendToGraph, APPEND_ALL_TO_DEPENDENCY_GRAPH, MenuAction.AppendANodeToGraph));
         list.Add(item);
      }

      protected virtual void InsertMatrixMenu(IList<object> list) {
         // This parent caption is passed as a literal and not through Loc, unlike the three child
         // captions, which come from the localized fields.
         var item = CreateMenuItem(s_ImageMatrix, "Dependency Matrix");
         item.Items.Add(CreateMenuItem(s_ImageMatrix, SHOW_ON_DEPENDENCY_MATRIX, MenuAction.ViewInternalDependenciesMatrix));
         item.Items.Add(CreateMenuItem(s_ImageExportToMatrixH, COPY_TO_HORIZONTAL_HEADER, MenuAction.CopyToMatrixHeaderH));
         item.Items.Add(CreateMenuItem(s_ImageExportToMatrixV, COPY_TO_VERTICAL_HEADER, MenuAction.CopyToMatrixHeaderV));
         list.Add(item);
      }

      /// <summary>
      /// The base adds only a separator. Subclasses can override this to add treemap entries.
      /// </summary>
      protected virtual void InsertCenterNodeOnTreemap(IList<object> list) {
         // An override that adds treemap entries but leaves out this separator places the query
         // submenus directly after those entries.
         list.Add(new Separator());
      }

      /// <summary>
      /// Builds every query submenu for the element. It picks one element-specific branch, adds the
      /// issue queries for all kinds, and then hands each bucket to FillListOfItems in a fixed
      /// order.
      /// </summary>
      private void InsertQueries(IList<object> list) {
         // Nine buckets are filled independently and combined only at the end. Each bucket holds
         // the MenuItem and Separator objects for one submenu.
         var listWhatWasChanged = new List<object>();
         var listA = new List<object>();
         var listModules = new List<object>();
         var listN = new List<object>();
         var listFiles = new List<object>();
         var listT = new List<object>();
         var listM = new List<object>();
         var listF = new List<object>();
         var listI = new List<object>();

         // The branches are tested in order and only the first match applies. Module kinds that
         // also carry the Modules flag are therefore handled as namespaces, not by the Module
         // branch further down.
         var kindOfCodeElement = m_CodeElement.KindOfNode;
         // Only the exact GlobalSource kind gets the application-wide rankings, whose texts
         // contain no placeholder.
         if (kindOfCodeElement == KindOfElement.GlobalSource) {
            GetItemsForApplication(listA, listN, listFiles, listT, listM, listWhatWasChanged);
         }
         else if ((kindOfCodeElement & KindOfElement.Project) != 0) {

            // Any kind that carries the Project flag stops here, before the namespace and type
            // tests, so a kind that combines Project with other flags is handled as a project.
            GetItemsForAssembly(listA, listModules, listN, listT, listM, listF, listFiles, listWhatWasChanged);
         }
         else if (kindOfCodeElement == KindOfElement.Namespace ||
                  (kindOfCodeElement & KindOfElement.Modules) > 0) {

            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               if (!m_ExtendedCodeElement.FullName.Contains("/*")) {
                  GetItemsForNamespaceOrNamespaceContainer(listA, listModules, listN, listT, listM, listF, listFiles, listWhatWasChanged);
               }
            }
            else {
               GetItemsForNamespaceOrNamespaceContainer(listA, listModules, listN, listT, listM, listF, listFiles, listWhatWasChanged);
            }
         }
         else if (kindOfCodeElement == KindOfElement.Module ||
                  (kindOfCodeElement & KindOfElement.Module_IL) > 0) {
            // A plain module gets the namespace query set only in C-project or physical mode.
            // Otherwise this branch adds nothing, and because GetItemsForIssues also returns early
            // for modules, such a module shows no query submenus at all.
            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               GetItemsForNamespaceOrNamespaceContainer(listA, listModules, listN, listT, listM, listF, listFiles, listWhatWasChanged);
            }
         }
         else if ((kindOfCodeElement & KindOfElement._Type) > 0) {

            // Types are tested before methods and fields, so a kind that has both _Type and
            // _Method set takes the type queries.
            GetItemsForType(listA, listModules, listN, listT, listM, listF, listFiles, listWhatWasChanged);
         }
         else if ((kindOfCodeElement & (KindOfElement._Method)) > 0) {

            // GetItemsForMethod receives no change bucket, so listWhatWasChanged stays empty for
            // methods and their What Was Changed submenu is skipped.
            GetItemsForMethod(listA, listModules, listN, listT, listM, listF, listFiles);
         }
         else if ((kindOfCodeElement & KindOfElement._Field) > 0) {

            // Fields fill only four buckets. Modules, files and fields stay empty, so those
            // submenus never appear for a field.
            GetItemsForField(listA, listN, listT, listM);
         }

         // Issue queries are built for every kind, independent of the branch above, and
         // GetItemsForIssues itself excludes modules.
         GetItemsForIssues(listI, kindOfCodeElement);

         // This call order sets the order of the submenus on screen. A list left empty adds
         // nothing, because FillListOfItems skips it.
         FillListOfItems(list, listWhatWasChanged, WHAT_WAS_CHANGED, BitmapManager.Diff);
         FillListOfItems(list, listI, SELECT_I, BitmapManager.Warning);
         FillListOfItems(list, listA, SELECT_A, BitmapManager.NodeIcon_Assembly);
         FillListOfItems(list, listModules, SELECT_Modules, BitmapManager.Module);
         // The Namespaces and Files submenus are mutually exclusive. In C-project or physical
         // mode, namespace items may have been built into listN but they are not shown.
         if (!CCApplication.GetInstance().IsCProject && !CCApplication.GetInstance().IsPhysical)
            FillListOfItems(list, listN, SELECT_N, BitmapManager.NodeIcon_Namespace);
         else
            FillListOfItems(list, listFiles, SELECT_Files, BitmapManager.File);
         FillListOfItems(list, listT, SELECT_T, BitmapManager.NodeIcon_ClassPublic);
         FillListOfItems(list, listM, SELECT_M, BitmapManager.NodeIcon_MethodPublic);
         FillListOfItems(list, listF, SELECT_F, BitmapManager.NodeIcon_FieldPublic);
      }

      /// <summary>
      /// This wraps a group of items in one submenu. An empty group adds nothing, so a kind without
      /// queries of a sort shows no empty popup.
      /// </summary>
      private void FillListOfItems(IList<object> list, List<object> menus, string popupCaption, Bitmap popupImage) {
         // Both lists are required. The caller's list receives at most one parent item from each
         // call.
         Debug.Assert(list != null);
         Debug.Assert(menus != null);
         // Example: a field leaves listModules empty, so no Modules parent is made, while its
         // listA holding two items gets a Select Projects parent containing both.
         if (menus.Count == 0)
            return;

         // The parent is built with the header-only overload, so it carries the popup caption and
         // image but no action.
         var item = CreateMenuItem(popupImage, popupCaption);
         foreach (var menu in menus) {
            // Items move across in list order, separators included, so the submenu shows them
            // exactly as the GetItemsFor method arranged them.
            item.Items.Add(menu);
         }
         list.Add(item);
      }

      /// <summary>
      /// These are application-wide rankings and are not tied to the selected element. Each query
      /// keeps the top 50 rows, so large code bases still return a short list.
      /// </summary>
      private void GetItemsForApplication(List<object> listA,
                                          List<object> listN,
                                          List<object> listFiles,
                                          List<object> listT,
                                          List<object> listM,
                                          List<object> listWhatWasChanged) {
         // A secondary key breaks ties among equal primary values. For example, methods with the
         // same MethodRank are then ordered by MethodCa ascending.
         listM.AddRange(new[] {
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyMethodMostPopular,
                           Localization.Loc("CodeQuery.MostPopularWithHighestMethodRank"),
@"from m in Methods
              orderby m.MethodRank descending, m.MethodCa
              select m
              take 50"),
                  CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyMethodBiggestLoC,
                           Localization.Loc("CodeQuery.BiggestWithHighestNumberOfLinesOfCode"),
                           @"from m in Methods
              orderby m.NbLinesOfCode descending
              select m
              take 50"),
               CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyMethodBiggestILInst,
                           Localization.Loc("CodeQuery.BiggestWithHighestNumberOfILInstructions"),
                           @"from m in Methods
              orderby m.NbILInstructions descending
              select m
              take 50"),
               CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyMethodHighestNumberOfParameters,
                           Localization.Loc("CodeQuery.WithHighestNumberOfParameters"),
                           @"from m in Methods
              orderby m.NbParameters descending
              select m
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyMethodHighestNumberOfVariables,
                           Localization.Loc("CodeQuery.WithHighestNumberOfVariables"),
                           @"from m in Methods
              orderby m.NbVariables descending
              select m
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyMethodHighestCC,
                           Localization.Loc("CodeQuery.MostComplexWithHighestCyclomaticComplexity"),
                           @"from m in Methods
              orderby m.ILCyclomaticComplexity descending, m.CyclomaticComplexity descending
              select m
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyMethodHighestNestingDepth,
                           Localization.Loc("CodeQuery.WithHighestNestingDepth"),
                           @"from m in Methods
              orderby m.ILNestingDepth descending
              select m
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyMethodHighestPercentageCoverage,
                           Localization.Loc("CodeQuery.WithHighestPercentageCoverageByTests"),
                           @"from m in Methods
              where !m.IsExcludedFromCoverage
              orderby m.PercentageCoverage descending, m.NbLinesOfCodeCovered, m.NbLinesOfCodeNotCovered
              select m
              take 50")
         });

         // The type rankings follow the method rankings, with TypeRank and TypeCa in place of
         // their method counterparts, and add orderings by children, inheritance depth, member
         // counts, level and coupling. None of these texts contains a placeholder.
         listT.AddRange(new[] {
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeMostPopular,
                           Localization.Loc("CodeQuery.MostPopularWithHighestTypeRank"),
                           @"from t in Types
              orderby t.TypeRank descending, t.TypeCa
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeBiggestLoC,
                           Localization.Loc("CodeQuery.BiggestTypeWithHighestNumberOfLinesOfCode"),
                           @"from t in Types
              orderby t.NbLinesOfCode descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeBiggestILInst,
                           Localization.Loc("CodeQuery.BiggestTypeWithHighestNumberOfILInstructions"),
                           @"from t in Types
              orderby t.NbILInstructions descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeWithMostChildren,
                           Localization.Loc("CodeQuery.WithMostChildrenClasses"),
                           @"from t in Types
              orderby t.NbChildren descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeHighestDepthOfInheritance,
                           Localization.Loc("CodeQuery.WithHighestDepthOfInheritance"),
                           @"from t in Types
              orderby t.DepthOfInheritance descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeWithMostMethod,
                           Localization.Loc("CodeQuery.WithMostMethods"),
                           @"from t in Types
              orderby t.NbMethods descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeWithMostField,
                           Localization.Loc("CodeQuery.WithMostFields"),
                           @"from t in Types
              orderby t.NbFields descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeHighestLevel,
                           Localization.Loc("CodeQuery.WithHighestLevel"),
                           @"from t in Types
              orderby t.TypeLevel descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeUsingMost,
                           Localization.Loc("CodeQuery.ThatUseManyOtherTypes"),
                           @"from t in Types
              orderby t.TypeCe descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeMostUsed,
                           Localization.Loc("CodeQuery.MostUsed"),
                           @"from t in Types
              orderby t.TypeCa descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeHighestCC,
                           Localization.Loc("CodeQuery.MostComplexWithHighestILCyclomaticComplexity"),
                           @"from t in Types
              orderby t.ILCyclomaticComplexity descending
              select t
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyTypeHighestPercentageCoverage,
                           Localization.Loc("CodeQuery.WithHighestPercentageCoverageByTests"),
                           @"from t in Types
              where !t.IsExcludedFromCoverage
              orderby t.PercentageCoverage descending, t.NbLinesOfCodeCovered, t.NbLinesOfCodeNotCovered
              select t
              take 50")
         });

         // Namespace rankings are built in every mode, but InsertQueries shows the Namespaces
         // submenu only outside C-project and physical mode.
         listN.AddRange(new[] {
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceBiggestLoC,
                           Localization.Loc("CodeQuery.NamespaceBiggestWithHighestNumberOfLinesOfCode"),
                           @"from n in Namespaces
              orderby n.NbLinesOfCode descending
              select n
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceBiggestILInst,
                           Localization.Loc("CodeQuery.NamespaceBiggestWithHighestNumberOfILInstructions"),
                           @"from n in Namespaces
              orderby n.NbILInstructions descending
              select n
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceWithMostMethod,
                           Localization.Loc("CodeQuery.NamespaceWithMostMethods"),
                           @"from n in Namespaces
              orderby n.NbMethods descending
              select n
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceWithMostType,
                           Localization.Loc("CodeQuery.NamespaceWithMostTypes"),
                           @"from n in Namespaces
              orderby n.NbTypes descending
              select n
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceHighestLevel,
                           Localization.Loc("CodeQuery.NamespaceWithHighestLevel"),
                           @"from n in Namespaces
              orderby n.NamespaceLevel descending
              select n
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceHighestPercentageCoverage,
                           Localization.Loc("CodeQuery.NamespaceWithHighestPercentageCoverageByTests"),
                           @"from n in Namespaces
              where !n.IsExcludedFromCoverage
              orderby n.PercentageCoverage descending, n.NbLinesOfCodeCovered, n.NbLinesOfCodeNotCovered
              select n
              take 50")
         });

         // File rankings exist only in C-project or physical mode, which is also the only mode
         // where the Files submenu is shown. These items reuse the namespace menu kinds for their
         // files.
         if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
            // The file queries return an anonymous type holding each file and the metric used for
            // ranking, so the result shows that value beside the file. They limit the result with
            // Take(50) in method syntax instead of a take clause.
            listFiles.AddRange(new[] {
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceBiggestLoC,
                           Localization.Loc("CodeQuery.FileBiggestWithHighestNumberOfLinesOfCode"),
                           @"(from f in Files orderby f.NbLinesOfCode descending select new { f, f.NbLinesOfCode }).Take(50)"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceWithMostMethod,
                           Localization.Loc("CodeQuery.FileWithMostMethods"),
                           @"(from f in Files orderby f.NbMethods descending select new { f, f.NbMethods }).Take(50)"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyNamespaceWithMostType,
                           Localization.Loc("CodeQuery.FileWithMostTypes"),
                           @"(from f in Files orderby f.NbTypes descending select new { f, f.NbTypes }).Take(50)")
            });
         }

         // The project rankings use a as the range variable over Projects. The coverage ranking
         // drops projects excluded from coverage and breaks ties first by covered and then by
         // uncovered line counts, both in ascending order.
         listA.AddRange(new[] {
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyAssemblyBiggestLoC,
                           Localization.Loc("CodeQuery.AssemblyBiggestWithHighestNumberOfLinesOfCode"),
                           @"from a in Projects
              orderby a.NbLinesOfCode descending
              select a
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyAssemblyBiggestILInst,
                           Localization.Loc("CodeQuery.AssemblyBiggestWithHighestNumberOfILInstructions"),
                           @"from a in Projects
              orderby a.NbILInstructions descending
              select a
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyAssemblyWithMostMethod,
                           Localization.Loc("CodeQuery.AssemblyWithMostMethods"),
                           @"from a in Projects
              orderby a.NbMethods descending
              select a
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyAssemblyWithMostType,
                           Localization.Loc("CodeQuery.AssemblyWithMostTypes"),
                           @"from a in Projects
              orderby a.NbTypes descending
              select a
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyAssemblyHighestLevel,
                           Localization.Loc("CodeQuery.AssemblyWithHighestLevel"),
                           @"from a in Projects
              orderby a.AssemblyLevel descending
              select a
              take 50"),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectMyAssemblyHighestPercentageCoverage,
                           Localization.Loc("CodeQuery.AssemblyWithHighestPercentageCoverageByTests"),
                           @"from a in Projects
              where !a.IsExcludedFromCoverage
              orderby a.PercentageCoverage descending, a.NbLinesOfCodeCovered, a.NbLinesOfCodeNotCovered
              select a
              take 50")
         });

         // The change queries for the whole application come last and add nothing unless a
         // baseline comparison is active.
         GetWhatWasChangedItemsForApplication(listWhatWasChanged);
      }

      /// <summary>
      /// Builds the four issue queries for one element. It selects per-kind query parts, formats
      /// four templates with them, and leaves the full-name tag for CreateMenuItem to fill. It
      /// takes the kind as a parameter instead of reading m_CodeElement, and it is internal rather
      /// than private.
      /// </summary>
      internal void GetItemsForIssues(List<object> listI, KindOfElement kindOfCodeElement) {
         Debug.Assert(listI != null);

         // These default to empty strings. Each branch below fills all of them except comment,
         // which is set only for the container kinds.
         string codeElement_varName = "";
         string listName = "";
         string codeElement_FullName = "";
         string someOptionalTag = "";
         string comment = "";
         string strCommentIssues = "";

         // Module nodes get no issue queries at all, so the Issues submenu is left out for them.
         if (kindOfCodeElement == KindOfElement.Module || (kindOfCodeElement & KindOfElement.Module_IL) > 0) {
            // Both the exact Module kind and any kind that has Module_IL set leave listI empty
            // here.
            return;
         }

         // At application level the issues are not filtered by element. The early return skips the
         // per-element format strings, which would have no element to match.
         if (kindOfCodeElement == KindOfElement.GlobalSource) {
            // The application-level set has the same four entries as the per-element set further
            // down. It reads Issues and IssuesInBaseline directly and uses the application-wide
            // captions.
            listI.AddRange(new object[] {
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectIssues,
                              Localization.Loc("CodeQuery.AllIssuesInApplication"),
                  @"from i in Issues
select new { 
   i, 
   Debt = i.Debt, 
   AnnualInterest = i.AnnualInterest, 
   BreakingPoint = i.BreakingPoint 
}"
            ),
            new Separator(),  // -----
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectIssuesAdded,
                           Localization.Loc("CodeQuery.AllIssuesAddedSinceBaseline"),
@"from i in Issues
where i.WasAdded()  // since baseline
select new { 
   i, 
   Debt = i.Debt, 
   AnnualInterest = i.AnnualInterest, 
   BreakingPoint = i.BreakingPoint 
}"
            ),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectIssuesAddedOrWorsened,
                           Localization.Loc("CodeQuery.AllIssuesAddedOrWorsenedSinceBaseline"),
@"from i in Issues
where i.WasAdded() || i.DebtDiff() > Debt.Zero
select new { 
   i, 
   DebDiff = i.DebtDiff(),
   Debt = i.Debt, 
   AnnualInterest = i.AnnualInterest, 
   BreakingPoint = i.BreakingPoint 
}"
            ),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectIssuesFixed,
                           Localization.Loc("CodeQuery.AllIssuesFixedSinceBaseline"),
                  @"from i in IssuesInBaseline
where i.WasFixed()
select new { 
   i, 
   Debt = i.Debt, 
   AnnualInterest = i.AnnualInterest, 
   BreakingPoint = i.BreakingPoint 
}"
            )});
            // Returning here means the per-kind parts set below are never formatted for the
            // application root.
            return;
         }

         // Projects, namespaces and types use AllIssues() so that child elements are included.
         // Methods and fields leave the tag empty and use Issues() on the element only, and they
         // get no query comment.
         if ((kindOfCodeElement & KindOfElement.Project) != 0) {
            // Projects are compared by Name, so the query reads a.Name == followed by the
            // element's FullName once CreateMenuItem fills the tag.
            codeElement_varName = "a";
            listName = "Projects";
            codeElement_FullName = "Name";
            someOptionalTag = "All";
            // This comment is placed after the Issues() call in the template. In the query
            // language a // comment runs to the end of the line, so it cannot swallow the select
            // that follows on later lines.
            comment = @"// If we call Issues() instead of AllIssue() we only get issues on the project";
            strCommentIssues = Localization.Loc("CodeQuery.OnMeAndChildCodeElements");
         } else if (kindOfCodeElement == KindOfElement.Namespace ||
                  (kindOfCodeElement & KindOfElement.Modules) > 0) {
            // Namespaces and module containers are also compared by Name, and AllIssues() includes
            // the issues of their children.
            codeElement_varName = "n";
            listName = "Namespaces";
            codeElement_FullName = "Name";
            someOptionalTag = "All";
            comment = @"// If we call Issues() instead of AllIssue() we only get issues on the namespace";
            strCommentIssues = Localization.Loc("CodeQuery.OnMeAndChildCodeElements");
         } else if ((kindOfCodeElement & (KindOfElement._Type)) > 0) {
            // Types are compared by FullName and also use AllIssues().
            codeElement_varName = "t";
            listName = "Types";
            codeElement_FullName = "FullName";
            someOptionalTag = "All";
            comment = @"// If we call Issues() instead of AllIssue() we only get issues on the type";
            strCommentIssues = Localization.Loc("CodeQuery.OnMeAndChildCodeElements");
         } else if ((kindOfCodeElement & (KindOfElement._Method)) > 0) {
            // Methods leave someOptionalTag empty, so {3}Issues() becomes Issues(). The comment
            // also stays empty, so nothing follows the call on that line.
            codeElement_varName = "m";
            listName = "Methods";
            codeElement_FullName = "FullName";
            someOptionalTag = "";
            strCommentIssues = Localization.Loc("CodeQuery.AllMyIssues");
         } else if ((kindOfCodeElement & (KindOfElement._Field)) > 0) {
            // Fields are set up the same way as methods: compared by FullName, using Issues() on
            // the field only, with the same caption.
            codeElement_varName = "f";
            listName = "Fields";
            codeElement_FullName = "FullName";
            someOptionalTag = "";
            strCommentIssues = Localization.Loc("CodeQuery.AllMyIssues");
         }

         // FULL_NAME_TAG is a constant, so this local holds the literal "$FullName$" that
         // string.Format places at index 5.
         var codeElement_FullName_Expr = FULL_NAME_TAG;
         // This is a composite format string. {0} is the range variable, {1} the collection and
         // {2} the name property to match. {3} is "All" or empty, which picks AllIssues() or
         // Issues(). {4} is an optional query comment, and {5} is the full-name tag, which
         // CreateMenuItem replaces later. Doubled braces become the literal braces of the
         // anonymous type. Example for a type: "from t in Types where t.FullName == "$FullName$"
         // from i in t.AllIssues() ...".
         var baseQueryIssues =
@"from {0} in {1}
where {0}.{2} ==  ""{5}""
from i in {0}.{3}Issues()   {4}
select new {{ 
   i, 
   Debt = i.Debt, 
   AnnualInterest = i.AnnualInterest,
   BreakingPoint = i.BreakingPoint 
}}";
         // The format arguments must keep this order. Index 5 is the tag and not the real name, so
         // the one substitution path in CreateMenuItem also covers these issue queries.
         var queryIssues = string.Format(baseQueryIssues, codeElement_varName, listName, codeElement_FullName, someOptionalTag, comment, codeElement_FullName_Expr);

         // The added-since-baseline template inserts a WasAdded() filter after the issue source.
         // It takes the same six format arguments, in the same order, as the first template.
         var baseQueryIssuesAdded =
@"from {0} in {1}
where {0}.{2} ==  ""{5}""
from i in {0}.{3}Issues()   {4}
where i.WasAdded()
select new {{ 
   i, 
   Debt = i.Debt, 
   AnnualInterest = i.AnnualInterest, 
   BreakingPoint = i.BreakingPoint 
}}";
         // Example for a method: m, Methods, FullName, an empty tag, an empty comment and the tag
         // produce from m in Methods where m.FullName == "$FullName$" from i in m.Issues() where
         // i.WasAdded(), followed by the select.
         var queryIssuesAdded = string.Format(baseQueryIssuesAdded, codeElement_varName, listName, codeElement_FullName, someOptionalTag, comment, codeElement_FullName_Expr);

         // This template also keeps issues whose DebtDiff() is above Debt.Zero, and it adds
         // DebDiff as a result column.
         var baseQueryIssuesAddedOrWorsened =
@"from {0} in {1}
where {0}.{2} ==  ""{5}""
from i in {0}.{3}Issues()   {4}
where i.WasAdded() || i.DebtDiff() > Debt.Zero
select new {{ 
   i, 
   Debt = i.Debt, 
   AnnualInterest = i.AnnualInterest,
   DebDiff = i.DebtDiff(), 
   BreakingPoint = i.BreakingPoint 
}}";
         // Example for a project: the same call produces from a in Projects where a.Name ==
         // "$FullName$" from i in a.AllIssues(), with the project comment ending that line.
         var queryIssuesAddedOrWorsened = string.Format(baseQueryIssuesAddedOrWorsened, codeElement_varName, listName, codeElement_FullName, someOptionalTag, comment, codeElement_FullName_Expr);

         // Same shape as the queries above, but the element is looked up in
         // codeBase.OlderVersion(), because WasFixed() selects issues from the baseline.
         var baseQueryIssuesFixed =
@"from {0} in codeBase.OlderVersion().{1}
where {0}.{2} ==  ""{5}""
from i in {0}.{3}Issues()   {4}
where i.WasFixed()
select new {{ 
   i, 
   Debt = i.Debt, 
   AnnualInterest = i.AnnualInterest, 
   BreakingPoint = i.BreakingPoint 
}}";
         // The fixed-issue template looks the element up by the same name property in
         // codeBase.OlderVersion() instead of the current collection.
         var queryIssuesFixed = string.Format(baseQueryIssuesFixed, codeElement_varName, listName, codeElement_FullName, someOptionalTag, comment, codeElement_FullName_Expr);


         // The result is the all-issues entry, then a separator, then the three baseline entries.
         // strCommentIssues, chosen by kind above, is the caption of the first entry.
         listI.AddRange(new object[] {
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectIssues,
                           strCommentIssues,
                           queryIssues                          
            ),
            new Separator(),  // -----
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectIssuesAdded,
                           Localization.Loc("CodeQuery.AddedSinceBaseline"),
                           queryIssuesAdded
            ),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectIssuesAddedOrWorsened,
                           Localization.Loc("CodeQuery.AddedOrWorsenedSinceBaseline"),
                           queryIssuesAddedOrWorsened
            ),
            CreateMenuItem(s_ImageEmpty,
                           CodeQueryMenuKind.SelectIssuesFixed,
                           Localization.Loc("CodeQuery.FixedSinceBaseline"),
                           queryIssuesFixed
            )});
      }

      /// <summary>
      /// This returns nothing when no baseline comparison is loaded, so the "What Was Changed?"
      /// submenu disappears. In C-project or physical mode the namespace entries are left out.
      /// </summary>
      protected void GetWhatWasChangedItemsForApplication(List<object> listWhatWasChanged) {
         // IsComparing is checked first, so without a loaded comparison neither mode branch runs
         // and the bucket stays empty.
         if (!CCApplication.GetInstance().IsComparing) {
            return;
         }

         // The C-project or physical set has nine queries and two separators. It leaves out the
         // namespace change entry and the namespace usage entry that the other set has.
         if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical ) {
            listWhatWasChanged.AddRange(new object[] {
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereCodeWasChanged,
                              Localization.Loc("CodeQuery.SelectMethodsWhereCodeWasChanged"),
            @"from m in Methods
where m.CodeWasChanged
select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereCommentWereChanged,
                              Localization.Loc("CodeQuery.SelectMethodsWhereCommentsWereChanged"),
            @"from m in Methods
where m.CommentsWereChanged
select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereVisibilityWasChanged,
                              Localization.Loc("CodeQuery.SelectMethodsWhereVisibilityWasChanged"),
            @"from m in Methods
where m.VisibilityWasChanged
select m"
               ),
               new Separator(),  // ---------------
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectTypeChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectTypesChangedOrAdded"), 
            @"from t in Types
where t.WasChanged || t.WasAdded
select t"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectMethodsChangedOrAdded"),
            @"from m in Methods
where m.WasChanged || m.WasAdded
select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectFieldChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectFieldsChangedOrAdded"),
            @"from f in Fields
where f.WasChanged || f.WasAdded
select f"
               ),

               new Separator(),  // ---------------
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectTypeUsedRecently,
                              Localization.Loc("CodeQuery.SelectTypesUsedRecently"),
            @"from t in Types
where t.IsUsedDifferently || IsUsedRecently
select t"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodUsedRecently,
                              Localization.Loc("CodeQuery.SelectMethodsUsedRecently"),
            @"from m in Methods
where IsUsedRecently
select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectFieldUsedRecently,
                              Localization.Loc("CodeQuery.SelectFieldsUsedRecently"),
            @"from f in Fields
where IsUsedRecently
select f"
               )});
         }
         else {
            // The standard set has eleven queries: three method change filters, four
            // changed-or-added queries from namespaces down to fields, and four usage queries in
            // the same order. None of them contains a placeholder.
            listWhatWasChanged.AddRange(new object[] {
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereCodeWasChanged,
                              Localization.Loc("CodeQuery.SelectMethodsWhereCodeWasChanged"),
            @"from m in Methods
where m.CodeWasChanged
select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereCommentWereChanged,
                              Localization.Loc("CodeQuery.SelectMethodsWhereCommentsWereChanged"),
            @"from m in Methods
where m.CommentsWereChanged
select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereVisibilityWasChanged,
                              Localization.Loc("CodeQuery.SelectMethodsWhereVisibilityWasChanged"),
            @"from m in Methods
where m.VisibilityWasChanged
select m"
               ),

               new Separator(),  // ---------------
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectNamespaceChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectNamespacesChangedOrAdded"),
            @"from n in Namespaces
where n.WasChanged || n.WasAdded
select n"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectTypeChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectTypesChangedOrAdded"),
            @"from t in Types
where t.WasChanged || t.WasAdded
select t"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectMethodsChangedOrAdded"),
            @"from m in Methods
where m.WasChanged || m.WasAdded
select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectFieldChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectFieldsChangedOrAdded"),
            @"from f in Fields
where f.WasChanged || f.WasAdded
select f"
               ),

               new Separator(),  // ---------------
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectNamespaceUsedRecently,
                              Localization.Loc("CodeQuery.SelectNamespacesUsedRecently"),
            @"from n in Namespaces
where n.IsUsedDifferently || IsUsedRecently
select n"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectTypeUsedRecently,
                              Localization.Loc("CodeQuery.SelectTypesUsedRecently"),
            @"from t in Types
where t.IsUsedDifferently || IsUsedRecently
select t"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodUsedRecently,
                              Localization.Loc("CodeQuery.SelectMethodsUsedRecently"),
            @"from m in Methods
where IsUsedRecently
select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectFieldUsedRecently,
                              Localization.Loc("CodeQuery.SelectFieldsUsedRecently"),
            @"from f in Fields
where IsUsedRecently
select f"
               )});
         }
      }

      /// <summary>
      /// Per-project change queries need an active comparison and an element that changed and
      /// exists in both builds. Otherwise the list stays empty.
      /// </summary>
      protected void GetWhatWasChangedItemsForAssembly(List<object> listWhatWasChanged) {
         // The guards run in order. Without a comparison, or with an element that did not change
         // or is missing from either build, the bucket stays empty.
         if (!CCApplication.GetInstance().IsComparing) {
            return;
         }

         // ChangedAndInBothBuilds is read from the extended element, so this check needs a
         // non-null extended element.
         if (!m_ExtendedCodeElement.ChangedAndInBothBuilds) {
            return;
         }

         // Elements that are not third-party get queries about code, comment, visibility and
         // structural changes. Third-party elements get only the usage-change queries.
         if (!m_ExtendedCodeElement.IsThirdParty) {
            // Every query below filters on ParentAssembly.FullName compared with the element's
            // FullName, so only the members of this project are listed.
            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               // In C-project or physical mode there are six queries: three method change filters,
               // a separator, then changed-or-added types, methods and fields.
               listWhatWasChanged.AddRange(new object[] {
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodWhereCodeWasChanged,
                                 Localization.Loc("CodeQuery.SelectMyMethodsWhereCodeWasChanged"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && m.CodeWasChanged
select m"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodWhereCommentWereChanged,
                                 Localization.Loc("CodeQuery.SelectMyMethodsWhereCommentsWereChanged"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && m.CommentsWereChanged
select m"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodWhereVisibilityWasChanged,
                                 Localization.Loc("CodeQuery.SelectMyMethodsWhereVisibilityWasChanged"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && m.VisibilityWasChanged
select m"
                  ),
                  new Separator(),  // ---------------
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectTypeChangeOrAdded,
                                 Localization.Loc("CodeQuery.SelectMyTypesChangedOrAdded"),
            @"from t in Types
where t.ParentAssembly.FullName == ""$FullName$"" && (t.WasChanged || t.WasAdded)
select t"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodChangeOrAdded,
                                 Localization.Loc("CodeQuery.SelectMyMethodsChangedOrAdded"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && (m.WasChanged || m.WasAdded)
select m"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectFieldChangeOrAdded,
                                 Localization.Loc("CodeQuery.SelectMyFieldsChangedOrAdded"),
            @"from f in Fields
where f.ParentAssembly.FullName == ""$FullName$"" && (f.WasChanged || f.WasAdded)
select f"
                  )});
            }
            else {
               // The standard mode adds a namespace changed-or-added query before the type one,
               // for seven queries in total.
               listWhatWasChanged.AddRange(new object[] {
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodWhereCodeWasChanged,
                                 Localization.Loc("CodeQuery.SelectMyMethodsWhereCodeWasChanged"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && m.CodeWasChanged
select m"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodWhereCommentWereChanged,
                                 Localization.Loc("CodeQuery.SelectMyMethodsWhereCommentsWereChanged"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && m.CommentsWereChanged
select m"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodWhereVisibilityWasChanged,
                                 Localization.Loc("CodeQuery.SelectMyMethodsWhereVisibilityWasChanged"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && m.VisibilityWasChanged
select m"
                  ),
                  new Separator(),  // ---------------
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectNamespaceChangeOrAdded,
                                 Localization.Loc("CodeQuery.SelectMyNamespacesChangedOrAdded"),
            @"from n in Namespaces
where n.ParentAssembly.FullName == ""$FullName$"" && (n.WasChanged || n.WasAdded)
select n"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectTypeChangeOrAdded,
                                 Localization.Loc("CodeQuery.SelectMyTypesChangedOrAdded"),
            @"from t in Types
where t.ParentAssembly.FullName == ""$FullName$"" && (t.WasChanged || t.WasAdded)
select t"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodChangeOrAdded,
                                 Localization.Loc("CodeQuery.SelectMyMethodsChangedOrAdded"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && (m.WasChanged || m.WasAdded)
select m"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectFieldChangeOrAdded,
                                 Localization.Loc("CodeQuery.SelectMyFieldsChangedOrAdded"),
            @"from f in Fields
where f.ParentAssembly.FullName == ""$FullName$"" && (f.WasChanged || f.WasAdded)
select f"
                  )});
            }
         }
         else {
            // Third-party projects get only the usage queries, and C-project or physical mode
            // again leaves out the namespace entry.
            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               listWhatWasChanged.AddRange(new[] {
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectTypeUsedRecently,
                                 Localization.Loc("CodeQuery.SelectMyTypesUsedRecently"),
            @"from t in Types
where t.ParentAssembly.FullName == ""$FullName$"" && (t.IsUsedDifferently || IsUsedRecently)
select t"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodUsedRecently,
                                 Localization.Loc("CodeQuery.SelectMyMethodsUsedRecently"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && IsUsedRecently
select m"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectFieldUsedRecently,
                                 Localization.Loc("CodeQuery.SelectMyFieldsUsedRecently"),
            @"from f in Fields
where f.ParentAssembly.FullName == ""$FullName$"" && IsUsedRecently
select f"
                  )});
            }
            else {
               // This branch has four usage queries, for namespaces, types, methods and fields,
               // each filtered by ParentAssembly.FullName.
               listWhatWasChanged.AddRange(new[] {
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectNamespaceUsedRecently,
                                 Localization.Loc("CodeQuery.SelectMyNamespacesUsedRecently"),
            @"from n in Namespaces
where n.ParentAssembly.FullName == ""$FullName$"" && (n.IsUsedDifferently || IsUsedRecently)
select n"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectTypeUsedRecently,
                                 Localization.Loc("CodeQuery.SelectMyTypesUsedRecently"),
            @"from t in Types
where t.ParentAssembly.FullName == ""$FullName$"" && (t.IsUsedDifferently || IsUsedRecently)
select t"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectMethodUsedRecently,
                                 Localization.Loc("CodeQuery.SelectMyMethodsUsedRecently"),
            @"from m in Methods
where m.ParentAssembly.FullName == ""$FullName$"" && IsUsedRecently
select m"
                  ),
                  CreateMenuItem(s_ImageEmpty,
                                 CodeQueryMenuKind.SelectFieldUsedRecently,
                                 Localization.Loc("CodeQuery.SelectMyFieldsUsedRecently"),
            @"from f in Fields
where f.ParentAssembly.FullName == ""$FullName$"" && IsUsedRecently
select f"
                  )});
            }
         }
      }

      /// <summary>
      /// This follows the same rules as the project version, but it filters by the parent
      /// namespace's full name.
      /// </summary>
      protected void GetWhatWasChangedItemsForNamespacesOrNamespacesContainer(List<object> listWhatWasChanged) {
         // The same two guards as in the project version run before anything is added.
         if (!CCApplication.GetInstance().IsComparing) {
            return;
         }

         if (!m_ExtendedCodeElement.ChangedAndInBothBuilds) {
            return;
         }

         // Unlike the project version, there is no mode split here: the same change set is offered
         // in every mode.
         if (!m_ExtendedCodeElement.IsThirdParty) {
            // Each query is narrowed by ParentNamespace.FullName. Example: with FullName "A.B",
            // m.ParentNamespace.FullName == "A.B" keeps only methods whose parent namespace has
            // that name.
            listWhatWasChanged.AddRange(new object[] {
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereCodeWasChanged,
                              Localization.Loc("CodeQuery.SelectMyMethodsWhereCodeWasChanged"),
                  @"from m in Methods
                  where m.ParentNamespace.FullName == ""$FullName$"" && m.CodeWasChanged
                  select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereCommentWereChanged,
                              Localization.Loc("CodeQuery.SelectMyMethodsWhereCommentsWereChanged"),
                  @"from m in Methods
                  where m.ParentNamespace.FullName == ""$FullName$"" && m.CommentsWereChanged
                  select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereVisibilityWasChanged,
                              Localization.Loc("CodeQuery.SelectMyMethodsWhereVisibilityWasChanged"),
                  @"from m in Methods
                  where m.ParentNamespace.FullName == ""$FullName$"" && m.VisibilityWasChanged
                  select m"
               ),
               new Separator(),  // ---------------
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectTypeChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectMyTypesChangedOrAdded"),
                  @"from t in Types
                  where t.ParentNamespace.FullName == ""$FullName$"" && (t.WasChanged || t.WasAdded)
                  select t"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectMyMethodsChangedOrAdded"),
                  @"from m in Methods
                  where m.ParentNamespace.FullName == ""$FullName$"" && (m.WasChanged || m.WasAdded)
                  select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectFieldChangeOrAdded,
                              Localization.Loc("CodeQuery.SelectMyFieldsChangedOrAdded"),
                  @"from f in Fields
                  where f.ParentNamespace.FullName == ""$FullName$"" && (f.WasChanged || f.WasAdded)
                  select f"
               )});
         }
         else {
            // Third-party namespaces get three usage queries, for types, methods and fields.
            listWhatWasChanged.AddRange(new[] {
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectTypeUsedRecently,
                              Localization.Loc("CodeQuery.SelectMyTypesUsedRecently"),
                  @"from t in Types
                  where t.ParentNamespace.FullName == ""$FullName$"" && (t.IsUsedDifferently || IsUsedRecently)
                  select t"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodUsedRecently,
                              Localization.Loc("CodeQuery.SelectMyMethodsUsedRecently"),
                  @"from m in Methods
                  where m.ParentNamespace.FullName == ""$FullName$"" && IsUsedRecently
                  select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectFieldUsedRecently,
                              Localization.Loc("CodeQuery.SelectMyFieldsUsedRecently"),
                  @"from f in Fields
                  where f.ParentNamespace.FullName == ""$FullName$"" && IsUsedRecently
                  select f"
               )});
         }
      }

      /// <summary>
      /// This follows the same rules, filtering by parent type. Its captions are literal English
      /// strings and are not passed through Loc.
      /// </summary>
      protected void GetWhatWasChangedItemsForType(List<object> listWhatWasChanged) {
         // The guards are the same as in the project and namespace versions.
         if (!CCApplication.GetInstance().IsComparing) {
            return;
         }

         if (!m_ExtendedCodeElement.ChangedAndInBothBuilds) {
            return;
         }

         if (!m_ExtendedCodeElement.IsThirdParty) {
            // Not third-party: five queries, namely three method change filters and then
            // changed-or-added methods and fields. There is no type-level entry in this set.
            listWhatWasChanged.AddRange(new object[] {
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereCodeWasChanged,
                              "Select my Methods where Code was Changed",
                  @"from m in Methods
    where m.ParentType.FullName == ""$FullName$"" && m.CodeWasChanged
    select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereCommentWereChanged,
                              "Select my Methods where Comments were Changed",
                  @"from m in Methods
    where m.ParentType.FullName == ""$FullName$"" && m.CommentsWereChanged
    select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodWhereVisibilityWasChanged,
                              "Select my Methods where Visibility was Changed",
                  @"from m in Methods
    where m.ParentType.FullName == ""$FullName$"" && m.VisibilityWasChanged
    select m"
               ),
               new Separator(),  // ---------------
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodChangeOrAdded,
                              "Select my Methods that have been Changed or have been Added",
                  @"from m in Methods
    where m.ParentType.FullName == ""$FullName$"" && (m.WasChanged || m.WasAdded)
    select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectFieldChangeOrAdded,
                              "Select my Fields that have been Changed or have been Added",
                  @"from f in Fields
    where f.ParentType.FullName == ""$FullName$"" && (f.WasChanged || f.WasAdded)
    select f"
               )});
         }
         else {
            // Third-party types get two entries, one for methods and one for fields, each filtered
            // by ParentType.FullName.
            listWhatWasChanged.AddRange(new[] {
              CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectMethodUsedRecently,
                              "Select my Methods that have been Changed or is used Recently",
                  @"from m in Methods
    where m.ParentType.FullName == ""$FullName$"" && IsUsedRecently
    select m"
               ),
               CreateMenuItem(s_ImageEmpty,
                              CodeQueryMenuKind.SelectFieldUsedRecently,
                              "Select my Fields that have been Changed or is used Recently",
                  @"from f in Fields
    where f.ParentType.FullName == ""$FullName$"" && IsUsedRecently
    select f"
               )});
         }
      }

      /// <summary>
      /// Fills the project's queries across seven buckets. What gets added depends on IsThirdParty
      /// and on the application mode, and the change queries come last.
      /// </summary>
      private void GetItemsForAssembly(List<object> listA, 
                                       List<object> listModules, 
                                       List<object> listN, 
                                       List<object> listT, 
                                       List<object> listM, 
                                       List<object> listF, 
                                       List<object> listFiles,
                                       List<object> listWhatWasChanged) {
         if (!m_ExtendedCodeElement.IsThirdParty) {
            // Project-level queries pass the bare full name to IsUsing and IsUsedBy, without
            // FromProject.
            listA.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeDirectly"),
                              @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatIUseDirectly,
                              Localization.Loc("CodeQuery.AssemblyIUseDirectly"),
                              @"from a in Projects
where a.IsUsedBy(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatIUseIndirectly,
                              Localization.Loc("CodeQuery.AssemblyIUseIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsedBy(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),
            });

            // The module queries are the namespace queries narrowed with n.IsInModule.
            listModules.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespaceUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsInModule && n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespaceUsingMeIndirectly"),
                              @"from n in Namespaces
where n.IsInModule
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                              Localization.Loc("CodeQuery.NamespaceIUseDirectly"),
                              @"from n in Namespaces
where n.IsInModule && n.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                              Localization.Loc("CodeQuery.NamespaceIUseIndirectly"),
                              @"from n in Namespaces
where n.IsInModule
let depth0 = n.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // Namespace queries qualify the name with FromProject and the project tag. Example:
            // with FullName "Core" and ProjectName "Core", the filled text reads
            // "Core".FromProject("Core").
            listN.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespaceUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespaceUsingMeIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                              Localization.Loc("CodeQuery.NamespaceIUseDirectly"),
                              @"from n in Namespaces
where n.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                              Localization.Loc("CodeQuery.NamespaceIUseIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // The type queries have the same shape as the namespace queries: two using-me entries,
            // a separator, then two I-use entries.
            listT.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeDirectly,
                              Localization.Loc("CodeQuery.TypeUsingMeDirectly"),
                              @"from t in Types
where t.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select t"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.TypeUsingMeIndirectly"),
                              @"from t in Types
let depth0 = t.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { t, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectTypeThatIUseDirectly,
                              Localization.Loc("CodeQuery.TypeIUseDirectly"),
                              @"from t in Types
where t.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select t"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectTypeThatIUseIndirectly,
                              Localization.Loc("CodeQuery.TypeIUseIndirectly"),
                              @"from t in Types
let depth0 = t.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { t, depth0 }"),
            });

            // The method rows include NbLinesOfCode, and the indirect rows also include depth0 and
            // are sorted by it in ascending order.
            listM.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectMethodThatUseMeDirectly,
                              Localization.Loc("CodeQuery.MethodUsingMeDirectly"),
                              @"from m in Methods
where m.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select new { m, m.NbLinesOfCode }"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectMethodThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.MethodUsingMeIndirectly"),
                              @"from m in Methods
let depth0 = m.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { m, depth0, m.NbLinesOfCode }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectMethodThatIUseDirectly,
                              Localization.Loc("CodeQuery.MethodIUseDirectly"),
                              @"from m in Methods
where m.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select new { m, m.NbLinesOfCode }"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectMethodThatIUseIndirectly,
                              Localization.Loc("CodeQuery.MethodIUseIndirectly"),
                              @"from m in Methods
let depth0 = m.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { m, depth0, m.NbLinesOfCode }"),
            });

            // For fields only the IsUsedBy direction is queried, directly and by depth.
            listF.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectFieldThatIUseDirectly,
                              Localization.Loc("CodeQuery.FieldIUseDirectly"),
                              @"from f in Fields
where f.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select f"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectFieldThatIUseIndirectly,
                              Localization.Loc("CodeQuery.FieldIUseIndirectly"),
                              @"from f in Fields
let depth0 = f.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { f, depth0 }"),
            });

            // In C-project or physical mode, this adds the files of the project itself, largest
            // first.
            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               // This single file query compares f.Project.FullName with the filled project tag
               // and shows each file's line count beside it.
               listFiles.AddRange(new[] {
                  CreateMenuItem(s_ImageSelectByMetric,
                                 CodeQueryMenuKind.SelectMyNamespace,
                                 Localization.Loc("CodeQuery.FromTheProject"),
                                 @"from f in Files
where f.Project.FullName == ""$ProjectNamePrefixed$""
orderby f.NbLinesOfCode descending
select new { f, f.NbLinesOfCode }")
               });
            }
         }
         else {
            // A third-party project gets only the using-me direction: for projects and namespaces,
            // and also for files in C-project or physical mode.
            listA.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeDirectly"),
                              @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),
            });

            // Third-party namespace queries still qualify the name with FromProject.
            listN.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespaceUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespaceUsingMeIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // The file entries reuse the namespace menu kinds, and the indirect entry returns each
            // file with its depth.
            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               listFiles.AddRange(new[] {

                  CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                                 Localization.Loc("CodeQuery.FilesUsingMeDirectly"),
                              @"from f in Files
where f.IsUsing(""" + FULL_NAME_TAG.Replace(".","/") + @""")
select new { f, f.NbLinesOfCode }"),

                  CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                                 Localization.Loc("CodeQuery.FilesUsingMeIndirectly"),
                              @"from f in Files
let depth0 = f.DepthOfIsUsing(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
where depth0 >= 0
orderby depth0
select new { f, depth0 }")
               });
            }
         }

         // Change queries are added after the dependency queries, and only under the conditions
         // checked in GetWhatWasChangedItemsForAssembly.
         GetWhatWasChangedItemsForAssembly(listWhatWasChanged);
      }

      /// <summary>
      /// This serves both namespaces and module containers, with the same query set for each.
      /// </summary>
      private void GetItemsForNamespaceOrNamespaceContainer(List<object> listA,
                                                            List<object> listModules,
                                                            List<object> listN,
                                                            List<object> listT,
                                                            List<object> listM,
                                                            List<object> listF,
                                                            List<object> listFiles,
                                                            List<object> listWhatWasChanged) {
         // Not third-party: complete two-way sets for projects, modules and namespaces. No type,
         // method, field or file queries are added here.
         if (!m_ExtendedCodeElement.IsThirdParty) {
            // Project queries use the bare name, like those built for the other kinds.
            listA.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeDirectly"),
                              @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatIUseDirectly,
                              Localization.Loc("CodeQuery.AssemblyIUseDirectly"),
                              @"from a in Projects
where a.IsUsedBy(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatIUseIndirectly,
                              Localization.Loc("CodeQuery.AssemblyIUseIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsedBy(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),
            });

            // The module entries filter Namespaces with IsInModule. In the indirect queries that
            // filter comes before the let, so depth0 is computed only for namespaces in a module.
            listModules.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.ModulesUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsInModule && n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.ModulesUsingMeIndirectly"),
                              @"from n in Namespaces
where n.IsInModule
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                              Localization.Loc("CodeQuery.ModulesIUseDirectly"),
                              @"from n in Namespaces
where n.IsInModule && n.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                              Localization.Loc("CodeQuery.ModulesIUseIndirectly"),
                              @"from n in Namespaces
where n.IsInModule
let depth0 = n.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // The namespace entries are the module entries without the IsInModule filter.
            listN.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                              Localization.Loc("CodeQuery.NamespacesIUseDirectly"),
                              @"from n in Namespaces
where n.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                              Localization.Loc("CodeQuery.NamespacesIUseIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });
         }
         else {
            // Third-party: only using-me queries, for projects and namespaces.
            listA.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeDirectly"),
                              @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),
            });

            // These namespace queries qualify the name with FromProject, as the other branch does.
            listN.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });
         }

         // The namespace-scoped change queries are added here.
         GetWhatWasChangedItemsForNamespacesOrNamespacesContainer(listWhatWasChanged);
      }

      /// <summary>
      /// Type queries cover projects, modules, namespaces, files and types. Field queries are not
      /// added for types.
      /// </summary>
      private void GetItemsForType(List<object> listA, 
                                   List<object> listModules,
                                   List<object> listN, 
                                   List<object> listT, 
                                   List<object> listM, 
                                   List<object> listF, 
                                   List<object> listFiles,
                                   List<object> listWhatWasChanged) {
         // Not third-party: two-way sets for projects, modules, namespaces and types, plus files
         // in C-project or physical mode. No method queries are added in this branch.
         if (!m_ExtendedCodeElement.IsThirdParty) {
            // Project queries use the bare full name.
            listA.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeDirectly"),
                              @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatIUseDirectly,
                              Localization.Loc("CodeQuery.AssemblyIUseDirectly"),
                              @"from a in Projects
where a.IsUsedBy(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatIUseIndirectly,
                              Localization.Loc("CodeQuery.AssemblyIUseIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsedBy(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),
            });

            // The module entries filter with IsInModule before computing depth, as in the
            // namespace builder.
            listModules.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.ModulesUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsInModule && n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.ModulesUsingMeIndirectly"),
                              @"from n in Namespaces
where n.IsInModule
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                              Localization.Loc("CodeQuery.ModulesIUseDirectly"),
                              @"from n in Namespaces
where n.IsInModule && n.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                              Localization.Loc("CodeQuery.ModulesIUseIndirectly"),
                              @"from n in Namespaces
where n.IsInModule
let depth0 = n.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // The namespace queries are the same as the module queries without the IsInModule
            // filter.
            listN.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                              Localization.Loc("CodeQuery.NamespacesIUseDirectly"),
                              @"from n in Namespaces
where n.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                              Localization.Loc("CodeQuery.NamespacesIUseIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // The file entries exist only in C-project or physical mode, which matches the only
            // mode in which InsertQueries shows the Files submenu.
            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               // Four file entries in two directions, split by a separator, each reusing a
               // namespace menu kind.
               listFiles.AddRange(new object[] {
                  CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                                 Localization.Loc("CodeQuery.FilesUsingMeDirectly"),
                                 @"from f in Files
where f.IsUsing(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
select new { f, f.NbLinesOfCode }"),

                  CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                                 Localization.Loc("CodeQuery.FilesUsingMeIndirectly"),
                                 @"from f in Files
let depth0 = f.DepthOfIsUsing(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
where depth0 >= 0
orderby depth0
select new { f, depth0 }"),

                  new Separator(),  // ---------------

                  CreateMenuItem(s_ImageWhoIUseDirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                                 Localization.Loc("CodeQuery.FilesIUseDirectly"),
                                 @"from f in Files
where f.IsUsedBy(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
select new { f, f.NbLinesOfCode }"),

                  CreateMenuItem(s_ImageWhoIUseIndirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                                 Localization.Loc("CodeQuery.FilesIUseIndirectly"),
                                 @"from f in Files
let depth0 = f.DepthOfIsUsedBy(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
where depth0 >= 0
orderby depth0
select new { f, depth0 }"),
               });
            }

            // The type-level queries are added last here, but the order on screen is set by the
            // FillListOfItems calls, not by this call order.
            listT.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeDirectly,
                              Localization.Loc("CodeQuery.TypesUsingMeDirectly"),
                              @"from t in Types
where t.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select t"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.TypesUsingMeIndirectly"),
                              @"from t in Types
let depth0 = t.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { t, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectTypeThatIUseDirectly,
                              Localization.Loc("CodeQuery.TypesIUseDirectly"),
                              @"from t in Types
where t.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select t"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectTypeThatIUseIndirectly,
                              Localization.Loc("CodeQuery.TypesIUseIndirectly"),
                              @"from t in Types
let depth0 = t.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { t, depth0 }"),
            });
         }
         else {
            // Third-party types get using-me queries for projects, types and methods.
            listA.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeDirectly"),
                              @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),
            });

            // For third-party types these queries match on the bare full name, without
            // FromProject.
            listT.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeDirectly,
                              Localization.Loc("CodeQuery.TypesUsingMeDirectly"),
                              @"from t in Types
where t.IsUsing(""$FullName$"")
select t"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.TypesUsingMeIndirectly"),
                              @"from t in Types
let depth0 = t.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { t, depth0 }"),
            });

            // Methods are also matched on the bare full name here, and the rows hold only the
            // method, plus depth0 for the indirect query.
            listM.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectMethodThatUseMeDirectly,
                              Localization.Loc("CodeQuery.MethodsUsingMeDirectly"),
                              @"from m in Methods
where m.IsUsing(""$FullName$"")
select m"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectMethodThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.MethodsUsingMeIndirectly"),
                              @"from m in Methods
let depth0 = m.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { m, depth0 }"),
            });
         }
      }

      /// <summary>
      /// Method queries do not take a change list, so methods never get a "What Was Changed?"
      /// submenu.
      /// </summary>
      private void GetItemsForMethod(List<object> listA,
                                     List<object> listModules,
                                     List<object> listN,
                                     List<object> listT,
                                     List<object> listM,
                                     List<object> listF,
                                     List<object> listFiles) {
         // Not third-party: two-way sets for projects, modules, namespaces, types, methods and
         // fields, plus files in C-project or physical mode.
         if (!m_ExtendedCodeElement.IsThirdParty) {
            // Project queries use the bare full name, with a separator between the two directions.
            listA.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeDirectly"),
                              @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.AssemblyUsingMeIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatIUseDirectly,
                              Localization.Loc("CodeQuery.AssemblyIUseDirectly"), @"from a in Projects
where a.IsUsedBy(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatIUseIndirectly,
                              Localization.Loc("CodeQuery.AssemblyIUseIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsedBy(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),
            });

            // The module entries here reuse the namespace captions while still filtering with
            // IsInModule.
            listModules.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsInModule && n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeIndirectly"),
                              @"from n in Namespaces
where n.IsInModule
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                              Localization.Loc("CodeQuery.NamespacesIUseDirectly"),
                              @"from n in Namespaces
where n.IsInModule && n.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                              Localization.Loc("CodeQuery.NamespacesIUseIndirectly"),
                              @"from n in Namespaces
where n.IsInModule
let depth0 = n.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // The namespace entries are the module entries without the IsInModule filter.
            listN.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                              Localization.Loc("CodeQuery.NamespacesIUseDirectly"),
                              @"from n in Namespaces
where n.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                              Localization.Loc("CodeQuery.NamespacesIUseIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // The file entries are added only in C-project or physical mode and reuse the
            // namespace menu kinds.
            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               listFiles.AddRange(new object[] {
                  CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                                 Localization.Loc("CodeQuery.FilesUsingMeDirectly"),
                                 @"from f in Files
where f.IsUsing(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
select new { f, f.NbLinesOfCode }"),

                  CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                                 Localization.Loc("CodeQuery.FilesUsingMeIndirectly"),
                                 @"from f in Files
let depth0 = f.DepthOfIsUsing(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
where depth0 >= 0
orderby depth0
select new { f, depth0 }"),

                  new Separator(),  // ---------------

                  CreateMenuItem(s_ImageWhoIUseDirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatIUseDirectly,
                                 Localization.Loc("CodeQuery.FilesIUseDirectly"),
                                 @"from f in Files
where f.IsUsedBy(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
select new { f, f.NbLinesOfCode }"),

                  CreateMenuItem(s_ImageWhoIUseIndirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatIUseIndirectly,
                                 Localization.Loc("CodeQuery.FilesIUseIndirectly"),
                                 @"from f in Files
let depth0 = f.DepthOfIsUsedBy(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
where depth0 >= 0
orderby depth0
select new { f, depth0 }"),
               });
            }

            // The type entries qualify the name with FromProject in both directions.
            listT.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeDirectly,
                              Localization.Loc("CodeQuery.TypesUsingMeDirectly"),
                              @"from t in Types
where t.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select t"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.TypesUsingMeIndirectly"),
                              @"from t in Types
let depth0 = t.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { t, depth0 }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectTypeThatIUseDirectly,
                              Localization.Loc("CodeQuery.TypesIUseDirectly"),
                              @"from t in Types
where t.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select t"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectTypeThatIUseIndirectly,
                              Localization.Loc("CodeQuery.TypesIUseIndirectly"),
                              @"from t in Types
let depth0 = t.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { t, depth0 }"),
            });

            // The method rows include NbLinesOfCode, and the indirect rows also include depth0,
            // sorted in ascending order.
            listM.AddRange(new object[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectMethodThatUseMeDirectly,
                              Localization.Loc("CodeQuery.MethodsUsingMeDirectly"),
                              @"from m in Methods
where m.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select new { m, m.NbLinesOfCode }"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectMethodThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.MethodsUsingMeIndirectly"),
                              @"from m in Methods
let depth0 = m.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { m, depth0, m.NbLinesOfCode }"),

               new Separator(),  // ---------------

               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectMethodThatIUseDirectly,
                              Localization.Loc("CodeQuery.MethodsIUseDirectly"),
                              @"from m in Methods
where m.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select new { m, m.NbLinesOfCode }"),
               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectMethodThatIUseIndirectly,
                              Localization.Loc("CodeQuery.MethodsIUseIndirectly"),
                              @"from m in Methods
let depth0 = m.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { m, depth0, m.NbLinesOfCode }"),
            });

            // The field entries list the fields that this method uses, directly or by depth.
            listF.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIUseDirectly,
                              CodeQueryMenuKind.SelectFieldThatIUseDirectly,
                              Localization.Loc("CodeQuery.FieldsIUseDirectly"),
                              @"from f in Fields
where f.IsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select f"),

               CreateMenuItem(s_ImageWhoIUseIndirectly,
                              CodeQueryMenuKind.SelectFieldThatIUseIndirectly,
                              Localization.Loc("CodeQuery.FieldsIUseIndirectly"),
                              @"from f in Fields
let depth0 = f.DepthOfIsUsedBy(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { f, depth0 }"),
            });
         }
         else {
            // Third-party methods get the using-me direction for projects, namespaces, files (in
            // C-project or physical mode), types and methods.
            listA.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                              Localization.Loc("CodeQuery.AssembliesUsingMeDirectly"),
                              @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.AssembliesUsingMeIndirectly"),
                              @"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"),
            });

            // These namespace queries qualify the name with FromProject.
            listN.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeDirectly"),
                              @"from n in Namespaces
where n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.NamespacesUsingMeIndirectly"),
                              @"from n in Namespaces
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"),
            });

            // The two file entries are using-me only, one direct and one sorted by depth.
            if (CCApplication.GetInstance().IsCProject || CCApplication.GetInstance().IsPhysical) {
               listFiles.AddRange(new[] {
                  CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                                 Localization.Loc("CodeQuery.FilesUsingMeDirectly"),
                                 @"from f in Files
where f.IsUsing(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
select new { f, f.NbLinesOfCode }"),

                  CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                                 CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                                 Localization.Loc("CodeQuery.FilesUsingMeIndirectly"),
                                 @"from f in Files
let depth0 = f.DepthOfIsUsing(""" + FULL_NAME_TAG.Replace(".", "/") + @""")
where depth0 >= 0
orderby depth0
select new { f, depth0 }"),
               });
            }

            // The type entries, direct and indirect, qualify the name with FromProject.
            listT.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeDirectly,
                              Localization.Loc("CodeQuery.TypesUsingMeDirectly"),
                              @"from t in Types
where t.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select t"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectTypeThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.TypesUsingMeIndirectly"),
                              @"from t in Types
let depth0 = t.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { t, depth0 }"),
            });

            // The method rows include NbLinesOfCode, as they do in the non-third-party branch.
            listM.AddRange(new[] {
               CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                              CodeQueryMenuKind.SelectMethodThatUseMeDirectly,
                              Localization.Loc("CodeQuery.MethodsUsingMeDirectly"),
                              @"from m in Methods
where m.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select new { m, m.NbLinesOfCode }"),

               CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                              CodeQueryMenuKind.SelectMethodThatUseMeIndirectly,
                              Localization.Loc("CodeQuery.MethodsUsingMeIndirectly"),
                              @"from m in Methods
let depth0 = m.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { m, depth0, m.NbLinesOfCode }"),
            });
         }
      }

      /// <summary>
      /// Fields get only "using me" queries, in every mode and for third-party fields as well.
      /// </summary>
      private void GetItemsForField(List<object> listA, 
                                    List<object> listN, 
                                    List<object> listT, 
                                    List<object> listM) {
         // Project queries pass the bare name. The namespace, type and method queries below
         // qualify it with FromProject.
         listA.AddRange(new[] {
            CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                           CodeQueryMenuKind.SelectAssemblyThatUseMeDirectly,
                           Localization.Loc("CodeQuery.AssembliesUsingMeDirectly"),
            @"from a in Projects
where a.IsUsing(""$FullName$"")
select a"
            ),
            CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                           CodeQueryMenuKind.SelectAssemblyThatUseMeIndirectly,
                           Localization.Loc("CodeQuery.AssembliesUsingMeIndirectly"),
@"from a in Projects
let depth0 = a.DepthOfIsUsing(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { a, depth0 }"
            )});

         // Two namespace entries: a direct one, and an indirect one sorted by depth0.
         listN.AddRange(new[] {
            CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                           CodeQueryMenuKind.SelectNamespaceThatUseMeDirectly,
                           Localization.Loc("CodeQuery.NamespacesUsingMeDirectly"),
@"from n in Namespaces
where n.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select n"
            ),
            CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                           CodeQueryMenuKind.SelectNamespaceThatUseMeIndirectly,
                           Localization.Loc("CodeQuery.NamespacesUsingMeIndirectly"),
@"from n in Namespaces
let depth0 = n.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { n, depth0 }"
            )});

         // The type entries have the same two-entry shape as the namespace entries.
         listT.AddRange(new[] {
            CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                           CodeQueryMenuKind.SelectTypeThatUseMeDirectly,
                           Localization.Loc("CodeQuery.TypesUsingMeDirectly"),
@"from t in Types
where t.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select t"
            ),
            CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                           CodeQueryMenuKind.SelectTypeThatUseMeIndirectly,
                           Localization.Loc("CodeQuery.TypesUsingMeIndirectly"),
@"from t in Types
let depth0 = t.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { t, depth0 }"
            )});

         // The method rows include NbLinesOfCode. The write queries below may be appended to this
         // same bucket.
         listM.AddRange(new[] {
            CreateMenuItem(s_ImageWhoIsUsingMeDirectly,
                           CodeQueryMenuKind.SelectMethodThatUseMeDirectly,
                           Localization.Loc("CodeQuery.MethodsUsingMeDirectly"),
@"from m in Methods
where m.IsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
select new { m, m.NbLinesOfCode }"
            ),
            CreateMenuItem(s_ImageWhoIsUsingMeIndirectly,
                           CodeQueryMenuKind.SelectMethodThatUseMeIndirectly,
                           Localization.Loc("CodeQuery.MethodsUsingMeIndirectly"),
@"from m in Methods
let depth0 = m.DepthOfIsUsing(""$FullName$"".FromProject(""$ProjectNamePrefixed$""))
where depth0 >= 0
orderby depth0
select new { m, depth0, m.NbLinesOfCode }"
            )});

         // The write queries are skipped for enum values.
         if (m_CodeElement.KindOfNode != KindOfElement.Field_EnumValue) {
            // The separator is part of the added array, so it appears only together with the write
            // queries. The test is an exact comparison, so only the Field_EnumValue kind itself is
            // excluded.
            listM.AddRange(new object[] {
               new Separator(),  // ---------------
               CreateMenuItem(s_ImageWhoIsWritingMeDirectly,
                              CodeQueryMenuKind.SelectMethodWhoIsWritingMeDirectly,
                              Localization.Loc("CodeQuery.MethodsWritingMeDirectly"),
@"from m in Methods
where m.IsDirectlyWritingField(""$FullName$"")
select m"
               ),

               CreateMenuItem(s_ImageWhoIsWritingMe,
                              CodeQueryMenuKind.SelectMethodWhoIsWritingMeIndirectly,
                              Localization.Loc("CodeQuery.MethodsWritingMeIndirectly"),
@"from m in Methods
let depth0 = m.DepthOfIsWritingField(""$FullName$"")
where depth0 >= 0
orderby depth0
select new { m, depth0 }"
               ),
            });
         }
      }

      /// <summary>
      /// These bitmaps are static and shared by every builder instance.
      /// </summary>
      protected static readonly Bitmap s_ImageEmpty = BitmapManager.Empty;
      /// <summary>
      /// This icon is used by both append entries, in Build and in
      /// InsertOpenOnDependencyMatrixGraph.
      /// </summary>
      protected static readonly Bitmap s_ImageAppendToGraph = BitmapManager.AppendToGraph;
      /// <summary>
      /// This icon is used by the matrix entry in Build and by the matrix parent and first child in
      /// InsertMatrixMenu.
      /// </summary>
      protected static readonly Bitmap s_ImageMatrix = BitmapManager.Matrix;
      /// <summary>
      /// This icon is used by the Show on Dependency Graph entry and by the Dependency Graph
      /// parent.
      /// </summary>
      protected static readonly Bitmap s_ImageGraph = BitmapManager.Graph;
      /// <summary>
      /// This icon is used by the Prompt Builder parent in InsertPromptEngeneering.
      /// </summary>
      protected static readonly Bitmap s_ImagePrompt = BitmapManager.Prompt;
      /// <summary>
      /// This icon is used by the Refactor child of the Prompt Builder submenu.
      /// </summary>
      protected static readonly Bitmap s_ImageRefactoring = BitmapManager.Refactor;
      /// <summary>
      /// This icon is used by the Understand child of the Prompt Builder submenu.
      /// </summary>
      protected static readonly Bitmap s_ImageUnderstand = BitmapManager.Understand;
      protected static readonly Bitmap s_ImageSummary = BitmapManager.InfoBig;
      /// <summary>
      /// This icon is used by the copy-to-columns entry in InsertMatrixMenu.
      /// </summary>
      protected static readonly Bitmap s_ImageExportToMatrixH = BitmapManager.ExportToMatrixH;
      /// <summary>
      /// This icon is used by the copy-to-rows entry in InsertMatrixMenu.
      /// </summary>
      protected static readonly Bitmap s_ImageExportToMatrixV = BitmapManager.ExportToMatrixV;
      protected static readonly Bitmap s_ImageTreemapCenterOn = BitmapManager.TreemapCenterOn;
      /// <summary>
      /// This icon is used by every open-source entry in Build, on the issue path and on the normal
      /// path.
      /// </summary>
      protected static readonly Bitmap s_ImageFile = BitmapManager.cpp;
      /// <summary>
      /// This icon is used only by the project file query in GetItemsForAssembly.
      /// </summary>
      private static readonly Bitmap s_ImageSelectByMetric = BitmapManager.SelectByMetric;
      /// <summary>
      /// This icon is used by the indirect write query that GetItemsForField adds for non-enum
      /// fields.
      /// </summary>
      private static readonly Bitmap s_ImageWhoIsWritingMe = BitmapManager.WhoIsWritingMe;
      /// <summary>
      /// This icon is used by the baseline diff entry that InsertAtBeginning adds.
      /// </summary>
      protected static readonly Bitmap s_ImageDiff = BitmapManager.Diff;

      private static readonly Bitmap s_ImageWhoITagAsAttribute = BitmapManager.WhoITagAsAttribute;
      /// <summary>
      /// This icon marks every direct using-me query, whatever the target collection.
      /// </summary>
      private static readonly Bitmap s_ImageWhoIsUsingMeDirectly = BitmapManager.WhoIsUsingMeDirectly;
      /// <summary>
      /// This icon marks every indirect using-me query, which returns depth0.
      /// </summary>
      private static readonly Bitmap s_ImageWhoIsUsingMeIndirectly = BitmapManager.WhoIsUsingMeIndirectly;
      /// <summary>
      /// This icon marks every direct I-use query.
      /// </summary>
      private static readonly Bitmap s_ImageWhoIUseDirectly = BitmapManager.WhoIUseDirectly;
      /// <summary>
      /// This icon marks every indirect I-use query, which returns depth0.
      /// </summary>
      private static readonly Bitmap s_ImageWhoIUseIndirectly = BitmapManager.WhoIUseIndirectly;
      private static readonly Bitmap s_ImageWhoDeriveFromDirectly = BitmapManager.WhoDeriveFromDirectly;
      private static readonly Bitmap s_ImageWhoDeriveFromIndirectly = BitmapManager.WhoDeriveFromIndirectly;
      private static readonly Bitmap s_ImageWhoImplementMe = BitmapManager.WhoImplementMe;
      private static readonly Bitmap s_ImageWhoCreateMeDirectly = BitmapManager.WhoCreateMeDirectly;
      private static readonly Bitmap s_ImageWhoCreateMeIndirectly = BitmapManager.WhoCreateMeIndirectly;
      private static readonly Bitmap s_ImageWhoIsOfType = BitmapManager.WhoIsOfType;
      private static readonly Bitmap s_ImageWhoReturnType = BitmapManager.WhoReturnType;
      private static readonly Bitmap s_ImageWhoChangesObjectState = BitmapManager.WhoChangesObjectState;
      private static readonly Bitmap s_ImageWhoChangesClassState = BitmapManager.WhoChangesClassState;
      /// <summary>
      /// This icon is used by the direct write query that GetItemsForField adds for non-enum
      /// fields.
      /// </summary>
      private static readonly Bitmap s_ImageWhoIsWritingMeDirectly = BitmapManager.WhoIsWritingMeDirectly;
   }
}
