#pragma warning disable 649, 1591
namespace GalveNo.GUI
{
    public partial class App : global::Avalonia.Application
    {
        private partial class XamlClosure_1
        {
            /// <summary>
            /// Every Build method in this class has this signature: the caller passes a service
            /// provider and gets the value back typed as object. The caller must cast it to the
            /// bitmap or brush type it expects, so changing what a method builds can break casts
            /// made by its users.
            /// </summary>
            public static object Build_285(global::System.IServiceProvider param)
            {
                // The context built from the provider is what the bitmap converter below receives.
                // ConvertFrom takes it as its first argument when it turns the avares URI into an
                // image.
                var context = CreateContext(param);
                // The URI names an assembly and a path inside that assembly's embedded assets.
                // This string is the only link to the file, so renaming or moving the image under
                // Assets means this literal must change with it.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/mediumfix.png");
            }

            public static object Build_286(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Same steps as Build_285; only the asset path differs. Because the bitmap is not
                // kept anywhere, two calls give two separate bitmap objects.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/lowfix.png");
            }

            public static object Build_287(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // All icons in this first group are read from the Dark folder under Assets. Each
                // Build method keeps its own path literal, so switching folders means editing
                // every one of them.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/Report_16x.png");
            }

            public static object Build_288(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // ImmutableSolidColorBrush takes its color as one packed 32-bit value. The literal
                // is written as a long and narrowed through ulong to uint. Every literal passed
                // this way in the class is at most the uint maximum, so the narrowing keeps the
                // value unchanged.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4284111454L));
            }

            public static object Build_289(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // An immutable brush cannot change color after it is built, which lets many
                // controls share one instance. To change the color, edit the literal here; the
                // returned brush cannot be modified.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4284230186L));
            }

            public static object Build_290(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4280175918L));
            }

            public static object Build_291(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4284894464L));
            }

            public static object Build_292(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Build_292 and Build_296 pass the same literal, but each call still builds its
                // own brush. Code that compares the two results by reference sees two different
                // objects, even though they compare equal by color.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4280163870L));
            }

            public static object Build_293(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4281150768L));
            }

            public static object Build_294(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4292138196L));
            }

            public static object Build_295(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Build_295 and Build_298 also share one literal. Changing the color of one
                // resource means editing only its own method; the other keeps its value.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4282269250L));
            }

            public static object Build_296(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4280163870L));
            }

            public static object Build_297(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // 4294967295 equals uint.MaxValue, the top of the range the casts accept. A larger
                // literal would not fit in uint, so it could not be used here unchanged.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294967295L));
            }

            public static object Build_298(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4282269250L));
            }

            public static object Build_299(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4282006084L));
            }

            public static object Build_300(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Build_300 and Build_301 load the same file. Each one runs the converter on its
                // own, so the two results are separate bitmap objects, not a shared one.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/Save_16x.png");
            }

            public static object Build_301(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/Save_16x.png");
            }

            public static object Build_302(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Opened and closed folder icons come from separate files. Each method picks its
                // own image, and no state decides between them.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/FolderOpened_16x.png");
            }

            public static object Build_303(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/FolderClosed.png");
            }

            public static object Build_304(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/ZoomIn.png");
            }

            public static object Build_305(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/ZoomOut.png");
            }

            public static object Build_306(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // The path literal keeps the file name exactly as it is written in the assets.
                // Changing the letters here without changing the file name would point the URI at
                // a name that is not in the assets.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/GraphShowEdges.png");
            }

            public static object Build_307(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/GraphShowInternals.png");
            }

            public static object Build_308(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // This path ends in an upper-case extension, unlike most others in the class. The
                // literal has to match the stored file name, so leave it as it is unless the asset
                // is renamed too.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/ExportToMatrix.PNG");
            }

            public static object Build_309(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/Snapshot.png");
            }

            public static object Build_310(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/WhoIsUsingMeDirectly.PNG");
            }

            public static object Build_311(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/WhoCreateMeIndirectly.PNG");
            }

            public static object Build_312(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/ShowDetailsPane_16x.png");
            }

            public static object Build_313(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/metric.png");
            }

            public static object Build_314(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/colormap.png");
            }

            public static object Build_315(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/close.png");
            }

            public static object Build_316(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/source.png");
            }

            public static object Build_317(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // This goes through the same converter as the small icons. The whole image is
                // loaded at the file's own size, because ConvertFrom with a plain string asks for
                // no decode size.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Dark/SplashScreen.png");
            }

            public static object Build_318(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // The second group of solid brushes starts here. Each method again wraps one
                // packed color literal in a new immutable brush, with the same narrowing casts as
                // the first group.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294441210L));
            }

            public static object Build_319(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4291811045L));
            }

            public static object Build_320(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4289309097L));
            }

            public static object Build_321(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294309626L));
            }

            public static object Build_322(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4292270309L));
            }

            public static object Build_323(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4281019714L));
            }

            public static object Build_324(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294441470L));
            }

            public static object Build_325(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4292730333L));
            }

            public static object Build_326(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Build_320 and Build_327 pass the same literal, and so do Build_319 and
                // Build_331. Each method still returns its own instance.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4286611584L));
            }

            public static object Build_327(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4289309097L));
            }

            public static object Build_328(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294506746L));
            }

            public static object Build_329(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Build_328, Build_329 and Build_333 repeat one value. As elsewhere, each call
                // builds a separate immutable brush.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294506746L));
            }

            public static object Build_330(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294967295L));
            }

            public static object Build_331(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4291811045L));
            }

            public static object Build_332(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294244090L));
            }

            public static object Build_333(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294506746L));
            }

            public static object Build_334(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(16777215L));
            }

            public static object Build_335(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294967295L));
            }

            public static object Build_336(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4291875024L));
            }

            public static object Build_337(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Build_337, Build_343, Build_345 and Build_346 all pass this same literal. Each
                // one still returns a distinct object.
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4278190080L));
            }

            public static object Build_338(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4292072403L));
            }

            public static object Build_339(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
// The gradient is built in two steps. First the brush is made with its start and end points; then
// three stops are added to its GradientStops collection. The casts give access to that collection
// as an AvaloniaList so that Add can be called on it.
global::Avalonia.Media.LinearGradientBrush __root = new global::Avalonia.Media.LinearGradientBrush {
                // RelativeUnit.Absolute means both points are measured in device-independent
                // pixels, not as fractions of the painted area's bounds. The gradient axis
                // therefore runs straight down from (0,0) to (0,1) in those units.
                StartPoint = new global::Avalonia.RelativePoint(0.0000000000000000E+000, 0.0000000000000000E+000, global::Avalonia.RelativeUnit.Absolute), 
                EndPoint = new global::Avalonia.RelativePoint(0.0000000000000000E+000, 1.0000000000000000E+000, global::Avalonia.RelativeUnit.Absolute), 
            };
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>)((global::Avalonia.Media.GradientBrush)__root).GradientStops).Add(new global::Avalonia.Media.GradientStop {
                // Color.FromUInt32 takes the same packed 32-bit layout as the solid brushes. This
                // first stop, at offset 0, sets the color at the start point.
                Color = global::Avalonia.Media.Color.FromUInt32(4293980671),
                Offset = 0.0000000000000000E+000, 
            });
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>)((global::Avalonia.Media.GradientBrush)__root).GradientStops).Add(new global::Avalonia.Media.GradientStop {
                // The middle stop sits at offset 0.5, halfway along the axis. Colors between the
                // stops are blended, from the first stop to this one and from this one to the
                // last.
                Color = global::Avalonia.Media.Color.FromUInt32(4292533498),
                Offset = 5.0000000000000000E-001, 
            });
            ((global::Avalonia.Collections.AvaloniaList<global::Avalonia.Media.GradientStop>)((global::Avalonia.Media.GradientBrush)__root).GradientStops).Add(new global::Avalonia.Media.GradientStop {
                // The stops are added in rising offset order (0, 0.5, 1). The last one sets the
                // color at the end point of the axis.
                Color = global::Avalonia.Media.Color.FromUInt32(4291283696),
                Offset = 1.0000000000000000E+000, 
            });
            // Unlike the solid brushes, this LinearGradientBrush can still be changed after it is
            // returned. A change made through one reference to it shows up wherever that same
            // instance is used.
            return __root;
            }

            public static object Build_340(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294767321L));
            }

            public static object Build_341(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294830976L));
            }

            public static object Build_342(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4292919808L));
            }

            public static object Build_343(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4278190080L));
            }

            public static object Build_344(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294967242L));
            }

            public static object Build_345(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4278190080L));
            }

            public static object Build_346(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4278190080L));
            }

            public static object Build_347(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // This path and the next point at the root of Assets, not the Dark subfolder the
                // first group of icons uses. Moving either file means moving it at that level.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/CustomMetric.png");
            }

            public static object Build_348(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/docboard.png");
            }

            public static object Build_349(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4291559424L));
            }

            public static object Build_350(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/WhiteLogo.png");
            }

            public static object Build_351(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
// The ImageBrush is created before its source, so that it can be made the current parent while the
// bitmap is converted.
global::Avalonia.Media.ImageBrush __root = new global::Avalonia.Media.ImageBrush();
// Pushing the brush makes it the parent the context reports while the converter below runs. The
// push must be matched by the PopParent call further down.
context.PushParent(__root);
// The converter returns object, which is cast to IImageBrushSource so it can be assigned to
// Source. If the converter returned something else, this cast would throw InvalidCastException.
__root.Source = (global::Avalonia.Media.IImageBrushSource)new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/back3.png");
// UniformToFill scales the image with its aspect ratio kept until it covers the whole area. Any
// part that overflows on the longer side is cropped.
__root.Stretch = global::Avalonia.Media.Stretch.UniformToFill;
// Popping here restores the context's parent stack to what it was before this method. Without it,
// later code using the same context would see this brush as its parent.
context.PopParent();
            return __root;
            }

            public static object Build_352(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush((uint)(ulong)(4294967295L));
            }

            public static object Build_353(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // Back to plain bitmap loads. The remaining methods all follow the Build_285
                // pattern, with only the asset path changing.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/next2.png");
            }

            public static object Build_354(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/previous.png");
            }

            public static object Build_355(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Cancel_16x.png");
            }

            public static object Build_356(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // The four View icons are separate files loaded one per method. Nothing links them
                // except their similar paths.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/ViewAllAssemblies.PNG");
            }

            public static object Build_357(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/ViewAppAssemblies.PNG");
            }

            public static object Build_358(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/ViewAllNamespaces.PNG");
            }

            public static object Build_359(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/ViewAppNamespaces.PNG");
            }

            public static object Build_360(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/Triangularize.png");
            }

            public static object Build_361(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // These Remove icons each map to their own file, so one can be replaced without
                // touching the others.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/RemoveEmptyRowsColumns.png");
            }

            public static object Build_362(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/RemoveEmptyColumns.png");
            }

            public static object Build_363(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/RemoveEmptyRows.png");
            }

            public static object Build_364(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/RemoveTierRows.png");
            }

            public static object Build_365(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/RemoveAppRows.png");
            }

            public static object Build_366(global::System.IServiceProvider param)
            {
                var context = CreateContext(param);
                // The last factory in the class is built the same way as the rest. It loads one
                // asset by its avares path and returns a new bitmap on each call.
                return new global::Avalonia.Markup.Xaml.Converters.BitmapTypeConverter().ConvertFrom(context, global::System.Globalization.CultureInfo.InvariantCulture, "avares://XDepend.GUI/Assets/SwapHeaders.png");
            }
        }
    }
}
