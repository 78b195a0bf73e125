/*
 * Plain data holders: a column has a title, an accent colour string and a list of items, and each
 * item holds a name, a metric value and a tour name as strings.
 */
using System.Collections.Generic;

using System.Collections.Generic;



namespace GalveNo.GUI
{
    public class CatalogItem
    {
        public string Name       { get; set; } = string.Empty;
        public string MetricValue { get; set; } = string.Empty;
        public string TourName     { get; set; } = string.Empty;
    }

    public class CatalogColumn
    {
        public string             Title       { get; set; } = string.Empty;
        public string             AccentColor { get; set; } = "#3EB4FF";
        /// <summary>
        /// Starts as an empty list, so items can be added without first creating one.
        /// </summary>
        public List<CatalogItem>  Items       { get; set; } = new();
    }    
    
}
