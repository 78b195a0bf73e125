using System.Net.Http;
using System.Security.Policy;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls.Chrome;
using Avalonia.Interactivity;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Layout;
using LoadingIndicators.Avalonia;
using GalveNo.GUI.Components;
using static System.Net.Mime.MediaTypeNames;
using GalveNo.API.Localization;
using System.Security.Cryptography.X509Certificates;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;


namespace GalveNo.GUI.Settings;

public partial class RulesForm : UserControl, IXDependForm
{
}
