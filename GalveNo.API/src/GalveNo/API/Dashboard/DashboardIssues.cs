/*
 * Holds issue and debt figures for a dashboard as plain get/set properties over private fields,
 * with no logic of its own. Debt values are kept as strings. Issue counts come in sets of three
 * per severity: a current total, an added count and a fixed count. Nothing here computes one field
 * from another, so whoever fills an instance must set every value it needs. Unset strings read as
 * null and unset counts read as 0.
 */
namespace GalveNo.API.Dashboard
{
   public class DashboardIssues
   {
      /// <summary>
      /// The five debt fields are text, so this class never parses, compares or adds them; any
      /// formatting or units are whatever the setter passed in.
      /// </summary>
      private string m_DebtRating;
      private string m_CostToReachBetterRating;
      private string m_DebtBetterRating;
      private string m_Debt;
      private string m_DebtDiff;
      /// <summary>
      /// The "all" triple is set apart from the per-severity triples below. For example, Allissues
      /// can read 5 while Blockingissues through Lowissues are all left at 0, since no sum is taken
      /// here.
      /// </summary>
      private int m_allissues;
      private int m_addedallissues;
      private int m_fixedallissues;
      /// <summary>
      /// Each severity keeps the same current, added, fixed order of fields, and the properties
      /// below mirror that order one to one.
      /// </summary>
      private int m_blockingissues;
      private int m_addedblockingissues;
      private int m_fixedblockingissues;
      private int m_criticalissues;
      private int m_addedcriticalissues;
      private int m_fixedcriticalissues;
      private int m_highissues;
      private int m_addedhighissues;
      private int m_fixedhighissues;
      private int m_mediumissues;
      private int m_addedmediumissues;
      private int m_fixedmediumissues;
      private int m_lowissues;
      private int m_addedlowissues;
      private int m_fixedlowissues;

      /// <summary>
      /// DebtRating and the other string properties return null until assigned, so callers that
      /// format them must handle that case.
      /// </summary>
      public string DebtRating
      {
         get { return m_DebtRating; }
         set { m_DebtRating = value; }
      }
      public string CostToReachBetterRating
      {
         get { return m_CostToReachBetterRating; }
         set { m_CostToReachBetterRating = value; }
      }

      public string DebtBetterRating
      {
         get { return m_DebtBetterRating; }
         set { m_DebtBetterRating = value; }
      }

      public string Debt
      {
         get { return m_Debt; }
         set { m_Debt = value; }
      }

      public string DebtDiff
      {
         get { return m_DebtDiff; }
         set { m_DebtDiff = value; }
      }

      /// <summary>
      /// Setters store the value as given with no range check, so a negative count is accepted and
      /// read back unchanged.
      /// </summary>
      public int Allissues
      {
         get { return m_allissues; }
         set { m_allissues = value; }
      }

      public int Addedallissues
      {
         get { return m_addedallissues; }
         set { m_addedallissues = value; }
      }

      public int Fixedallissues
      {
         get { return m_fixedallissues; }
         set { m_fixedallissues = value; }
      }

      public int Blockingissues
      {
         get { return m_blockingissues; }
         set { m_blockingissues = value; }
      }

      public int Addedblockingissues
      {
         get { return m_addedblockingissues; }
         set { m_addedblockingissues = value; }
      }

      public int Fixedblockingissues
      {
         get { return m_fixedblockingissues; }
         set { m_fixedblockingissues = value; }
      }

      public int Criticalissues
      {
         get { return m_criticalissues; }
         set { m_criticalissues = value; }
      }

      public int Addedcriticalissues
      {
         get { return m_addedcriticalissues; }
         set { m_addedcriticalissues = value; }
      }

      public int Fixedcriticalissues
      {
         get { return m_fixedcriticalissues; }
         set { m_fixedcriticalissues = value; }
      }

      public int Highissues
      {
         get { return m_highissues; }
         set { m_highissues = value; }
      }

      public int Addedhighissues
      {
         get { return m_addedhighissues; }
         set { m_addedhighissues = value; }
      }

      public int Fixedhighissues
      {
         get { return m_fixedhighissues; }
         set { m_fixedhighissues = value; }
      }

      public int Mediumissues
      {
         get { return m_mediumissues; }
         set { m_mediumissues = value; }
      }

      public int Addedmediumissues
      {
         get { return m_addedmediumissues; }
         set { m_addedmediumissues = value; }
      }

      public int Fixedmediumissues
      {
         get { return m_fixedmediumissues; }
         set { m_fixedmediumissues = value; }
      }

      public int Lowissues
      {
         get { return m_lowissues; }
         set { m_lowissues = value; }
      }

      public int Addedlowissues
      {
         get { return m_addedlowissues; }
         set { m_addedlowissues = value; }
      }

      public int Fixedlowissues
      {
         get { return m_fixedlowissues; }
         set { m_fixedlowissues = value; }
      }
   }
}
