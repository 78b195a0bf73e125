using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using GalveNo.API;
using GalveNo.GUI.Components.CommonViews;
using GalveNo.GUI.Components.Utils;
using GalveNo.GUI.Utils;
using GalveNo.GUI.ViewModels;
using static System.Net.Mime.MediaTypeNames;

namespace GalveNo.GUI.Components
{
    public partial class CodeInsight : UserControl
    {
    }
}
