using System;
using Avalonia.Media.Imaging;
using GalveNo.API.Analysis;
using GalveNo.API.CodeModel;
using GalveNo.API.Issue;
using GalveNo.CodeModel;


namespace GalveNo.Helpers;

public class BitmapManager
{
    public static Bitmap CodeSearch;
    public static Bitmap CodeMap; // named Treemap.png in depend

    public static Bitmap Skills;
    public static Bitmap Help;
    public static Bitmap Unpin;
    public static Bitmap Pin;
    public static Bitmap Analysis;
    public static Bitmap Scope;
    public static Bitmap Settings;
    public static Bitmap StatusQGWarn;
    public static Bitmap Debt;
    public static Bitmap Dashboard;
    public static Bitmap Toolbox;
    public static Bitmap Copy;
    public static Bitmap Paste;
    // Alt bitmaps
    public static Bitmap Insight;
    public static Bitmap Wizard;
    public static Bitmap NodeIcon_Assembly;
    public static Bitmap NodeIcon_Assembly16;
    public static Bitmap NodeIcon_JavaProject;
    public static Bitmap NodeIcon_Solution;
    public static Bitmap NodeIcon_Namespace;
    public static Bitmap NodeIcon_Namespace16;
    public static Bitmap NodeIcon_NamespaceContainer;
    public static Bitmap NodeIcon_Package;
    public static Bitmap NodeIcon_ClassPublic;
    public static Bitmap NodeIcon_JavaClass;
    public static Bitmap NodeIcon_JavaInterface;
    public static Bitmap NodeIcon_MethodPublic1;
    public static Bitmap NodeIcon_MethodPublic;
    public static Bitmap NodeIcon_MethodPublicStatic;
    public static Bitmap NodeIcon_MethodPublicVirtual;
    public static Bitmap NodeIcon_MethodPrivate;
    public static Bitmap NodeIcon_MethodPrivateStatic;
    public static Bitmap NodeIcon_MethodPrivateVirtual;
    public static Bitmap NodeIcon_MethodProtected;
    public static Bitmap NodeIcon_MethodProtectedStatic;
    public static Bitmap NodeIcon_MethodProtectedVirtual;
    public static Bitmap NodeIcon_ConstructorPublic;
    public static Bitmap NodeIcon_ConstructorProtected;
    public static Bitmap NodeIcon_ConstructorPrivate;
    public static Bitmap NodeIcon_ConstructorStatic;
    public static Bitmap NodeIcon_FieldPublic;
    public static Bitmap NodeIcon_FieldPublicStatic;
    public static Bitmap NodeIcon_FieldPrivate;
    public static Bitmap NodeIcon_FieldPrivateStatic;
    public static Bitmap NodeIcon_FieldProtected;
    public static Bitmap NodeIcon_FieldProtectedStatic;


    public static Bitmap Module;
    public static Bitmap NodeIcon_Globals;
    public static Bitmap Source;
    public static Bitmap Compare;
    public static Bitmap CallGraph;
    public static Bitmap CallGraph2;
    public static Bitmap NodeIcon_Application;
    public static Bitmap IndirectDepth;
    public static Bitmap NodeIcon_Enum;
    public static Bitmap NodeIcon_EnumValue;
    public static Bitmap NodeIcon_Struct;
    public static Bitmap NodeIcon_Interface;
    public static Bitmap NodeIcon_PropertyGetter;
    public static Bitmap NodeIcon_PropertySetter;
    public static Bitmap Warning;
    public static Bitmap Severity_Blocker;
    public static Bitmap Severity_Critical;
    public static Bitmap Severity_High;
    public static Bitmap Severity_Medium;
    public static Bitmap Severity_Low;
    public static Bitmap QualityGate_Fail;
    public static Bitmap QualityGate_Pass;
    public static Bitmap QualityGate_Warn;
    public static Bitmap Rule_Pass;
    public static Bitmap Rule_Violated;
    public static Bitmap Rule_Critical;
    public static Bitmap Suggestion;
    public static Bitmap LorvoraLogo;
    public static Bitmap Close;
    public static Bitmap Create;
    public static Bitmap Open;
    public static Bitmap Folder;
    public static Bitmap File;
    public static Bitmap Tag;
    public static Bitmap Gate;
    public static Bitmap Query;
    public static Bitmap Rule;
    public static Bitmap RulesGroup;
    public static Bitmap Metric;
    public static Bitmap RedFlag;
    public static Bitmap YellowFlag;
    public static Bitmap GreenFlag;
    public static Bitmap Chart;
    public static Bitmap FailedGate;
    public static Bitmap PassGate;
    public static Bitmap WarnGate;
    public static Bitmap RedArrow;
    public static Bitmap ArrowBoth;
    public static Bitmap ArrowLeft;
    public static Bitmap ArrowUp;
    public static Bitmap RedCycle;
    public static Bitmap NormalUp;
    public static Bitmap NormalDown;
    public static Bitmap OkUp;
    public static Bitmap KODown;
    public static Bitmap KOUp;
    public static Bitmap OKDown;
    public static Bitmap NODIFF;
    public static Bitmap Remove;
    public static Bitmap Extension;
    public static Bitmap Diff;
    public static Bitmap Testing;
    public static Bitmap User;
    public static Bitmap IxlaVelLogo;
    public static Bitmap Plus;
    public static Bitmap Minus;
    public static Bitmap CFile;
    public static Bitmap CppFile;
    public static Bitmap HFile;
    public static Bitmap Run;
    public static Bitmap Empty;
    public static Bitmap AppendToGraph;
    public static Bitmap Matrix;
    public static Bitmap Graph;
    public static Bitmap Prompt;
    public static Bitmap Understand;
    public static Bitmap Refactor;
    public static Bitmap InfoBig;
    public static Bitmap ExportToMatrixH;
    public static Bitmap ExportToMatrixV;
    public static Bitmap TreemapCenterOn;
    public static Bitmap cpp;
    public static Bitmap JavaWhiteLogo;
    public static Bitmap JavaLogo;
    public static Bitmap SelectByMetric;
    public static Bitmap WhoIsWritingMe;
    public static Bitmap WhoITagAsAttribute;

    public static Bitmap WhoIsUsingMeDirectly;
    public static Bitmap WhoIsUsingMeIndirectly;
    public static Bitmap WhoIUseDirectly;
    public static Bitmap WhoIUseIndirectly;
    public static Bitmap WhoDeriveFromDirectly;
    public static Bitmap WhoDeriveFromIndirectly;
    public static Bitmap WhoImplementMe;
    public static Bitmap WhoCreateMeDirectly;
    public static Bitmap WhoCreateMeIndirectly;
    public static Bitmap WhoIsOfType;
    public static Bitmap WhoReturnType;
    public static Bitmap WhoChangesObjectState;
    public static Bitmap WhoChangesClassState;
    public static Bitmap WhoIsWritingMeDirectly;
    public static Bitmap Play;
    public static Bitmap Pause;
    public static Bitmap Stop;
    public static Bitmap TrafficRed, TrafficOrange, TrafficGreen;

    /// <summary>
    /// Compares against the enum member names as text, so the match is case-sensitive and must use
    /// the exact spelling Severity.ToString() produces. Null, an empty string or an unknown name
    /// falls back to the High icon.
    /// </summary>
    public static Bitmap GetBitmapForSeverity(string severity)
    {
        if (severity == Severity.Blocker.ToString())
            return Severity_Blocker;
        if (severity == Severity.Critical.ToString())
            return Severity_Critical;
        if (severity == Severity.High.ToString())
            return Severity_High;
        if (severity == Severity.Medium.ToString())
            return Severity_Medium;
        if (severity == Severity.Low.ToString())
            return Severity_Low;

        return Severity_High;
    }

    /// <summary>
    /// Maps a code element kind to its icon by a chain of equality checks, so the first match wins
    /// and the order of the checks sets the precedence. Kinds with no case fall through to the
    /// public field icon.
    /// </summary>
    public static Bitmap GetBitmap(KindOfElement kindOfElement)
    {
        // In a Java analysis the project and package kinds get Java-specific icons first; every
        // other kind, and every kind in other languages, goes through the shared checks below.
        if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.JAVA)
        {
            if (kindOfElement == KindOfElement.Jproject)
                return NodeIcon_JavaProject;
            if (kindOfElement == KindOfElement.Package)
                return NodeIcon_Package;
            if (kindOfElement == KindOfElement.PackageContainer)
                return NodeIcon_Package;
        }

        if (kindOfElement == KindOfElement.BuildIssue)
            return Severity_High;
        if (kindOfElement == KindOfElement.Solution)
            return NodeIcon_Solution;
        if (kindOfElement == KindOfElement.MethodPublic)
            return NodeIcon_MethodPublic;
        if (kindOfElement == KindOfElement.MethodPublicStatic)
            return NodeIcon_MethodPublicStatic;
        if (kindOfElement == KindOfElement.MethodPublicVirtual)
            return NodeIcon_MethodPublicVirtual;
        if (kindOfElement == KindOfElement.MethodProtected)
            return NodeIcon_MethodProtected;
        if (kindOfElement == KindOfElement.MethodProtectedStatic)
            return NodeIcon_MethodProtectedStatic;
        if (kindOfElement == KindOfElement.MethodProtectedVirtual)
            return NodeIcon_MethodProtectedVirtual;
        if (kindOfElement == KindOfElement.MethodPrivate)
            return NodeIcon_MethodPrivate;
        if (kindOfElement == KindOfElement.MethodPrivateStatic)
            return NodeIcon_MethodPrivateStatic;
        if (kindOfElement == KindOfElement.MethodPrivateVirtual)
            return NodeIcon_MethodPrivateVirtual;
        if (kindOfElement == KindOfElement.FieldPublic)
            return NodeIcon_FieldPublic;
        if (kindOfElement == KindOfElement.FieldPublicStatic)
            return NodeIcon_FieldPublicStatic;
        if (kindOfElement == KindOfElement.FieldProtected)
            return NodeIcon_FieldProtected;
        if (kindOfElement == KindOfElement.FieldProtectedStatic)
            return NodeIcon_FieldProtectedStatic;
        if (kindOfElement == KindOfElement.FieldPrivate)
            return NodeIcon_FieldPrivate;
        if (kindOfElement == KindOfElement.FieldPrivateStatic)
            return NodeIcon_FieldPrivateStatic;

        if (kindOfElement == KindOfElement.ConstructorPublic)
            return NodeIcon_ConstructorPublic;
        if (kindOfElement == KindOfElement.ConstructorProtected)
            return NodeIcon_ConstructorProtected;
        if (kindOfElement == KindOfElement.ConstructorPrivate)
            return NodeIcon_ConstructorPrivate;
        if (kindOfElement == KindOfElement.ConstructorStatic)
            return NodeIcon_ConstructorStatic;
        if (kindOfElement == KindOfElement.GlobalsContainer)
            return NodeIcon_Globals;
        // Internal, public and private types all share the public class icon.
        if (kindOfElement == KindOfElement.TypeInternal)
            return NodeIcon_ClassPublic;
        if (kindOfElement == KindOfElement.TypePublic)
            return NodeIcon_ClassPublic;
        if (kindOfElement == KindOfElement.TypePrivate)
            return NodeIcon_ClassPublic;
        if (kindOfElement == KindOfElement.Struct)
            return NodeIcon_Struct;
        if (kindOfElement == KindOfElement.Enum)
            return NodeIcon_Enum;
        if (kindOfElement == KindOfElement.EnumValue)
            return NodeIcon_EnumValue;
        if (kindOfElement == KindOfElement.Jar)
            return NodeIcon_Assembly;
        if (kindOfElement == KindOfElement.Interface)
            return NodeIcon_Interface;
        if (kindOfElement == KindOfElement.Namespace)
            return NodeIcon_Namespace;
        if (kindOfElement == KindOfElement.NamespaceContainer)
            return NodeIcon_NamespaceContainer;
        if (kindOfElement == KindOfElement.PreProcFolder)
            return Folder;
        if (kindOfElement == KindOfElement.UEFile)
            return CFile;
        if (kindOfElement == KindOfElement.CppFile)
            return CppFile;
        if (kindOfElement == KindOfElement.HeaderFile)
            return HFile;
        if (kindOfElement == KindOfElement.Severity_Blocker)
            return Severity_Blocker;
        if (kindOfElement == KindOfElement.Severity_Critical)
            return Severity_Critical;
        if (kindOfElement == KindOfElement.Severity_High)
            return Severity_High;
        if (kindOfElement == KindOfElement.Severity_Medium)
            return Severity_Medium;
        if (kindOfElement == KindOfElement.Severity_Low)
            return Severity_Low;
        if (kindOfElement == KindOfElement.QualityGatePass)
            return QualityGate_Pass;
        if (kindOfElement == KindOfElement.QualityGateFail)
            return QualityGate_Fail;
        if (kindOfElement == KindOfElement.QualityGateWarn)
            return QualityGate_Warn;
        if (kindOfElement == KindOfElement.Rule_Critical)
            return Rule_Critical;
        if (kindOfElement == KindOfElement.RuleViolated)
            return Rule_Violated;
        if (kindOfElement == KindOfElement.RulePass)
            return Rule_Pass;
        // This compares against the three file flags combined, so it matches only a value equal to
        // exactly that combination. A single file kind was already matched by its own check above.
        if (kindOfElement == (KindOfElement.UEFile | KindOfElement.CppFile | KindOfElement.HeaderFile))
            return File;
        // PreProcFolder is already handled by an earlier check with the same result, so this line
        // never changes the outcome.
        if (kindOfElement == KindOfElement.PreProcFolder)
            return Folder;
        return NodeIcon_FieldPublic;
    }

    /// <summary>
    /// Matches lowercase kind names exactly, so "Project" or "Method" will not match here and will
    /// get the public field icon.
    /// </summary>
    public static Bitmap GetBitmapByKind(string kindOfNode)
    {
        if (kindOfNode == "project")
        {
            return NodeIcon_Assembly;
        }

        if (kindOfNode == "namespace")
        {
            return NodeIcon_Namespace;
        }

        if (kindOfNode == "type")
        {
            return NodeIcon_ClassPublic;
        }

        if (kindOfNode == "method")
        {
            // Both NodeIcon_MethodPublic1 and NodeIcon_MethodPublic come from the same file, so
            // switching between them does not change the icon.
            return NodeIcon_MethodPublic1;
        }

        if (kindOfNode == "field")
            return NodeIcon_FieldPublic;

        return NodeIcon_FieldPublic;
    }

#if false // the same as GetBitmap(KindOfElement) above: KindOfNode is KindOfElement
    /// <summary>
    /// The typed form of GetBitmapByKind: each KindOfNode value returns the same icon as its
    /// lowercase name there, and unknown values also fall back to the public field icon.
    /// </summary>
    public static Bitmap GetBitmap(KindOfNode kindOfNode)
    {
        if (kindOfNode == KindOfNode.Application)
        {
            return NodeIcon_Assembly;
        }

        if (kindOfNode == KindOfNode.Namespace)
        {
            return NodeIcon_Namespace;
        }

        if (kindOfNode == KindOfNode.Type)
        {
            return NodeIcon_ClassPublic;
        }

        if (kindOfNode == KindOfNode.Method)
        {
            return NodeIcon_MethodPublic1;
        }

        if (kindOfNode == KindOfNode.Field)
            return NodeIcon_FieldPublic;

        return NodeIcon_FieldPublic;
    }
#endif

    /// <summary>
    /// Returns a path rather than a loaded Bitmap and matches capitalized kind names, unlike
    /// GetBitmapByKind. The paths always point at the normal Assets folder and never the dark one,
    /// whatever theme Init was given.
    /// </summary>
    public static string GetBitmapName(string kind)
    {
        // These file names must match the asset casing exactly, so ".PNG" here has to stay in step
        // with the bundled files.
        if (kind == "Project") return "avares://XDepend.GUI/Assets/NodeIcon_Assembly.PNG";
        if (kind == "Namespace") return "avares://XDepend.GUI/Assets/NodeIcon_Namespace.PNG";
        if (kind == "Type") return "avares://XDepend.GUI/Assets/NodeIcon_ClassPublic.PNG";
        if (kind == "Method") return "avares://XDepend.GUI/Assets/NodeIcon_MethodPublic1.PNG";
        if (kind == "Field") return "avares://XDepend.GUI/Assets/NodeIcon_FieldPublic.PNG";
        return "avares://XDepend.GUI/Assets/NodeIcon_FieldPublic.PNG";
    }

    /// <summary>
    /// Loads every shared icon from the chosen theme folder and overwrites all the static fields,
    /// so it must run before any getter is used; until then every field is null and the getters
    /// return null. Calling it again with another isDark value reloads the whole set for that
    /// theme.
    /// </summary>
    public static void Init(bool isDark)
    {
        // Choose folder based on isDark
        string folder = isDark ? "Assets/Dark/" : "Assets/";

        // Preload icons with dynamic folder
        JavaWhiteLogo = LoadBitmap(folder + "JArchitectWhiteLogo.png");
        // Several fields share one asset file and are loaded as separate Bitmap instances, for
        // example insight.png feeds InfoBig, TreemapCenterOn, SelectByMetric, WhoITagAsAttribute
        // and Insight.
        JavaLogo = LoadBitmap(folder + "javafavicon.ico");
        Play = LoadBitmap(folder + "playtour.png");
        Pause = LoadBitmap(folder + "pausetour.png");
        Stop = LoadBitmap(folder + "stoptour.png");
        TrafficRed = LoadBitmap(folder + "icons8-vertical-traffic-light-red.png");
        TrafficOrange = LoadBitmap(folder + "icons8-vertical-traffic-light-orange.png");
        TrafficGreen = LoadBitmap(folder + "icons8-vertical-traffic-light-green.png");

        Scope = LoadBitmap(folder + "BuildMatchAllFilter_16x.png");
        CodeMap = LoadBitmap(folder + "Treemap.png");
        CodeSearch = LoadBitmap(folder + "icons8-search-48.png");
        Skills = LoadBitmap(folder + "skills.png");
        Pin = LoadBitmap(folder + "FlagRed.png");
        Unpin = LoadBitmap(folder + "Flag.png");
        Analysis = LoadBitmap(folder + "icons8-analysis-48.png");
        Toolbox = LoadBitmap(folder + "Toolbox_16x.png");
        Settings = LoadBitmap(folder + "config.png");
        Help = LoadBitmap(folder + "help.png");
        Refactor = LoadBitmap(folder + "refactor.png");
        Understand = LoadBitmap(folder + "understand.png");
        Debt = LoadBitmap(folder + "icons8-issue-58.png");
        Empty = LoadBitmap(folder + "Empty.png");
        Copy = LoadBitmap(folder + "Copy_16x.png");
        Paste = LoadBitmap(folder + "Paste_16x.png");
        Run = LoadBitmap(folder + "Run.png");
        Module = LoadBitmap(folder + "ModulePublic.png");
        AppendToGraph = LoadBitmap(folder + "AppendToGraph.png");
        Matrix = LoadBitmap(folder + "ExportToMatrix.PNG");
        Graph = LoadBitmap(folder + "graph.png");
        InfoBig = LoadBitmap(folder + "insight.png");
        ExportToMatrixH = LoadBitmap(folder + "ExportToMatrixH.PNG");
        ExportToMatrixV = LoadBitmap(folder + "ExportToMatrixV.PNG");
        TreemapCenterOn = LoadBitmap(folder + "insight.png");
        // The cpp field and Source both load CFile.png, while the CFile field loads c.png further
        // down; the field names do not match the file names here.
        cpp = LoadBitmap(folder + "CFile.png");
        SelectByMetric = LoadBitmap(folder + "insight.png");

        WhoIsWritingMe = LoadBitmap(folder + "WhoIsWritingMe.PNG");
        WhoITagAsAttribute = LoadBitmap(folder + "insight.png");
        WhoIsUsingMeDirectly = LoadBitmap(folder + "WhoIsUsingMeDirectly.PNG");
        WhoIsUsingMeIndirectly = LoadBitmap(folder + "WhoIsUsingMeIndirectly.PNG");
        WhoIUseDirectly = LoadBitmap(folder + "WhoIUseDirectly.PNG");
        WhoIUseIndirectly = LoadBitmap(folder + "WhoIUseIndirectly.PNG");
        WhoDeriveFromDirectly = LoadBitmap(folder + "WhoDeriveFromDirectly.PNG");
        WhoDeriveFromIndirectly = LoadBitmap(folder + "WhoDeriveFromIndirectly.PNG");
        WhoImplementMe = LoadBitmap(folder + "WhoImplementMe.PNG");
        WhoCreateMeDirectly = LoadBitmap(folder + "WhoCreateMeDirectly.PNG");
        WhoCreateMeIndirectly = LoadBitmap(folder + "WhoCreateMeIndirectly.PNG");
        WhoIsOfType = LoadBitmap(folder + "WhoIsOfType.PNG");
        WhoReturnType = LoadBitmap(folder + "WhoReturnType.PNG");
        WhoChangesObjectState = LoadBitmap(folder + "WhoChangesObjectState.PNG");
        WhoChangesClassState = LoadBitmap(folder + "WhoChangesClassState.PNG");
        WhoIsWritingMeDirectly = LoadBitmap(folder + "WhoIsWritingMeDirectly.PNG");

        Prompt = LoadBitmap(folder + "Wizard.png");
        Insight = LoadBitmap(folder + "insight.png");
        Wizard = LoadBitmap(folder + "Wizard.png");
        Dashboard = LoadBitmap(folder + "dashboard.png");
        StatusQGWarn = LoadBitmap(folder + "StatusQGWarn.png");
        NodeIcon_Assembly16 = LoadBitmap(folder + "NodeIcon_Assembly16.png");
        NodeIcon_Namespace16 = LoadBitmap(folder + "NodeIcon_Namespace16.png");
        NodeIcon_Assembly = LoadBitmap(folder + "NodeIcon_Assembly.PNG");
        NodeIcon_Namespace = LoadBitmap(folder + "NodeIcon_Namespace.PNG");
        NodeIcon_NamespaceContainer = LoadBitmap(folder + "NodeIcon_NamespaceContainer.PNG");
        NodeIcon_JavaProject = LoadBitmap(folder + "NodeIcon_JavaProject.PNG");
        NodeIcon_Package = LoadBitmap(folder + "NodeIcon_Package.png");
        NodeIcon_ClassPublic = LoadBitmap(folder + "NodeIcon_ClassPublic.PNG");
        // NodeIcon_MethodPublic1 and NodeIcon_MethodPublic both load NodeIcon_MethodPublic.PNG, so
        // the kind-name getters and the element getter show the same picture for public methods.
        NodeIcon_MethodPublic1 = LoadBitmap(folder + "NodeIcon_MethodPublic.PNG");
        NodeIcon_FieldPublic = LoadBitmap(folder + "NodeIcon_FieldPublic.PNG");
        NodeIcon_Application = LoadBitmap(folder + "NodeIcon_Application.PNG");
        NodeIcon_JavaClass = LoadBitmap(folder + "NodeIcon_JavaClass.png");
        NodeIcon_Enum = LoadBitmap(folder + "NodeIcon_EnumPublic.png");
        NodeIcon_EnumValue = LoadBitmap(folder + "NodeIcon_FieldPublic.PNG");
        NodeIcon_Struct = LoadBitmap(folder + "NodeIcon_StructPublic.PNG");
        NodeIcon_Interface = LoadBitmap(folder + "NodeIcon_InterfacePublic.png");
        NodeIcon_PropertyGetter = LoadBitmap(folder + "NodeIcon_PropertyPublicGetter.png");
        NodeIcon_PropertySetter = LoadBitmap(folder + "NodeIcon_PropertyPublicSetter.PNG");
        RedArrow = LoadBitmap(folder + "icons8-arrow-24.png");
        Warning = LoadBitmap(folder + "icons8-issue-48.png");
        Severity_Blocker = LoadBitmap(folder + "Severity_Blocker.png");
        Severity_Critical = LoadBitmap(folder + "Severity_Critical.png");
        Severity_High = LoadBitmap(folder + "Severity_High.png");
        Severity_Medium = LoadBitmap(folder + "Severity_Medium.png");
        Severity_Low = LoadBitmap(folder + "Severity_Low.png");
        Suggestion = LoadBitmap(folder + "icons8-suggestion.png");
        LorvoraLogo = LoadBitmap(folder + "ailogobeta.png");
        Close = LoadBitmap(folder + "close2.png");
        Create = LoadBitmap(folder + "icons8-create.png");
        Open = LoadBitmap(folder + "icons8-open.png");
        Tag = LoadBitmap(folder + "tag.png");
        Rule = LoadBitmap(folder + "rule.png");
        RulesGroup = LoadBitmap(folder + "RuleIssues.png");
        Query = LoadBitmap(folder + "icons8-query-64.png");
        Gate = LoadBitmap(folder + "gate.png");
        Metric = LoadBitmap(folder + "metric.png");
        Chart = LoadBitmap(folder + "charts.png");
        FailedGate = LoadBitmap(folder + "QualityGateStatusFail.png");
        WarnGate = LoadBitmap(folder + "QualityGateStatusWarn.png");
        PassGate = LoadBitmap(folder + "QualityGateStatusPass.png");
        Folder = LoadBitmap(folder + "FolderOpen32x32.png");
        File = LoadBitmap(folder + "File.png");
        NormalUp = LoadBitmap(folder + "DashboardDiffUp.png");
        NormalDown = LoadBitmap(folder + "DashboardDiffDown.png");
        OkUp = LoadBitmap(folder + "GreenDiffUp.png");
        KODown = LoadBitmap(folder + "RedDiffDown.png");
        KOUp = LoadBitmap(folder + "RedDiffUp.png");
        OKDown = LoadBitmap(folder + "GreenDiffDown.png");
        NODIFF = LoadBitmap(folder + "nodiff.png");
        Remove = LoadBitmap(folder + "Cancel_16x.png");
        Extension = LoadBitmap(folder + "extension.png");
        Diff = LoadBitmap(folder + "Diff.png");
        Testing = LoadBitmap(folder + "testing.png");
        Source = LoadBitmap(folder + "CFile.png");
        Compare = LoadBitmap(folder + "Diff.png");
        CallGraph = LoadBitmap(folder + "dependency.png");
        CallGraph2 = LoadBitmap(folder + "graph.png");
        Plus = LoadBitmap(folder + "Plus30x30.png");
        Minus = LoadBitmap(folder + "Minus30x30.png");
        CFile = LoadBitmap(folder + "c.png");
        CppFile = LoadBitmap(folder + "cpp.png");
        HFile = LoadBitmap(folder + "hpp.png");

        // More
        NodeIcon_Solution = LoadBitmap(folder + "NodeIcon_Application.PNG");
        NodeIcon_MethodPublic = LoadBitmap(folder + "NodeIcon_MethodPublic.PNG");
        NodeIcon_MethodPublicStatic = LoadBitmap(folder + "NodeIcon_MethodPublicStatic.PNG");
        NodeIcon_MethodPublicVirtual = LoadBitmap(folder + "NodeIcon_MethodPublicVirtual.PNG");
        NodeIcon_MethodPrivate = LoadBitmap(folder + "NodeIcon_MethodPrivate.PNG");
        NodeIcon_MethodPrivateStatic = LoadBitmap(folder + "NodeIcon_MethodPrivateStatic.PNG");
        NodeIcon_MethodPrivateVirtual = LoadBitmap(folder + "NodeIcon_MethodPrivateVirtual.PNG");
        NodeIcon_MethodProtected = LoadBitmap(folder + "NodeIcon_MethodProtected.PNG");
        NodeIcon_MethodProtectedStatic = LoadBitmap(folder + "NodeIcon_MethodProtectedStatic.PNG");
        NodeIcon_MethodProtectedVirtual = LoadBitmap(folder + "NodeIcon_MethodProtectedVirtual.PNG");
        RedFlag = LoadBitmap(folder + "FlagDarkRed.png");
        YellowFlag = LoadBitmap(folder + "FlagYellow.png");
        GreenFlag = LoadBitmap(folder + "FlagGreen.png");

        NodeIcon_ConstructorPublic = LoadBitmap(folder + "NodeIcon_CtorPublic.PNG");
        NodeIcon_ConstructorProtected = LoadBitmap(folder + "NodeIcon_CtorProtected.PNG");
        NodeIcon_ConstructorPrivate = LoadBitmap(folder + "NodeIcon_CtorPrivate.PNG");
        NodeIcon_ConstructorStatic = LoadBitmap(folder + "NodeIcon_CtorStatic.PNG");
        // NodeIcon_FieldPublic was already loaded above; this reassigns it from the same file, so
        // the field ends up holding this later instance.
        NodeIcon_FieldPublic = LoadBitmap(folder + "NodeIcon_FieldPublic.PNG");
        NodeIcon_FieldPublicStatic = LoadBitmap(folder + "NodeIcon_FieldPublicStatic.PNG");
        NodeIcon_FieldPrivate = LoadBitmap(folder + "NodeIcon_FieldPrivate.PNG");
        NodeIcon_FieldPrivateStatic = LoadBitmap(folder + "NodeIcon_FieldPrivateStatic.PNG");
        NodeIcon_FieldProtected = LoadBitmap(folder + "NodeIcon_FieldProtected.PNG");
        NodeIcon_FieldProtectedStatic = LoadBitmap(folder + "NodeIcon_FieldProtectedStatic.PNG");
        NodeIcon_Globals = LoadBitmap(folder + "global.png");
        RedCycle = LoadBitmap(folder + "CycleWhiteOnRed.PNG");
        IndirectDepth = LoadBitmap(folder + "WhoIUseIndirectly.PNG");
        ArrowBoth = LoadBitmap(folder + "ArrowBoth.PNG");
        ArrowLeft = LoadBitmap(folder + "ArrowLeft2Up.PNG");
        ArrowUp = LoadBitmap(folder + "ArrowUp2Left.PNG");

        // QualityGate_Fail, QualityGate_Pass and QualityGate_Warn load the same files as
        // FailedGate, PassGate and WarnGate but as separate instances.
        QualityGate_Fail = LoadBitmap(folder + "QualityGateStatusFail.png");
        QualityGate_Pass = LoadBitmap(folder + "QualityGateStatusPass.png");
        QualityGate_Warn = LoadBitmap(folder + "QualityGateStatusWarn.png");
        Rule_Pass = LoadBitmap(folder + "StatusBigOk.png");
        Rule_Violated = LoadBitmap(folder + "StatusBigWarning.png");
        Rule_Critical = LoadBitmap(folder + "StatusBigWarningCritical.png");
        User = LoadBitmap(folder + "user.png");
        IxlaVelLogo = LoadBitmap(folder + "favicon2.ico");
    }

    // Internal helper to centralize loading bitmaps
    private static Bitmap LoadBitmap(string path)
    {
        try
        {
            return new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri($"avares://XDepend.GUI/{path}")));
        }
        catch (Exception e)
        {
            // Only a dark-theme path gets a second try; a light-theme path that fails to load is
            // rethrown at once, so every light asset named in Init must exist or Init stops with
            // an exception.
            if (path.Contains("/Dark/"))
            {
                // Swapping "/Dark/" for "/" turns "Assets/Dark/Run.png" into "Assets/Run.png", so
                // a dark set only needs the icons that actually differ from the normal ones.
                var fixPath = path.Replace("/Dark/", "/");
                // This second load sits outside the try, so if the normal asset is also missing
                // the exception escapes as is, without the InvalidOperationException wrapping and
                // without naming the dark path.
                return new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri($"avares://XDepend.GUI/{fixPath}")));
            }
            // The original load failure is kept as the inner exception so the real cause, such as
            // a missing resource or a bad image, stays visible.
            throw new InvalidOperationException("Failed to load bitmap: " + path, e);
        }
    }
}
