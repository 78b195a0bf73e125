/*
 * Immutable pair of a metric name and its unit, set only through the constructor; a default Metric
 * has both null.
 */
using System;

namespace NDepend.Trend {
   public struct Metric {

      private readonly String m_Name;
      private readonly String m_Unit;

      public Metric(String name, String unit) {
         m_Name = name;
         m_Unit = unit;
      }

      public String Name {
         get { return m_Name; }
      }

      public String Unit {
         get { return m_Unit; }
      }
   }
}
