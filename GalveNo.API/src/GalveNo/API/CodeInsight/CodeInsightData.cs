using System.Collections.Generic;
using GalveNo.API.CodeModel;

namespace GalveNo.API.CodeInsight
{
    /// <summary>
    /// What the code insight screen shows of an element: the element and its parents, its
    /// metrics (with their values in the baseline, prefixed Old, when comparing), its issues
    /// and debt, and the elements below it that stand out.
    /// </summary>
    public class CodeInsightData
    {
        public NodeBaseProxy NodeBaseProxy { get; set; }
        public NodeBaseProxy ParentNamespace { get; set; }
        public NodeBaseProxy ParentProject { get; set; }
        public NodeBaseProxy ParentType { get; set; }
        public bool IsAbstract { get; set; }
        public bool IsComparing { get; set; }
        public bool IsCoverageAvailable { get; set; }
        public bool IsGeneric { get; set; }
        public bool IsPrivate { get; set; }
        public bool IsProtected { get; set; }
        public bool IsPure { get; set; }
        public bool IsStruct { get; set; }
        public bool IsVirtual { get; set; }
        public string DebRating { get; set; }
        public string Debt { get; set; }
        public int AfferentCoupling { get; set; }
        public int CC { get; set; }
        public int CoupledMethods { get; set; }
        public int CoupledTypes { get; set; }
        public int EfferentCoupling { get; set; }
        public int FixedIssues { get; set; }
        public double LCOM4 { get; set; }
        public int M1 { get; set; }
        public int M2 { get; set; }
        public int M3 { get; set; }
        public int M4 { get; set; }
        public int M5 { get; set; }
        public int MaintainabilityIndex { get; set; }
        public int NbAbstracts { get; set; }
        public int NbCriticalIssues { get; set; }
        public int NbFields { get; set; }
        public int NbGenerics { get; set; }
        public int NbHighIssues { get; set; }
        public int NbIssues { get; set; }
        public int NbLinesOfCode { get; set; }
        public int NbLinesOfComment { get; set; }
        public int NbLowIssues { get; set; }
        public int NbMediumIssues { get; set; }
        public int NbMethods { get; set; }
        public int NbNamespaces { get; set; }
        public int NbParams { get; set; }
        public int NbProjects { get; set; }
        public int NbTypes { get; set; }
        public int NbUsed { get; set; }
        public int NbUsingMe { get; set; }
        public int NbVars { get; set; }
        public int NewIssues { get; set; }
        public int NotCohesive { get; set; }
        public int OldAfferentCoupling { get; set; }
        public int OldCC { get; set; }
        public int OldEfferentCoupling { get; set; }
        public int OldLoc { get; set; }
        public int OldMaintainability { get; set; }
        public int OldNbAbstracts { get; set; }
        public int OldNbFields { get; set; }
        public int OldNbMethods { get; set; }
        public int OldNbNamespaces { get; set; }
        public int OldNbParams { get; set; }
        public int OldNbProjects { get; set; }
        public int OldNbTypes { get; set; }
        public int OldNbVars { get; set; }
        public int Operands { get; set; }
        public int Operators { get; set; }
        public int PercentageCoverage { get; set; }
        public int UOperands { get; set; }
        public int UOperators { get; set; }
        public List<NodeBaseProxy> BaseClasses { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> HardlyMaintainableMethods { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostBigMethods { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostBigTypes { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostComplexMethods { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostComplexTypes { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostCoupledMethods { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostCoupledTypes { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostNotCohesiveTypes { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostUsedMethods { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> MostUsedTypes { get; set; } = new List<NodeBaseProxy>();
    }
}
