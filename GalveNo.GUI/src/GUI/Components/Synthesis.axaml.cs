/*
 * Renders a summary card for one code element by loading an SVG asset as an XML document, editing
 * its elements by id, and handing the edited markup to an SVG control. InitSynthesis asks the
 * platform proxy for insight data and, in the callback, passes the returned element and data to
 * PopulateSynthesis. PopulateSynthesis loads the theme-specific asset and writes localized labels
 * through Translate. It then fills in the name, coverage, counts, icons and coupling according to
 * the element's kind, and adds baseline differences when comparing. PopulateMethodSynthesis is a
 * separate method-only variant that always loads the light asset and skips Translate. Both rely on
 * SetNodeValue and SetNodeAttribut, which silently skip ids absent from the asset.
 */
using NodeType = GalveNo.API.CodeModel.KindOfElement;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Svg.Skia;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class Synthesis : UserControl
    {
        /// <summary>
        /// Creates the control; no card is drawn until one of the Populate methods runs.
        /// </summary>
        public Synthesis()
        {
            // Loads the XAML paired with this control so the SvgControl element referenced at the
            // end of each Populate method exists.
            InitializeComponent();
        }

        /// <summary>
        /// Sets one attribute on the first element whose id matches, found with an XPath search
        /// over the whole document. When no element has that id, nothing happens. When the element
        /// exists, it must already carry the attribute: the collection indexer returns null for a
        /// missing name, and the assignment then throws. Names such as "xlink:href" are looked up
        /// by their qualified name as written in the asset.
        /// </summary>
        private void SetNodeAttribut(XmlDocument xmlDoc, string tspanId, string attribut, string value)
        {
            // The id is spliced into the XPath string as given; every caller passes a literal id.
            XmlNode node = xmlDoc.SelectSingleNode($"//*[@id='{tspanId}']");
            if (node != null)
            {
                // This replaces an existing attribute value and never adds a new attribute.
                node.Attributes[attribut].Value = value;
            }
        }

        /// <summary>
        /// Replaces the text of the element with the given id and, when a color is supplied, its
        /// fill attribute. An empty color keeps the asset's own fill. The style parameter is not
        /// read.
        /// </summary>
        private void SetNodeValue(XmlDocument xmlDoc, string tspanId, string newText, string color="", string style="")
        {
            // Find the <tspan> element with the given id
            XmlNode node = xmlDoc.SelectSingleNode($"//*[@id='{tspanId}']");
            // A missing id leaves the document unchanged, so one asset can serve every element
            // kind even when some ids are not used.
            if (node != null)
            {
                // Modify the text inside the <tspan> tag
                node.InnerText = newText;
                // Assigning a color requires the element to already have a fill attribute, for the
                // same reason as in SetNodeAttribut.
                if(color!="")node.Attributes["fill"].Value = color;
            }
        }



        /// <summary>
        /// Writes the localized text for the fixed labels into the asset. PopulateSynthesis calls
        /// this right after loading, so any later write to the same id replaces the translated
        /// default. For example, "coverage" starts as the localized "No Coverage Data" and keeps it
        /// only when coverage data is unavailable.
        /// </summary>
        public void Translate(XmlDocument xmlDoc) {
            SetNodeValue(xmlDoc, "impllabel", Localization.Loc("Code Implementation"));
            SetNodeValue(xmlDoc, "designlabel", Localization.Loc("Code Design"));
            SetNodeValue(xmlDoc, "diffbaselinelabel", Localization.Loc("Diff with baseline"));
            SetNodeValue(xmlDoc, "mediumissueslabel", Localization.Loc("Medium Issues:"));
            SetNodeValue(xmlDoc, "lowissueslabel", Localization.Loc("Low Issues:"));
            SetNodeValue(xmlDoc, "criticalissueslabel", Localization.Loc("Critical Issues:"));
            SetNodeValue(xmlDoc, "highissueslabel", Localization.Loc("High Issues:"));
            SetNodeValue(xmlDoc, "maintainabilitylabel", Localization.Loc("Maintainability:"));
            SetNodeValue(xmlDoc, "newissueslabel", Localization.Loc("New Issues:"));
            SetNodeValue(xmlDoc, "highissueslabel", Localization.Loc("High Issues:"));
            SetNodeValue(xmlDoc, "issueslabel", Localization.Loc("Issues"));
            SetNodeValue(xmlDoc, "coveragelabel", Localization.Loc("Coverage"));
            SetNodeValue(xmlDoc, "summarylabel", Localization.Loc("Summary"));
            // The leading space in the key is passed through to Localization.Loc unchanged for
            // both LOC labels.
            SetNodeValue(xmlDoc, "loclabel", Localization.Loc(" LOC:"));
            SetNodeValue(xmlDoc, "locdifflabel", Localization.Loc(" LOC:"));
            SetNodeValue(xmlDoc, "maintainabilitydifflabel", Localization.Loc("Maintainability:"));
            SetNodeValue(xmlDoc, "eclabel", Localization.Loc("Efferent Coupling:"));
            SetNodeValue(xmlDoc, "aclabel", Localization.Loc("Afferent Coupling:"));
            SetNodeValue(xmlDoc, "cohesionLabel", Localization.Loc("Not Cohesive Types:"));
            // This is the placeholder text for the coverage value itself rather than a label;
            // PopulateSynthesis overwrites it with a percentage when coverage exists.
            SetNodeValue(xmlDoc, "coverage", Localization.Loc("No Coverage Data"));
            SetNodeValue(xmlDoc, "commentsLabel", Localization.Loc("Debt:"));
        }



        /// <summary>
        /// Takes an element id and fetches its insight data through the platform proxy. The card is
        /// drawn only when the callback runs, and it uses the proxy object carried in the returned
        /// data rather than the id passed here.
        /// </summary>
        public void InitSynthesis(int codeEntity)
        {
            CCApplication.GetInstance().PlatformProxy.GetCodeInsightData(codeEntity, (CodeInsightData CodeInsightData) => {             
                PopulateSynthesis(CodeInsightData.NodeBaseProxy, CodeInsightData);
            });
        }


        /// <summary>
        /// Builds and displays the card in a fixed order: load asset, translate labels, name,
        /// coverage and debt, kind-specific counts, shared metrics, kind-specific diff section,
        /// then the comparing or non-comparing fallback texts. Later writes to the same id replace
        /// earlier ones, so the order decides what is shown.
        /// </summary>
        public void PopulateSynthesis(NodeBaseProxy codeEntity, CodeInsightData codeInsightData)
        {
            // With no current application, or any theme variant other than Dark, the light asset
            // is used.
            bool dark = Avalonia.Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
            string path = "avares://XDepend.GUI/Assets/syntheselight.svg";
            if (dark) path = "avares://XDepend.GUI/Assets/synthese.svg";
            XmlDocument xmlDoc = new XmlDocument();
            // The asset is parsed as plain XML so it can be edited by id before rendering.
            xmlDoc.Load(AssetLoader.Open(new Uri(path)));
            // Translation runs first so the kind-specific label texts written below replace these
            // defaults.
            Translate(xmlDoc);
            string name = codeEntity.Name;
            // An id of -1 marks the whole solution, whose proxy name is replaced by a fixed title.
            if (codeEntity.Id == -1)
            {
                name = "Solution";
            }
            // Names of 16 to 19 characters stay on one line but switch to the 14px style. Shorter
            // names keep the asset's font, and 20 or more are split across two lines.
            if (name.Length > 15 && name.Length<20)
            {
                SetNodeAttribut(xmlDoc, "namestyle", "style", "font: 14px Segoe UI, sans-serif; white-space: pre;");
                SetNodeValue(xmlDoc, "name", name);
            }
            else if (name.Length >= 20)
            {
                SetNodeAttribut(xmlDoc, "namestyle", "style", "font: 14px Segoe UI, sans-serif; white-space: pre;");
                // For a 30-character name, characters 0 to 19 go on the first line, moved to y=25.
                // The remaining 10 characters go to the second line through
                // StringHelper.ReduceString with a limit of 25, and that line is made visible at
                // y=40.
                SetNodeValue(xmlDoc, "name", name.Substring(0, 20));
                SetNodeAttribut(xmlDoc, "name", "y", "25");
                string left = name.Substring(20);
                SetNodeValue(xmlDoc, "title2", StringHelper.ReduceString(left, 25));
                SetNodeAttribut(xmlDoc, "title2", "visibility", "visible");
                SetNodeAttribut(xmlDoc, "title2", "y", "40");
            }
            else
            {
                // A global namespace with an empty name gets a localized title instead of a blank
                // line.
                if (codeEntity.KindOfNode == NodeType.GlobalNamespace && name == "") SetNodeValue(xmlDoc, "name", Localization.Loc("Global Namespace"));
                else SetNodeValue(xmlDoc, "name", name);
            }


            // Coverage color bands: below 40 is red, below 70 is orange, otherwise green. For
            // example, 55 gives orange and 70 gives green.
            if (codeInsightData.IsCoverageAvailable)
            {
                SetNodeValue(xmlDoc, "coverage", codeInsightData.PercentageCoverage.ToString() + "% " + Localization.Loc("Covered"));
                if (codeInsightData.PercentageCoverage < 40) SetNodeAttribut(xmlDoc, "coverage", "fill", "red");
                else if(codeInsightData.PercentageCoverage < 70) SetNodeAttribut(xmlDoc, "coverage", "fill", "orange");
                else SetNodeAttribut(xmlDoc, "coverage", "fill", "green");
            }
            // Debt text is written for every kind; unlike the method variant, this call is not
            // wrapped in a try block.
            SetNodeValue(xmlDoc, "comments", codeInsightData.Debt);

            // The kind branches form an else-if chain, so only the first match applies. The
            // solution test by id comes first, then project, namespace, type and method, each
            // checked as flags on KindOfNode.
            if (codeEntity.Id == -1) //solution
            {                               
                // Icons are swapped by pointing the use element's href at a symbol id defined in
                // the asset.
                SetNodeAttribut(xmlDoc, "cImage", "xlink:href", "#solutionImage");

                // The two count slots are reused per kind. For the solution they hold projects and
                // types, for projects and namespaces types and methods, for types methods and
                // fields, and for methods parameters and variables.
                SetNodeValue(xmlDoc, "nsCount", StringHelper.GetFormattedNumber(codeInsightData.NbProjects));
                SetNodeValue(xmlDoc, "typeCount", StringHelper.GetFormattedNumber(codeInsightData.NbTypes));
                SetNodeAttribut(xmlDoc, "nsImage", "xlink:href", "#projectImage");
                SetNodeAttribut(xmlDoc, "tImage", "xlink:href", "#typeImage");
                SetNodeValue(xmlDoc, "codedesign", "<T>: " + StringHelper.GetFormattedNumber(codeInsightData.NbGenerics) + " " + Localization.Loc("Abstracts:") + " " + StringHelper.GetFormattedNumber(codeInsightData.NbAbstracts));
                SetNodeValue(xmlDoc, "cohesionLabel", Localization.Loc("Not Cohesive Types:") + " " + StringHelper.GetFormattedNumber(codeInsightData.NotCohesive));
                // At solution level the coupling labels are renamed to coupled types and methods,
                // and their values come from CoupledTypes and CoupledMethods.
                SetNodeValue(xmlDoc, "aclabel", Localization.Loc("Coupled Types:"));
                SetNodeValue(xmlDoc, "eclabel", Localization.Loc("Coupled Methods:"));
                SetNodeValue(xmlDoc, "ac", StringHelper.GetFormattedNumber(codeInsightData.CoupledTypes));
                SetNodeValue(xmlDoc, "ec", StringHelper.GetFormattedNumber(codeInsightData.CoupledMethods));

            }
            else if ((codeEntity.KindOfNode & NodeType.Project) != 0)
            {                
                SetNodeAttribut(xmlDoc, "cImage", "xlink:href", "#projectImage");

                SetNodeValue(xmlDoc, "nsCount", StringHelper.GetFormattedNumber(codeInsightData.NbTypes));
                SetNodeValue(xmlDoc, "typeCount", StringHelper.GetFormattedNumber(codeInsightData.NbMethods));
                SetNodeAttribut(xmlDoc, "nsImage", "xlink:href", "#typeImage");
                SetNodeAttribut(xmlDoc, "tImage", "xlink:href", "#methodImage");
                // The y values nudge the type and method icons so they line up in the project
                // layout; the namespace branch uses the same offsets.
                SetNodeAttribut(xmlDoc, "nsImage", "y", "13");
                SetNodeAttribut(xmlDoc, "tImage", "y", "10");
                SetNodeValue(xmlDoc, "codedesign", "<T>: " + StringHelper.GetFormattedNumber(codeInsightData.NbGenerics) + " " + Localization.Loc("Abstracts:") + " " + StringHelper.GetFormattedNumber(codeInsightData.NbAbstracts));
                SetNodeValue(xmlDoc, "cohesionLabel", Localization.Loc("Not Cohesive Types:") + " " + StringHelper.GetFormattedNumber(codeInsightData.NotCohesive));

            }
            else if (codeEntity.KindOfNode == NodeType.GlobalNamespace || (codeEntity.KindOfNode & NodeType.Namespace) != 0)
            {
               
                SetNodeAttribut(xmlDoc, "cImage", "xlink:href", "#namespaceImage");

                SetNodeValue(xmlDoc, "nsCount", StringHelper.GetFormattedNumber(codeInsightData.NbTypes));
                SetNodeValue(xmlDoc, "typeCount", StringHelper.GetFormattedNumber(codeInsightData.NbMethods));
                SetNodeAttribut(xmlDoc, "nsImage", "xlink:href", "#typeImage");
                SetNodeAttribut(xmlDoc, "nsImage", "y", "13");
                SetNodeAttribut(xmlDoc, "tImage", "y", "10");
                SetNodeAttribut(xmlDoc, "tImage", "xlink:href", "#methodImage");
                SetNodeValue(xmlDoc, "codedesign", "<T>: " + StringHelper.GetFormattedNumber(codeInsightData.NbGenerics) + " " + Localization.Loc("Abstracts:") + " " + StringHelper.GetFormattedNumber(codeInsightData.NbAbstracts));
                SetNodeValue(xmlDoc, "cohesionLabel", Localization.Loc("Not Cohesive Types:") + " " + StringHelper.GetFormattedNumber(codeInsightData.NotCohesive));

            }            
            else if ((codeEntity.KindOfNode & (NodeType.IInterface | NodeType.Class | NodeType.Struct | NodeType.Enumeration | NodeType.Record | NodeType.Annotation)) != 0)
            {
                // Only a kind exactly equal to IInterface gets the interface icon; any other type
                // kind, including combined flags, gets the type icon.
                if(codeEntity.KindOfNode == NodeType.IInterface)SetNodeAttribut(xmlDoc, "cImage", "xlink:href", "#interfaceImage");
                else SetNodeAttribut(xmlDoc, "cImage", "xlink:href", "#typeImage");

                SetNodeValue(xmlDoc, "nsCount", StringHelper.GetFormattedNumber(codeInsightData.NbMethods));
                SetNodeValue(xmlDoc, "typeCount", StringHelper.GetFormattedNumber(codeInsightData.NbFields));
                SetNodeAttribut(xmlDoc, "nsImage", "xlink:href", "#methodImage");
                SetNodeAttribut(xmlDoc, "tImage", "xlink:href", "#fieldImage");
                SetNodeAttribut(xmlDoc, "tImage", "y", "10");
                // The generic and abstract visuals do not apply to a single type, so they are
                // hidden.
                SetNodeAttribut(xmlDoc, "nbtypesImage", "visibility", "hidden");
                SetNodeAttribut(xmlDoc, "nbabstracts", "visibility", "hidden");
                SetNodeValue(xmlDoc, "codedesign", GetTypeDescription(codeInsightData));
                // A type is flagged as not cohesive only when all three limits are exceeded. For
                // example, LCOM4 0.9 with 12 methods and 11 fields gives red "Not Cohesive", while
                // the same LCOM4 with 5 methods gives green "Cohesive".
                if (codeInsightData.LCOM4 > 0.8 && codeInsightData.NbMethods > 10 && codeInsightData.NbFields > 10)
                    SetNodeValue(xmlDoc, "cohesionLabel", Localization.Loc("Not Cohesive"), "red");
                else
                    SetNodeValue(xmlDoc, "cohesionLabel", Localization.Loc("Cohesive"), "green");
                // The raw LCOM4 value is shown using the default ToString formatting.
                SetNodeValue(xmlDoc, "notcohesive", "LCOM=" + codeInsightData.LCOM4.ToString());

            }
            else if ((codeEntity.KindOfNode & (NodeType.Method)) != 0)
            {
                SetNodeAttribut(xmlDoc, "cImage", "xlink:href", "#methodImage");

                SetNodeValue(xmlDoc, "nsCount", StringHelper.GetFormattedNumber(codeInsightData.NbParams));
                SetNodeValue(xmlDoc, "typeCount", StringHelper.GetFormattedNumber(codeInsightData.NbVars));
                SetNodeAttribut(xmlDoc, "nsImage", "xlink:href", "#paramImage");
                SetNodeAttribut(xmlDoc, "tImage", "xlink:href", "#variableImage");
                SetNodeAttribut(xmlDoc, "nbtypesImage", "visibility", "hidden");
                SetNodeAttribut(xmlDoc, "nbabstracts", "visibility", "hidden");
                // For methods, the design line shows only the CC value in place of the generics
                // and abstracts line.
                SetNodeValue(xmlDoc, "codedesign", "CC: " + StringHelper.GetFormattedNumber(codeInsightData.CC));
                if (codeInsightData.IsGeneric) SetNodeValue(xmlDoc, "cohesionLabel", Localization.Loc("Is Generic"));
                else SetNodeValue(xmlDoc, "cohesionLabel", Localization.Loc("Is Not Generic"));
                // The shared maintainability write further down runs for every kind and replaces
                // this text and color with those from GetPercentHexColor.
                SetNodeValue(xmlDoc, "maintainability", StringHelper.GetFormattedNumber(codeInsightData.MaintainabilityIndex), ColorsManager.GetPercentHexColor(codeInsightData.MaintainabilityIndex));
            }

            // These metrics are written for every kind, after the branch above.
            SetNodeValue(xmlDoc, "loc", StringHelper.GetFormattedNumber(codeInsightData.NbLinesOfCode));
            SetNodeValue(xmlDoc, "maintainability", StringHelper.GetFormattedNumber(codeInsightData.MaintainabilityIndex), GetPercentHexColor(codeInsightData.MaintainabilityIndex));
            SetNodeValue(xmlDoc, "criticalissues", StringHelper.GetFormattedNumber(codeInsightData.NbCriticalIssues));
            SetNodeValue(xmlDoc, "highissues", StringHelper.GetFormattedNumber(codeInsightData.NbHighIssues));
            SetNodeValue(xmlDoc, "mediumissues", StringHelper.GetFormattedNumber(codeInsightData.NbMediumIssues));
            SetNodeValue(xmlDoc, "lowissues", StringHelper.GetFormattedNumber(codeInsightData.NbLowIssues));
            // Type kinds show efferent and afferent coupling, except when KindOfNode is exactly
            // Generic.
            if (((codeEntity.KindOfNode & (NodeType.IInterface | NodeType.Class | NodeType.Struct | NodeType.Enumeration | NodeType.Record | NodeType.Annotation)) != 0)&& codeEntity.KindOfNode != NodeType.Generic)
            {
                SetNodeValue(xmlDoc, "ec", StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling));
                SetNodeValue(xmlDoc, "ac", StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling));
            }
            // Namespaces reuse the coupling slots for used and using-me counts and rename both
            // labels with a brace prefix.
            if(codeEntity.KindOfNode == NodeType.GlobalNamespace || (codeEntity.KindOfNode & NodeType.Namespace) != 0)
            {
                SetNodeValue(xmlDoc, "ec", StringHelper.GetFormattedNumber(codeInsightData.NbUsed));
                SetNodeValue(xmlDoc, "ac", StringHelper.GetFormattedNumber(codeInsightData.NbUsingMe));
                SetNodeValue(xmlDoc, "eclabel", "{ } " + Localization.Loc("Used:"));
                SetNodeValue(xmlDoc, "aclabel", "{ } " + Localization.Loc("Using Me:"));
            }
            // Project coupling values come from EfferentCoupling and AfferentCoupling, with labels
            // renamed to projects used and projects using me.
            if((codeEntity.KindOfNode & NodeType.Project) != 0)
            {
                SetNodeValue(xmlDoc, "ec", StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling));
                SetNodeValue(xmlDoc, "ac", StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling));
                SetNodeValue(xmlDoc, "eclabel", Localization.Loc("Projects Used:"));
                SetNodeValue(xmlDoc, "aclabel", Localization.Loc("Projects Using Me:"));
            }
            if ((codeEntity.KindOfNode & NodeType.Method) != 0)
            {
                SetNodeValue(xmlDoc, "ec", StringHelper.GetFormattedNumber(codeInsightData.EfferentCoupling));
                SetNodeValue(xmlDoc, "ac", StringHelper.GetFormattedNumber(codeInsightData.AfferentCoupling));
            }
            // This solution diff block is a separate if, not part of the chain below. Its icon and
            // diff writes can therefore be followed by the project or namespace block when the
            // solution's KindOfNode also has those flags.
            if (codeEntity.Id == -1) //solution
            {                
                SetNodeAttribut(xmlDoc, "tdiffImage", "xlink:href", "#projectImage");
                SetNodeAttribut(xmlDoc, "interfacediffImage", "xlink:href", "#typeImage");
                // Diff fields are filled only in comparing mode; otherwise the fallback texts at
                // the end apply.
                if (codeInsightData.IsComparing)
                {
                    SetNodeValue(xmlDoc, "locdiff", GetDiffText(codeInsightData.NbLinesOfCode, codeInsightData.OldLoc));
                    SetNodeValue(xmlDoc, "typesdiff", GetDiffText(codeInsightData.NbProjects, codeInsightData.OldNbProjects));
                    SetNodeValue(xmlDoc, "interfacesdiff", GetDiffText(codeInsightData.NbTypes, codeInsightData.OldNbTypes));
                    // An unchanged or higher maintainability index shows its difference in green,
                    // and a drop shows it in red.
                    if (codeInsightData.MaintainabilityIndex >= codeInsightData.OldMaintainability) SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "green");
                    else SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "red");
                }
            }
            // The diff rows mirror the counts shown above: types and methods for projects and
            // namespaces, methods and fields for types, parameters and variables for methods.
            if ((codeEntity.KindOfNode & NodeType.Project) != 0 || codeEntity.KindOfNode == NodeType.GlobalNamespace || (codeEntity.KindOfNode & NodeType.Namespace) != 0)
            {              
                SetNodeAttribut(xmlDoc, "tdiffImage", "xlink:href", "#typeImage");
                SetNodeAttribut(xmlDoc, "interfacediffImage", "xlink:href", "#methodImage");
                SetNodeAttribut(xmlDoc, "tdiffImage", "y", "13");
                SetNodeAttribut(xmlDoc, "interfacediffImage", "y", "10");
                if (codeInsightData.IsComparing)
                {
                    SetNodeValue(xmlDoc, "locdiff", GetDiffText(codeInsightData.NbLinesOfCode, codeInsightData.OldLoc));
                    SetNodeValue(xmlDoc, "typesdiff", GetDiffText(codeInsightData.NbTypes, codeInsightData.OldNbTypes));
                    SetNodeValue(xmlDoc, "interfacesdiff", GetDiffText(codeInsightData.NbMethods, codeInsightData.OldNbMethods));
                    if (codeInsightData.MaintainabilityIndex >= codeInsightData.OldMaintainability) SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "green");
                    else SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "red");
                }
            }
            else if((codeEntity.KindOfNode & (NodeType.IInterface | NodeType.Class | NodeType.Struct | NodeType.Enumeration | NodeType.Record | NodeType.Annotation)) != 0)
            {
                SetNodeAttribut(xmlDoc, "tdiffImage", "xlink:href", "#methodImage");
                SetNodeAttribut(xmlDoc, "interfacediffImage", "xlink:href", "#fieldImage");
                if (codeInsightData.IsComparing)
                {
                    SetNodeValue(xmlDoc, "locdiff", GetDiffText(codeInsightData.NbLinesOfCode, codeInsightData.OldLoc));
                    SetNodeValue(xmlDoc, "typesdiff", GetDiffText(codeInsightData.NbMethods, codeInsightData.OldNbMethods));
                    SetNodeValue(xmlDoc, "interfacesdiff", GetDiffText(codeInsightData.NbFields, codeInsightData.OldNbFields));
                    if (codeInsightData.MaintainabilityIndex >= codeInsightData.OldMaintainability) SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "green");
                    else SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "red");
                }
            }
            else if ((codeEntity.KindOfNode & NodeType.Method) != 0)
            {
                SetNodeAttribut(xmlDoc, "tdiffImage", "xlink:href", "#paramImage");
                SetNodeAttribut(xmlDoc, "interfacediffImage", "xlink:href", "#variableImage");

                if (codeInsightData.IsComparing)
                {
                    SetNodeValue(xmlDoc, "locdiff", GetDiffText(codeInsightData.NbLinesOfCode, codeInsightData.OldLoc));
                    SetNodeValue(xmlDoc, "typesdiff", GetDiffText(codeInsightData.NbParams, codeInsightData.OldNbParams));
                    SetNodeValue(xmlDoc, "interfacesdiff", GetDiffText(codeInsightData.NbVars, codeInsightData.OldNbVars));
                    if (codeInsightData.MaintainabilityIndex >= codeInsightData.OldMaintainability) SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "green");
                    else SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "red");
                    // Any exception while formatting or writing new issues is swallowed so the
                    // card is still rendered. The same value is written again by the shared
                    // comparing block below.
                    try
                    {
                        SetNodeValue(xmlDoc, "newissues", StringHelper.GetFormattedNumber(codeInsightData.NewIssues));
                    }
                    catch (Exception) { }
                }
            }

            // New issues are written in comparing mode for every kind, not only methods.
            if (codeInsightData.IsComparing)
            {
                try
                {
                    SetNodeValue(xmlDoc, "newissues", StringHelper.GetFormattedNumber(codeInsightData.NewIssues));
                }
                catch (Exception) { }
            }
            // Without a baseline every diff slot gets a placeholder. The second locdiff write
            // replaces the first, so "N/A" is what remains, and the maintainability and new issues
            // placeholders are colored white.
            if (!codeInsightData.IsComparing)
            {           
                SetNodeValue(xmlDoc, "locdiff", "no baseline");
                SetNodeValue(xmlDoc, "locdiff", "N/A");
                SetNodeValue(xmlDoc, "typesdiff", "N/A");
                SetNodeValue(xmlDoc, "interfacesdiff", "N/A");                
                SetNodeValue(xmlDoc, "maintainabilitydiff", "N/A", "white");
                SetNodeValue(xmlDoc, "newissues", "N/A", "white");
            }

            // The edited document is serialized and handed to the SVG control as its source
            // markup; nothing is drawn before this line.
            SvgControl.Source = xmlDoc.OuterXml;
        }

        /// <summary>
        /// Draws a method card from the light asset without calling Translate, so the asset's own
        /// label texts stay. Coupling here is judged from NbUsed rather than from the coupling
        /// fields used by PopulateSynthesis.
        /// </summary>
        public void PopulateMethodSynthesis(NodeBaseProxy method, CodeInsightData codeInsightData)
        {
            
            string path = "avares://XDepend.GUI/Assets/syntheselight.svg";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(AssetLoader.Open(new Uri(path)));
            string name = method.Name;
            // Same name layout rules as in PopulateSynthesis: 16 to 19 characters get the 14px
            // style, and 20 or more are split with the rest reduced to 25.
            if (name.Length > 15 && name.Length < 20)
            {
                SetNodeAttribut(xmlDoc, "namestyle", "style", "font: 14px Segoe UI, sans-serif; white-space: pre;");
                SetNodeValue(xmlDoc, "name", name);
            }
            else if (name.Length>=20)
            {
                SetNodeAttribut(xmlDoc, "namestyle", "style", "font: 14px Segoe UI, sans-serif; white-space: pre;");
                SetNodeValue(xmlDoc, "name", name.Substring(0, 20));
                SetNodeAttribut(xmlDoc, "name", "y", "25");
                string left = name.Substring(20);
                SetNodeValue(xmlDoc, "title2", StringHelper.ReduceString(left, 25));
                SetNodeAttribut(xmlDoc, "title2", "visibility", "visible");
                SetNodeAttribut(xmlDoc, "title2", "y", "40");
            }
            else SetNodeValue(xmlDoc, "name", name);

            if (codeInsightData.IsCoverageAvailable)
            {
                SetNodeValue(xmlDoc, "coverage", codeInsightData.PercentageCoverage.ToString() + "% " + Localization.Loc("Covered"));
                if (codeInsightData.PercentageCoverage < 40) SetNodeAttribut(xmlDoc, "coverage", "fill", "red");
                else if (codeInsightData.PercentageCoverage < 70) SetNodeAttribut(xmlDoc, "coverage", "fill", "orange");
                else SetNodeAttribut(xmlDoc, "coverage", "fill", "green");
            }
            // A failure while writing debt is swallowed so the remaining fields are still filled.
            try
            {
                SetNodeValue(xmlDoc, "comments", codeInsightData.Debt);
            }
            catch (Exception) { }
            

            SetNodeAttribut(xmlDoc, "cImage", "xlink:href", "#methodImage");
            //desc

            SetNodeValue(xmlDoc, "codedesign", GetMethodDescription(codeInsightData));
            SetNodeValue(xmlDoc, "nsCount", StringHelper.GetFormattedNumber(codeInsightData.NbParams));
            SetNodeValue(xmlDoc, "typeCount", StringHelper.GetFormattedNumber(codeInsightData.NbVars));
            SetNodeAttribut(xmlDoc, "nsImage", "xlink:href", "#paramImage");
            SetNodeAttribut(xmlDoc, "tImage", "xlink:href", "#variableImage");
            // Type-level visuals do not apply to a method, so they are hidden.
            SetNodeAttribut(xmlDoc, "nbtypesImage", "visibility", "hidden");
            SetNodeAttribut(xmlDoc, "nbabstracts", "visibility", "hidden");
            SetNodeValue(xmlDoc, "loc", StringHelper.GetFormattedNumber(codeInsightData.NbLinesOfCode));
            SetNodeValue(xmlDoc, "maintainability", StringHelper.GetFormattedNumber(codeInsightData.MaintainabilityIndex), GetPercentHexColor(codeInsightData.MaintainabilityIndex));
            // An exception from any of the four issue writes stops the remaining writes in this
            // block but not the rest of the card.
            try
            {
                SetNodeValue(xmlDoc, "criticalissues", StringHelper.GetFormattedNumber(codeInsightData.NbCriticalIssues));
                SetNodeValue(xmlDoc, "highissues", StringHelper.GetFormattedNumber(codeInsightData.NbHighIssues));
                SetNodeValue(xmlDoc, "mediumissues", StringHelper.GetFormattedNumber(codeInsightData.NbMediumIssues));
                SetNodeValue(xmlDoc, "lowissues", StringHelper.GetFormattedNumber(codeInsightData.NbLowIssues));
            }
            catch (Exception) { }
            
            // The coupling slots hold used and using-me counts for methods.
            SetNodeValue(xmlDoc, "ec", StringHelper.GetFormattedNumber(codeInsightData.NbUsed));
            SetNodeValue(xmlDoc, "ac", StringHelper.GetFormattedNumber(codeInsightData.NbUsingMe));
            // More than 25 used elements marks the method as highly coupled; for example, 26 gives
            // red "Highly Coupled" and 25 gives green "Low Coupled". These labels are English
            // literals, not localized.
            if (codeInsightData.NbUsed > 25) SetNodeValue(xmlDoc, "cohesionLabel", "Highly Coupled", "red");
            else SetNodeValue(xmlDoc, "cohesionLabel", "Low Coupled", "green");
           
            
            // Comparing Mode
            if (codeInsightData.IsComparing)
            {
                SetNodeValue(xmlDoc, "locdiff", GetDiffText(codeInsightData.NbLinesOfCode, codeInsightData.OldLoc));
                SetNodeAttribut(xmlDoc, "tdiffImage", "xlink:href", "#paramImage");
                SetNodeAttribut(xmlDoc, "interfacediffImage", "xlink:href", "#variableImage");

                SetNodeValue(xmlDoc, "typesdiff", GetDiffText(codeInsightData.NbParams, codeInsightData.OldNbParams));
                SetNodeValue(xmlDoc, "interfacesdiff", GetDiffText(codeInsightData.NbVars, codeInsightData.OldNbVars));
                if (codeInsightData.MaintainabilityIndex >= codeInsightData.OldMaintainability) SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "green");
                else SetNodeValue(xmlDoc, "maintainabilitydiff", GetDiffText(codeInsightData.MaintainabilityIndex, codeInsightData.OldMaintainability), "red");
                try
                {
                    SetNodeValue(xmlDoc, "newissues", StringHelper.GetFormattedNumber(codeInsightData.NewIssues));
                }
                catch (Exception) { }
            }
            else
            {                
                // Outside comparing mode only locdiff gets a placeholder; the other diff slots
                // keep the asset's text.
                SetNodeValue(xmlDoc, "locdiff", "no baseline");
            }



            SvgControl.Source = xmlDoc.OuterXml;
        }

        /// <summary>
        /// Maps a percentage to a fill color: below 20 returns "#EC5E69", and all other values
        /// return "green". For example, 19 gives "#EC5E69" while 20 and 85 both give "green".
        /// </summary>
        public string GetPercentHexColor(int percent)
        {
            if (percent < 20) return "#EC5E69";
            else if (percent >= 20 && percent < 60) return "green";
            else return "green";
        }

        /// <summary>
        /// Maps a CC value to a color: above 20 returns "#EC5E69", 15 through 20 returns "#FD832A",
        /// and lower values return "green". For example, 21, 15 and 14 fall into the three bands in
        /// that order.
        /// </summary>
        public string GetCCColorHex(int cc)
        {
            if (cc > 20) return "#EC5E69";
            else if (cc >= 15 && cc <= 20) return "#FD832A";
            else return "green";
        }


        /// <summary>
        /// Formats a change from a baseline with an explicit sign, using the default ToString
        /// formatting. For example, 120 against 100 gives "+20", 90 against 100 gives "-10", and
        /// equal values give "+0". Signed integer arguments bind to this overload, since they
        /// convert implicitly to double but not to uint.
        /// </summary>
        public string GetDiffText(double value, double oldvalue)
        {
            if (value == oldvalue) return "+0";
            // The difference is always computed as larger minus smaller, and the sign is added as
            // text.
            return value > oldvalue ? "+" + (value - oldvalue).ToString() : "-" + (oldvalue - value).ToString();
        }

        /// <summary>
        /// Unsigned variant of the diff text. Subtracting the smaller value from the larger avoids
        /// unsigned wraparound, which would turn 5 minus 8 into a huge positive number instead of
        /// "-3".
        /// </summary>
        public string GetDiffText(uint value, uint oldvalue)
        {
            if (value == oldvalue) return "+0";
            return value > oldvalue ? "+" + (value - oldvalue).ToString() : "-" + (oldvalue - value).ToString();
        }

        /// <summary>
        /// Builds the type design line in three parts. The prefix is Abstract, Generic or Concrete,
        /// with Abstract taking precedence over Generic. Then comes " struct" or " class", and when
        /// base classes are known, the number of bases. Because the prefix ends with a space and
        /// the kind word starts with one, the words are separated by two spaces.
        /// </summary>
        public string GetTypeDescription(CodeInsightData codeInsightData)
        {
            string desc = Localization.Loc("Concrete") + " ";
            if (codeInsightData.IsAbstract) desc = Localization.Loc("Abstract") + " ";
            else if (codeInsightData.IsGeneric) desc = Localization.Loc("Generic")+" ";            
            if (codeInsightData.IsStruct) desc += " struct";
            else
            { desc += " class"; }
            // A null BaseClasses leaves out the bases suffix entirely. The plural marker from
            // Localization.Plural is appended only when there is more than one base.
            if(codeInsightData.BaseClasses!=null)desc += " " + Localization.Loc("with") + " " + codeInsightData.BaseClasses.Count().ToString() + " " + Localization.Loc("base") + (codeInsightData.BaseClasses.Count()>1?Localization.Plural("s"):"");
            return desc;
        }

        /// <summary>
        /// Builds an English, unlocalized method phrase. Access defaults to Public, with Protected
        /// taking precedence over Private, and pure taking precedence over virtual. For example, a
        /// private virtual method gives "Private  virtual method", with two spaces because both
        /// pieces carry one.
        /// </summary>
        public string GetMethodDescription(CodeInsightData codeInsightData)
        {
            string desc = "Public ";
            if (codeInsightData.IsProtected) desc = "Protected ";
            else if (codeInsightData.IsPrivate) desc = "Private ";            
            if (codeInsightData.IsPure) desc += " pure virtual";
            else if (codeInsightData.IsVirtual) desc += " virtual";            
            else{ desc += " concrete"; }
            // The closing word is always appended, whatever access and virtuality were found.
            desc += " method";            
            return desc;
        }

    }
}
