using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using GalveNo.API;
using static System.Net.Mime.MediaTypeNames;

namespace GalveNo.GUI.Components
{
    public partial class CodeInsight : UserControl
    {
    }
}
