using System.Collections.Generic;

namespace GalveNo.API.Resources
{
    /// <summary>
    /// Colours, bitmap names and texts that a result refers to by id, so that each travels once.
    /// </summary>
    public class ResourcesData
    {
        public Dictionary<int, string> ColorPalette { get; set; } = new Dictionary<int, string>();
        public Dictionary<int, string> BitmapResources { get; set; } = new Dictionary<int, string>();
        public Dictionary<int, string> StringResources { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// The text of an id, or an empty text when there is none.
        /// </summary>
        public string GetStringById(int id)
        {
            return StringResources.TryGetValue(id, out string text) ? text : "";
        }
    }
}
