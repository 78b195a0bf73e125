/*
 * Holds one name and value string pair, both fixed once the constructor sets them.
 */
namespace GalveNo.GUI.Components {
    public class MetricRow {
        public string Name { get; }
        public string Value { get; }

        public MetricRow(string name, string value) {
            Name = name;
            Value = value;
        }
    }
}
