using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using GalveNo.CodeModel;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;



namespace NDepend.Data.Providers
{

    public static class MetricsProvider
    {
        /// <summary>
        /// Loads all metric snapshots from all XML files in a folder.
        /// </summary>
        public static List<TrendMetricsData> LoadMetricsFromFolder(string folderPath)
        {
            var allTrends = new List<TrendMetricsData>();
            
            foreach (var file in Directory.GetFiles(folderPath, "*.xml"))
            {
                // A file that fails to load or parse is logged and skipped, so one bad file does
                // not stop the rest of the folder from loading.
                try
                {
                    var trends = LoadMetrics(file);
                    foreach (var trend in trends)
                    {
                        trend.AnalysisPath = file;
                        allTrends.Add(trend);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Failed to parse {file}: {ex.Message}");
                }
            }
            
            // Runs whose D attribute is not a parseable date sort after all dated runs, because
            // they map to DateTime.MaxValue. OrderBy is stable, so such runs keep their load
            // order.
            return allTrends.OrderBy(r => {
                if (DateTime.TryParse(r.AnalysisDate, out DateTime parsed))
                    return parsed;
                return DateTime.MaxValue;
            }).ToList();
        }

        /// <summary>
        /// Loads historical project metrics from a NDepend XML file.
        /// </summary>
        public static List<TrendMetricsData> LoadMetrics(string xmlPath)
        {
            XDocument doc = XDocument.Load(xmlPath);
            
            // The position of each name in MetricIndex matches the position of its value in every
            // run's pipe-separated V list.
            var index = doc.Descendants("MetricIndex").Elements("Metric")
                .Select(m => m.Attribute("Name")?.Value ?? "")
                .ToList();
                
            var list = new List<TrendMetricsData>();

            foreach (var run in doc.Descendants("R"))
            {
                var data = new TrendMetricsData
                {
                    AnalysisDate = run.Attribute("D")?.Value ?? "",
                    Tag = run.Attribute("L")?.Value ?? "",
                    AnalysisPath = xmlPath,
                    MetricsValues = new Dictionary<string, double>()
                };

                string rawNums = run.Attribute("V")?.Value ?? "";
                var nums = rawNums.Split('|');
                
                // Only the shorter of the two lists is used. For example, five metric names with V
                // "1|2|3" give three entries, and the last two metrics are absent. A duplicate
                // name keeps the later value.
                for (int i = 0; i < index.Count && i < nums.Length; i++)
                {
                    // An unparseable value, including the single empty piece from a missing V, is
                    // stored as NaN so that the metric key is still present. Dot decimals are read
                    // first; values written in the current culture (TrendMetricsStore) still read.
                    if (double.TryParse(nums[i], NumberStyles.Float, CultureInfo.InvariantCulture, out double val)
                        || double.TryParse(nums[i], out val))
                        data.MetricsValues[index[i]] = val;
                    else
                        data.MetricsValues[index[i]] = double.NaN;
                }
                
                list.Add(data);
            }

            return list;
        }
    }
}
