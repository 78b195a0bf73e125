/*
 * Holds a pair of values: a yes/no outcome and a name string, with both properties open for
 * reading and writing.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Data;
using Avalonia.Interactivity;


using AvaloniaEdit;
using AvaloniaEdit.Highlighting;

using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Extensions;

using Avalonia.Themes.Fluent;
using Avalonia.Collections;
using LiveChartsCore.Measure;

using GalveNo.API;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Controls.Primitives;
using System.CodeDom;

namespace IxlaVel.Windows;
public class MesageResult
{
    /// <summary>
    /// Defaults to false until a caller sets it.
    /// </summary>
    public bool DialogResult { get; set; }
    /// <summary>
    /// Starts as an empty string rather than null, so reading it before any assignment gives a
    /// usable value.
    /// </summary>
    public string Name { get; set; } = string.Empty;
}
