namespace GalveNo.GUI.Components
{
    /// <summary>
    /// Plain mutable holder of three strings, each null until assigned.
    /// </summary>
    public class ScopeItem
    {
        public string Text { get; set; }
        public string Name { get; set; }
        public string IconPath { get; set; }
    }
}
