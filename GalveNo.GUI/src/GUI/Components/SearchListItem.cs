/*
 * Holds one row of a search list: an integer ID, a name and an optional bitmap, all settable after
 * construction.
 */
using Avalonia.Media.Imaging;

namespace GalveNo.GUI.Components
{
    public class SearchListItem
    {
        /// <summary>
        /// Leaves Name and EntityImage null and ID zero.
        /// </summary>
        public SearchListItem() { }
        public SearchListItem(int id , string name , Bitmap? bitmap)
        {
            ID          = id;
            Name        = name;
            EntityImage = bitmap;
        }
        public string? Name        { get; set; }
        public Bitmap? EntityImage { get; set; }
        public int ID              { get; set; }
    }
}
