/*
 * Holds quality-gate results for a dashboard as plain get/set properties: three lists of gate
 * entries by outcome (pass, warn, fail) and, for each outcome, an added count and a fixed count.
 */
using System.Collections.Generic;

namespace GalveNo.API.Dashboard
{
   public class DashboardQualityGates
   {
      /// <summary>
      /// The lists start as null and are never created here, so a caller must assign a list before
      /// adding to it.
      /// </summary>
      private List<string> m_passGates;
      private List<string> m_warnGates;
      private List<string> m_failGates;
      /// <summary>
      /// The added and fixed counts are stored apart from the lists, and nothing keeps them in step
      /// with the list sizes.
      /// </summary>
      private int m_addedpassGates;
      private int m_addedwarnGates;
      private int m_addedfailGates;
      private int m_fixedpassGates;
      private int m_fixedwarnGates;
      private int m_fixedfailGates;

      public List<string> PassGates
      {
         // The getter hands back the same List instance that was set, so changes made through it,
         // or by any other holder of that list, show up in this object.
         get { return m_passGates; }
         set { m_passGates = value; }
      } 
      public List<string> WarnGates
      {
         get { return m_warnGates; }
         set { m_warnGates = value; }
      }

      public List<string> FailGates
      {
         get { return m_failGates; }
         set { m_failGates = value; }
      }

      public int AddedpassGates
      {
         get { return m_addedpassGates; }
         set { m_addedpassGates = value; }
      }

      public int AddedwarnGates
      {
         get { return m_addedwarnGates; }
         set { m_addedwarnGates = value; }
      }

      public int AddedfailGates
      {
         get { return m_addedfailGates; }
         set { m_addedfailGates = value; }
      }

      public int FixedpassGates
      {
         get { return m_fixedpassGates; }
         set { m_fixedpassGates = value; }
      }

      public int FixedwarnGates
      {
         get { return m_fixedwarnGates; }
         set { m_fixedwarnGates = value; }
      }

      public int FixedfailGates
      {
         get { return m_fixedfailGates; }
         set { m_fixedfailGates = value; }
      }
   }
}
