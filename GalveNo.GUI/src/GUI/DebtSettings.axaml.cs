/*
 * Builds the debt-settings panel's whole visual tree in code: BuildLayout stacks an action bar, a
 * ratings section and a formatting section in a three-row grid inside a ScrollViewer. The builders
 * are static and share only the NameScope passed down to them; the inputs, error texts, info icons
 * and buttons are named and registered there so they can be looked up by name. That scope is
 * attached to the panel and completed only after every section has been built. Colours and icons
 * come from dynamic resource bindings, and text comes from a LocExtension evaluated by hand, whose
 * result may be a binding or a plain value.
 */
using System;
using System.Net.Http.Headers;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using LoadingIndicators.Avalonia;
using GalveNo.API;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Settings;

namespace GalveNo.GUI;

public partial class DebtSettingsPanel : UserControl, IXDependForm
{
    private void BuildLayout()
    {
        // A single scope collects every name registered by the section builders; it is attached to
        // this panel only at the end, so lookups by name resolve against this panel.
        var scope = new NameScope();

        // Dynamic resource bindings re-read the brush when the resource dictionary changes, so a
        // theme switch recolours the panel without rebuilding it.
        BindResource(this, BackgroundProperty, "DashboardBackground");
        BindResource(this, ForegroundProperty, "TextPrimary");

        var rootGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto,Auto") };
        Content = new ScrollViewer { Background = Brushes.Transparent, Content = rootGrid };

        // Each builder sets its own Grid.Row (action bar 0, ratings 1, formatting 2), so placement
        // comes from those attached values, not from the order of these calls.
        rootGrid.Children.Add(BuildActionBar(scope));
        rootGrid.Children.Add(BuildRatingsSection(scope));
        rootGrid.Children.Add(BuildFormattingSection(scope));

        // Completing the scope marks it finished, so all registrations must happen before this
        // line; Avalonia's NameScope rejects further registrations once completed.
        NameScope.SetNameScope(this, scope);
        scope.Complete();
    }

    private static Control BuildActionBar(INameScope scope)
    {
        var buttons = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right
        };
        // A horizontal stack places children in insertion order, so Cancel sits to the left of
        // Save at the right edge.
        buttons.Children.Add(ActionButton(scope, "CancelChanges", "IconCancel"));
        buttons.Children.Add(ActionButton(scope, "SaveChanges", "IconSave"));

        var grid = new Grid { Margin = new Thickness(10) };
        Grid.SetRow(grid, 0);
        grid.Children.Add(buttons);
        return grid;
    }

    /// <summary>
    /// The name serves both as the localization key for the label and as the button's scope name;
    /// the button is created disabled.
    /// </summary>
    private static Button ActionButton(INameScope scope, string name, string iconKey)
    {
        var icon = new Image
        {
            VerticalAlignment = VerticalAlignment.Center,
            Width = 16,
            Height = 16
        };
        BindResource(icon, Image.SourceProperty, iconKey);

        var label = new TextBlock
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 14,
            Margin = new Thickness(5, 0, 0, 0)
        };
        SetLocalized(label, TextBlock.TextProperty, name);
        BindResource(label, TextBlock.ForegroundProperty, "TextPrimary");

        var content = new StackPanel { Orientation = Orientation.Horizontal };
        content.Children.Add(icon);
        content.Children.Add(label);

        var button = new Button
        {
            HorizontalAlignment = HorizontalAlignment.Right,
            IsEnabled = false,
            Content = content
        };
        return Register(scope, button, name);
    }

    /// <summary>
    /// The body has two auto-sized columns: the numeric settings in column 0 and the rating
    /// thresholds in column 1, pushed right by a 100-pixel margin; the star column takes the
    /// leftover width.
    /// </summary>
    private static Control BuildRatingsSection(INameScope scope)
    {
        var settings = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto,Auto") };
        Grid.SetColumn(settings, 0);

        var factorRow = SettingRow(0);
        // Labels are never registered, so reusing "DebtFactor" as a text key does not clash with
        // the TextBox registered under the same name.
        factorRow.Children.Add(Label("DebtFactor", 150));
        factorRow.Children.Add(InfoIcon(scope, "FactorInfo"));
        factorRow.Children.Add(InputBox(scope, "DebtFactor", 30));
        factorRow.Children.Add(ErrorText(scope, "FactorError"));
        settings.Children.Add(factorRow);

        var defaultRow = SettingRow(1);
        defaultRow.Children.Add(Label("DebtDefaultValue", 150));
        defaultRow.Children.Add(InfoIcon(scope, "DefaultValueInfo"));
        defaultRow.Children.Add(InputBox(scope, "DefaultDebt", 30));
        defaultRow.Children.Add(ErrorText(scope, "DefaultDebtError"));
        // The item order fixes the mapping of SelectedIndex: 0 is ManMinutes, 1 is ManHours, and
        // the combo starts at minutes.
        var debtKind = Register(scope, new ComboBox { Margin = new Thickness(10, 0, 0, 0), Width = 130 }, "DebtKind");
        StyleInput(debtKind);
        debtKind.Items.Add(LocalizedItem("ManMinutes"));
        debtKind.Items.Add(LocalizedItem("ManHours"));
        debtKind.SelectedIndex = 0;
        defaultRow.Children.Add(debtKind);
        settings.Children.Add(defaultRow);

        var ratioRow = SettingRow(2);
        ratioRow.Children.Add(Label("SQALEDebtRatio", 150));
        ratioRow.Children.Add(InfoIcon(scope, "SqaleInfo"));
        ratioRow.Children.Add(InputBox(scope, "DebtRatio", 30));
        ratioRow.Children.Add(ErrorText(scope, "DebtRatioError"));
        settings.Children.Add(ratioRow);

        var ratings = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto,Auto"),
            Margin = new Thickness(100, 0, 0, 0)
        };
        Grid.SetColumn(ratings, 1);
        // Brush values are 0xAARRGGBB with an FF alpha, so every badge is opaque; rows D and E use
        // white text and A to C black, and only E passes isLast.
        ratings.Children.Add(RatingRow(scope, 0, "RatingA", new ImmutableSolidColorBrush(0xFF33CC33), Brushes.Black, false));
        ratings.Children.Add(RatingRow(scope, 1, "RatingB", new ImmutableSolidColorBrush(0xFF99FF65), Brushes.Black, false));
        ratings.Children.Add(RatingRow(scope, 2, "RatingC", new ImmutableSolidColorBrush(0xFFFFFF00), Brushes.Black, false));
        ratings.Children.Add(RatingRow(scope, 3, "RatingD", new ImmutableSolidColorBrush(0xFFF77700), Brushes.White, false));
        ratings.Children.Add(RatingRow(scope, 4, "RatingE", new ImmutableSolidColorBrush(0xFFFF0000), Brushes.White, true));

        var body = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,Auto,*") };
        body.Children.Add(settings);
        body.Children.Add(ratings);

        return Section(1, "SQALEDebtRatings", body);
    }

    /// <summary>
    /// The name is reused three ways: as the badge's text key, as the threshold box's scope name,
    /// and with an "Error" suffix for the error text, so "RatingB" yields the box "RatingB" and the
    /// text "RatingBError".
    /// </summary>
    private static StackPanel RatingRow(INameScope scope, int row, string name, IBrush background, IBrush foreground, bool isLast)
    {
        var badgeText = new TextBlock
        {
            FontSize = 16,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            TextAlignment = TextAlignment.Center,
            Foreground = foreground
        };
        SetLocalized(badgeText, TextBlock.TextProperty, name);

        var badge = new Border
        {
            BorderThickness = new Thickness(1),
            Padding = new Thickness(10),
            Background = background,
            Child = badgeText
        };
        BindResource(badge, Border.BorderBrushProperty, "BorderBrushDefault");

        var comparison = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 16,
            Margin = new Thickness(10, 0, 0, 0),
            Width = 30
        };
        // The last row shows a localized greater-or-equal sign with a read-only box, while the
        // others show "<", so the rows read A < x %, B < y %, and so on up to E ≥ z %.
        if (isLast)
            SetLocalized(comparison, TextBlock.TextProperty, "GreaterEqual");
        else
            comparison.Text = "<";
        BindResource(comparison, TextBlock.ForegroundProperty, "TextPrimary");

        // Thresholds are 60 wide, twice the 30 used for the other numeric boxes.
        var threshold = InputBox(scope, name, 60);
        threshold.VerticalAlignment = VerticalAlignment.Center;
        if (isLast)
            threshold.IsReadOnly = true;

        var percent = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            FontSize = 16,
            Margin = new Thickness(10, 0, 0, 0),
            Text = "%"
        };
        BindResource(percent, TextBlock.ForegroundProperty, "TextPrimary");

        var panel = SettingRow(row);
        panel.Children.Add(badge);
        panel.Children.Add(comparison);
        panel.Children.Add(threshold);
        panel.Children.Add(percent);
        panel.Children.Add(ErrorText(scope, name + "Error"));
        return panel;
    }

    /// <summary>
    /// Four rows: work hours per day, work days per year, average cost with its currency text, and
    /// the currency choice.
    /// </summary>
    private static Control BuildFormattingSection(INameScope scope)
    {
        var body = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto") };

        var hourRow = SettingRow(0);
        // No width is passed, so these labels auto-size, unlike the fixed 150 used in the ratings
        // settings column.
        hourRow.Children.Add(Label("NumberOfWorkHourPerDay"));
        hourRow.Children.Add(InfoIcon(scope, "WorkHourInfo"));
        hourRow.Children.Add(InputBox(scope, "WorkHour", 30));
        hourRow.Children.Add(ErrorText(scope, "WorkHourError"));
        body.Children.Add(hourRow);

        var dayRow = SettingRow(1);
        dayRow.Children.Add(Label("NumberOfWorkDayPerYear"));
        dayRow.Children.Add(InfoIcon(scope, "WorkDayInfo"));
        dayRow.Children.Add(InputBox(scope, "WorkDay", 30));
        dayRow.Children.Add(ErrorText(scope, "WorkDayError"));
        body.Children.Add(dayRow);

        var costRow = SettingRow(2);
        costRow.Children.Add(Label("AverageCostOfManHour"));
        costRow.Children.Add(InputBox(scope, "AverageCost", 30));
        // The currency text is registered under "Currency" and starts as the localized dollar
        // symbol.
        var currency = Register(scope, new TextBlock
        {
            Margin = new Thickness(10, 0, 0, 0),
            VerticalAlignment = VerticalAlignment.Center
        }, "Currency");
        SetLocalized(currency, TextBlock.TextProperty, "CurrencySymbolDollar");
        BindResource(currency, TextBlock.ForegroundProperty, "TextPrimary");
        costRow.Children.Add(currency);
        costRow.Children.Add(ErrorText(scope, "AverageCostError"));
        body.Children.Add(costRow);

        var currencyRow = SettingRow(3);
        currencyRow.Children.Add(Label("CurrencySymbol", 150));
        // No items are added to the currency list here, so it starts empty.
        var currencyList = Register(scope, new ComboBox(), "CurrencyList");
        StyleInput(currencyList);
        currencyRow.Children.Add(currencyList);
        body.Children.Add(currencyRow);

        return Section(2, "ManTimeAndMoneyFormatting", body);
    }

    /// <summary>
    /// Wraps the body in a bordered card with a title header; the card's row in the root grid comes
    /// from the row argument.
    /// </summary>
    private static Border Section(int row, string titleKey, Control body)
    {
        var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        SetLocalized(title, TextBlock.TextProperty, titleKey);
        BindResource(title, TextBlock.ForegroundProperty, "TextPrimary");

        var header = new Border
        {
            BorderThickness = new Thickness(0, 0, 0, 1),
            Padding = new Thickness(4),
            Child = title
        };
        Grid.SetRow(header, 0);
        BindResource(header, Border.BackgroundProperty, "TabBackground");
        BindResource(header, Border.BorderBrushProperty, "BorderBrushDefault");

        // This writes the attached Grid.Row on the caller's control, overriding any row set on it
        // before.
        Grid.SetRow(body, 1);

        var grid = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto") };
        grid.Children.Add(header);
        grid.Children.Add(body);

        var border = new Border
        {
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(1),
            Margin = new Thickness(10, 5, 10, 10),
            Child = grid
        };
        Grid.SetRow(border, row);
        BindResource(border, Border.BorderBrushProperty, "BorderBrushDefault");
        return border;
    }

    private static StackPanel SettingRow(int row)
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Margin = new Thickness(10)
        };
        Grid.SetRow(panel, row);
        return panel;
    }

    /// <summary>
    /// A NaN width means auto-size in Avalonia; callers pass 150 where inputs should line up in a
    /// column.
    /// </summary>
    private static TextBlock Label(string key, double width = double.NaN)
    {
        var label = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            Width = width
        };
        SetLocalized(label, TextBlock.TextProperty, key);
        BindResource(label, TextBlock.ForegroundProperty, "TextPrimary");
        return label;
    }

    private static Image InfoIcon(INameScope scope, string name)
    {
        var icon = Register(scope, new Image
        {
            Width = 16,
            Height = 16,
            Margin = new Thickness(10, 0, 0, 0)
        }, name);
        BindResource(icon, Image.SourceProperty, "IconInfo");
        return icon;
    }

    private static TextBox InputBox(INameScope scope, string name, double width)
    {
        var box = Register(scope, new TextBox
        {
            Width = width,
            Margin = new Thickness(10, 0, 0, 0)
        }, name);
        StyleInput(box);
        return box;
    }

    /// <summary>
    /// The error text starts empty and is bold, coloured by the TextError resource.
    /// </summary>
    private static TextBlock ErrorText(INameScope scope, string name)
    {
        var error = Register(scope, new TextBlock
        {
            Margin = new Thickness(10, 0, 0, 0),
            FontWeight = FontWeight.Bold,
            VerticalAlignment = VerticalAlignment.Center
        }, name);
        BindResource(error, TextBlock.ForegroundProperty, "TextError");
        return error;
    }

    private static ComboBoxItem LocalizedItem(string key)
    {
        var item = new ComboBoxItem();
        SetLocalized(item, ContentControl.ContentProperty, key);
        return item;
    }

    /// <summary>
    /// Taking TemplatedControl lets TextBox and ComboBox share the same foreground, background and
    /// border resources.
    /// </summary>
    private static void StyleInput(TemplatedControl control)
    {
        BindResource(control, TemplatedControl.ForegroundProperty, "TextPrimary");
        BindResource(control, TemplatedControl.BackgroundProperty, "CardBackground");
        BindResource(control, TemplatedControl.BorderBrushProperty, "BorderBrushDefault");
    }

    /// <summary>
    /// Sets Name and registers the element under the same key, then returns it with its concrete
    /// type for further setup; registering a different element under an existing name makes
    /// Avalonia's NameScope throw, so each name must be unique in the scope.
    /// </summary>
    private static T Register<T>(INameScope scope, T element, string name) where T : StyledElement
    {
        element.Name = name;
        scope.Register(name, element);
        return element;
    }

    private static void BindResource(AvaloniaObject target, AvaloniaProperty property, string key)
    {
        // The markup extension is bound directly as a binding, so the property follows later
        // changes to the resource.
        target.Bind(property, new DynamicResourceExtension(key));
    }

    private static void SetLocalized(AvaloniaObject target, AvaloniaProperty property, string key)
    {
        // The extension is invoked outside XAML, so a hand-made service provider supplies the
        // target object and property; a binding result is attached with Bind, and any other value
        // is set once as a local value.
        var value = new LocExtension(key).ProvideValue(new ValueTarget(target, property));
        if (value is IBinding binding)
            target.Bind(property, binding);
        else
            target.SetValue(property, value);
    }

    /// <summary>
    /// A minimal service provider for markup extensions: it carries the target object and property
    /// and answers service requests only with itself.
    /// </summary>
    private sealed class ValueTarget : IServiceProvider, IProvideValueTarget
    {
        public ValueTarget(object targetObject, object targetProperty)
        {
            TargetObject = targetObject;
            TargetProperty = targetProperty;
        }

        public object TargetObject { get; }

        public object TargetProperty { get; }

        /// <summary>
        /// Returns this for any service type it implements, e.g. IProvideValueTarget or
        /// IServiceProvider; any other request, such as a root-object provider, gets null.
        /// </summary>
        public object? GetService(Type serviceType)
        {
            return serviceType.IsInstanceOfType(this) ? this : null;
        }
    }
}
