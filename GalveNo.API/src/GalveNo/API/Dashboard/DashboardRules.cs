/*
 * Holds rule counts for a dashboard by outcome (pass, warn, critical), each with a current, an
 * added and a fixed count, as plain int properties with no logic.
 */
namespace GalveNo.API.Dashboard
{
   public class DashboardRules
   {
      /// <summary>
      /// All nine counts default to 0, and each setter stores its value as given, so no relation
      /// between current, added and fixed counts is enforced here.
      /// </summary>
      private int m_passRules;
      private int m_warnRules;
      private int m_criticalRules;
      private int m_addedpassRules;
      private int m_addedwarnRules;
      private int m_addedcriticalRules;
      private int m_fixedpassRules;
      private int m_fixedwarnRules;
      private int m_fixedcriticalRules;

      public int PassRules
      {
         get { return m_passRules; }
         set { m_passRules = value; }
      }

      public int WarnRules
      {
         get { return m_warnRules; }
         set { m_warnRules = value; }
      }

      public int CriticalRules
      {
         get { return m_criticalRules; }
         set { m_criticalRules = value; }
      }

      /// <summary>
      /// The added and fixed properties follow the same pass, warn, critical order as the current
      /// counts above them and are matched by name.
      /// </summary>
      public int AddedpassRules
      {
         get { return m_addedpassRules; }
         set { m_addedpassRules = value; }
      }

      public int AddedwarnRules
      {
         get { return m_addedwarnRules; }
         set { m_addedwarnRules = value; }
      }

      public int AddedcriticalRules
      {
         get { return m_addedcriticalRules; }
         set { m_addedcriticalRules = value; }
      }

      public int FixedpassRules
      {
         get { return m_fixedpassRules; }
         set { m_fixedpassRules = value; }
      }

      public int FixedwarnRules
      {
         get { return m_fixedwarnRules; }
         set { m_fixedwarnRules = value; }
      }

      public int FixedcriticalRules
      {
         get { return m_fixedcriticalRules; }
         set { m_fixedcriticalRules = value; }
      }
   }
}
