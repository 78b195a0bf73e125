/*
 * Holds the summary figures and labels for a code-analysis dashboard: size and complexity metrics,
 * coverage, project and analysis descriptions, comparison flags, and counts of added, changed and
 * removed types and methods. Most metrics come in pairs, a current value and an Old one, so a
 * caller can show both side by side or work out a change. Every member is a plain get/set property
 * with no logic, so nothing here derives, validates or relates one value to another. The code that
 * fills an instance decides what each pair holds.
 */
namespace GalveNo.API.Dashboard
{
   public class DashboardSummary
   {                      
      /// <summary>
      /// Loc, OldLoc, Comments and OldComments are uint, so they cannot go negative. A change taken
      /// in uint arithmetic wraps when the old value is larger: unchecked, 90u - 100u yields
      /// 4294967286 rather than -10.
      /// </summary>
      private uint m_Loc;
      private uint m_OldLoc;
      /// <summary>
      /// Effort, MaxCC and AvgCC are double, while the comment percentages are float with about
      /// seven significant digits, so the two kinds may round differently when shown together.
      /// </summary>
      private double m_Effort;
      private double m_OldEffort;
      private int m_NbTypes;
      private int m_OldNbTypes;
      private int m_NbProjects;
      private int m_OldNbProjects;
      private int m_NbNamespaces;
      private int m_OldNbNamespaces;
      private int m_NbMethods;
      private int m_OldNbMethods;
      private int m_NbFields;
      private int m_OldNbFields;
      private int m_NbThirdParty;
      private int m_OldNbThirdParty;
      private uint m_Comments;
      private uint m_OldComments;
      /// <summary>
      /// No range is enforced, so any float, including values below 0 or above 100, is kept exactly
      /// as set.
      /// </summary>
      private float m_CommentPercent;
      private float m_OldCommentPercent;
      private double m_MaxCC;
      private double m_OldMaxCC;
      private double m_AvgCC;
      private double m_OldAvgCC;
      private int m_MaintainabilityIndex;
      private int m_OldMaintainabilityIndex;
      /// <summary>
      /// No code here ties PercentageCoverage to this flag. An unset coverage reads as 0f, so
      /// PercentageCoverage alone cannot show whether it was ever set.
      /// </summary>
      private bool m_IsCoverageDataAvailable;
      private float m_PercentageCoverage;

      /// <summary>
      /// The string fields below start as null. Nothing here fills the Base ones from their current
      /// counterparts, so each must be assigned on its own.
      /// </summary>
      private bool m_isSameProject;
      private string m_projectName;
      private string m_baseProjectName;
      private string m_analysisDateDesc;
      private string m_MostRecentDesc;
      private string m_BaseMostRecentDesc;
      private string m_sinceWhenStringFormatted;
      private string m_Version;
      private string m_baseanalysisDateDesc;
      private string m_basesinceWhenStringFormatted;
      /// <summary>
      /// IsComparing, IsSameProject, IsPhyisical and IsCProject are independent flags that default
      /// to false. Setting one does not change another or clear the Base values.
      /// </summary>
      private bool m_IsComparing;
      private bool m_IsPhyisical;
      private bool m_IsCProject;
      private string m_Product;


      /// <summary>
      /// These six diff counts default to 0 and are not derived from the current and Old counts
      /// above. For example, NbTypes 12 with OldNbTypes 10 leaves AddedTypes at 0 until it is set.
      /// </summary>
      private int m_changedTypes;
      private int m_addedTypes;
      private int m_removedTypes;
      private int m_changedMethods;
      private int m_addedMethods;
      private int m_removedMethods;

      /// <summary>
      /// Every property here stores and returns its field with no check, so null, negative or
      /// out-of-range values, where the type allows them, pass through unchanged to whatever reads
      /// them.
      /// </summary>
      public uint Loc
      {
         get { return m_Loc; }
         set { m_Loc = value; }
      }

      public uint OldLoc
      {
         get { return m_OldLoc; }
         set { m_OldLoc = value; }
      }

      public double Effort
      {
         get { return m_Effort; }
         set { m_Effort = value; }
      }

      public double OldEffort
      {
         get { return m_OldEffort; }
         set { m_OldEffort = value; }
      }

      public int NbTypes
      {
         get { return m_NbTypes; }
         set { m_NbTypes = value; }
      }

      public int OldNbTypes
      {
         get { return m_OldNbTypes; }
         set { m_OldNbTypes = value; }
      }

      public int NbProjects
      {
         get { return m_NbProjects; }
         set { m_NbProjects = value; }
      }

      public int OldNbProjects
      {
         get { return m_OldNbProjects; }
         set { m_OldNbProjects = value; }
      }

      public int NbNamespaces
      {
         get { return m_NbNamespaces; }
         set { m_NbNamespaces = value; }
      }

      public int OldNbNamespaces
      {
         get { return m_OldNbNamespaces; }
         set { m_OldNbNamespaces = value; }
      }

      public int NbMethods
      {
         get { return m_NbMethods; }
         set { m_NbMethods = value; }
      }

      public int OldNbMethods
      {
         get { return m_OldNbMethods; }
         set { m_OldNbMethods = value; }
      }

      public int NbFields
      {
         get { return m_NbFields; }
         set { m_NbFields = value; }
      }

      public int OldNbFields
      {
         get { return m_OldNbFields; }
         set { m_OldNbFields = value; }
      }

      public int NbThirdParty
      {
         get { return m_NbThirdParty; }
         set { m_NbThirdParty = value; }
      }

      public int OldNbThirdParty
      {
         get { return m_OldNbThirdParty; }
         set { m_OldNbThirdParty = value; }
      }

      public uint Comments
      {
         get { return m_Comments; }
         set { m_Comments = value; }
      }

      public uint OldComments
      {
         get { return m_OldComments; }
         set { m_OldComments = value; }
      }

      public double MaxCC
      {
         get { return m_MaxCC; }
         set { m_MaxCC = value; }
      }

      public double OldMaxCC
      {
         get { return m_OldMaxCC; }
         set { m_OldMaxCC = value; }
      }

      public double AvgCC
      {
         get { return m_AvgCC; }
         set { m_AvgCC = value; }
      }

      public double OldAvgCC
      {
         get { return m_OldAvgCC; }
         set { m_OldAvgCC = value; }
      }

      /// <summary>
      /// A fractional score must be converted to int before it is assigned, since C# has no
      /// implicit conversion from double to int, so any rounding or truncation happens in the
      /// caller.
      /// </summary>
      public int MaintainabilityIndex
      {
         get { return m_MaintainabilityIndex; }
         set { m_MaintainabilityIndex = value; }
      }

      public int OldMaintainabilityIndex
      {
         get { return m_OldMaintainabilityIndex; }
         set { m_OldMaintainabilityIndex = value; }
      }

      public float CommentPercent
      {
         get { return m_CommentPercent; }
         set { m_CommentPercent = value; }
      }

      public float OldCommentPercent
      {
         get { return m_OldCommentPercent; }
         set { m_OldCommentPercent = value; }
      }

      public bool IsCoverageDataAvailable
      {
         get { return m_IsCoverageDataAvailable; }
         set { m_IsCoverageDataAvailable = value; }
      }

      public float PercentageCoverage
      {
         get { return m_PercentageCoverage; }
         set { m_PercentageCoverage = value; }
      }

      public bool IsSameProject
      {
         get { return m_isSameProject; }
         set { m_isSameProject = value; }
      }

      public string ProjectName
      {
         get { return m_projectName; }
         set { m_projectName = value; }
      }

      public string AnalysisDateDesc
      {
         get { return m_analysisDateDesc; }
         set { m_analysisDateDesc = value; }
      }

      public string MostRecentDesc
      {
         get { return m_MostRecentDesc; }
         set { m_MostRecentDesc = value; }
      }

      public string SinceWhenStringFormatted
      {
         get { return m_sinceWhenStringFormatted; }
         set { m_sinceWhenStringFormatted = value; }
      }

      public string Version
      {
         get { return m_Version; }
         set { m_Version = value; }
      }

      public string BaseAnalysisDateDesc
      {
         get { return m_baseanalysisDateDesc; }
         set { m_baseanalysisDateDesc = value; }
      }

      public string BaseSinceWhenStringFormatted
      {
         get { return m_basesinceWhenStringFormatted; }
         set { m_basesinceWhenStringFormatted = value; }
      }

      public bool IsComparing
      {
         get { return m_IsComparing; }
         set { m_IsComparing = value; }
      }

      public string BaseProjectName
      {
         get { return m_baseProjectName; }
         set { m_baseProjectName = value; }
      }

      public string BaseMostRecentDesc
      {
         get { return m_BaseMostRecentDesc; }
         set { m_BaseMostRecentDesc = value; }
      }

      public string Product
      {
         get { return m_Product; }
         set { m_Product = value; }
      }
      public int ChangedTypes
      {
         get { return m_changedTypes; }
         set { m_changedTypes = value; }
      }

      public int AddedTypes
      {
         get { return m_addedTypes; }
         set { m_addedTypes = value; }
      }

      public int RemovedTypes
      {
         get { return m_removedTypes; }
         set { m_removedTypes = value; }
      }

      public int ChangedMethods
      {
         get { return m_changedMethods; }
         set { m_changedMethods = value; }
      }

      public int AddedMethods
      {
         get { return m_addedMethods; }
         set { m_addedMethods = value; }
      }

      public int RemovedMethods
      {
         get { return m_removedMethods; }
         set { m_removedMethods = value; }
      }

      public bool IsPhyisical
      {
         get { return m_IsPhyisical; }
         set { m_IsPhyisical = value; }
      }

      public bool IsCProject
      {
         get { return m_IsCProject; }
         set { m_IsCProject = value; }
      }

      /// <summary>
      /// IsWindows is an auto-property with no named m_ field, so unlike the others it can only be
      /// reached through the property; it defaults to false.
      /// </summary>
      public bool IsWindows { get; set; }
   }
}
