/*
 * Groups metric rows under a name and an icon, whose bitmap is read from a file path during
 * construction.
 */
using Avalonia.Media;
using System.Collections.Generic;

namespace GalveNo.GUI.Components {
    public class SectionRow {
        public string Name { get; }
        public IImage Icon { get; }
        public List<MetricRow> Metrics { get; }

        public SectionRow(string name, string iconPath, List<MetricRow> metrics) {
            Name = name;
            Icon = new Avalonia.Media.Imaging.Bitmap(iconPath);
            // The caller's list is kept by reference, not copied.
            Metrics = metrics;
        }
    }
}
