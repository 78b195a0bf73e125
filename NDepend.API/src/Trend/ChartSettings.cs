/*
 * Holds a trend chart's name, whether it is shown in the report, and its series settings, all
 * readable and replaceable after construction. The name is cut to CHART_NAME_MAX_CHAR characters
 * both in the constructor and in the Name setter.
 */
using System;

namespace NDepend.Trend
{
using NDepend.Helpers;
   public sealed class ChartSettings {
      public const int CHART_NAME_MAX_CHAR = 32;

      private String m_Name;
      private Boolean m_ShowInReport;
      private IReadOnlyList<SerieSettings> m_SeriesSettings; 

      public ChartSettings(String name, Boolean showInReport, IReadOnlyList<SerieSettings> seriesSettings) {

         // A 40-character name keeps only its first 32 characters. The name must be non-null,
         // since its Length is read.
         if (name.Length > CHART_NAME_MAX_CHAR)
            name = name.Substring(0, CHART_NAME_MAX_CHAR);
         m_Name = name;
         m_ShowInReport = showInReport;
         m_SeriesSettings = seriesSettings;
      }

      public String Name {
         get { return m_Name; }
         set { 
            // This repeats the constructor's truncation, so the limit holds however the name is
            // set.
            if (value.Length > CHART_NAME_MAX_CHAR)
               value = value.Substring(0, CHART_NAME_MAX_CHAR);
            m_Name = value; 
         }
      }

      public Boolean ShowInReport {
         get { return m_ShowInReport; }
         set { m_ShowInReport = value; }
      }

      public IReadOnlyList<SerieSettings> SeriesSettings {
         get { return m_SeriesSettings; }
         set { m_SeriesSettings = value; }
      }
   }
}
