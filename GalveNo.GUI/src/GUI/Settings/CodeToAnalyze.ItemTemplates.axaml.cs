using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Transformation;
using System;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI.Settings
{
	public partial class CodeToAnalyze : UserControl
	{
		IDataTemplate? includeItemTemplate;
		IDataTemplate? excludeItemTemplate;

		/// <summary>
		/// Built once on first access and cached. The item argument is unused because each child
		/// binds to the DataContext the list assigns.
		/// </summary>
		public IDataTemplate IncludeItemTemplate=>includeItemTemplate??=new FuncDataTemplate<object>(( item, nameScope )=>BuildListItem(RemoveAdditionalIncludes_Click));

		public IDataTemplate ExcludeItemTemplate=>excludeItemTemplate??=new FuncDataTemplate<object>(( item, nameScope )=>BuildListItem(RemoveExclude_Click));

		Control BuildListItem( EventHandler<RoutedEventArgs> removeHandler )
		{
			var panel=new DockPanel { LastChildFill=true, Margin=new Thickness(5, 5, 5, 5) };

			var remove=new TextBlock
			{
				Cursor=new Cursor(StandardCursorType.Hand),
				Margin=new Thickness(5, 0, 10, 0),
				VerticalAlignment=VerticalAlignment.Center
			};
			SetLocText(remove, "Remove");
			remove.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("LinkForeground"));
			// The handler is added with AddHandler for Direct and Bubble routing, so presses on
			// this TextBlock reach it.
			remove.AddHandler(PointerPressedEvent, removeHandler, RoutingStrategies.Direct|RoutingStrategies.Bubble);
			// Binding Tag to the whole DataContext lets the remove handler get its item from the
			// sender.
			remove.Bind(Control.TagProperty, new Binding());
			// Docking right and adding first keeps the link at the edge, since LastChildFill gives
			// the leftover width to the name, the last child.
			DockPanel.SetDock(remove, Dock.Right);
			panel.Children.Add(remove);

			var icon=new Image { Width=20, Height=20 };
			icon.Bind(Image.SourceProperty, new Binding("Icon"));
			panel.Children.Add(icon);

			var name=new TextBlock();
			name.Bind(TextBlock.TextProperty, new Binding("Name"));
			name.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("TextPrimary"));
			panel.Children.Add(name);

			return panel;
		}

		static void SetLocText( TextBlock textBlock, string key )
		{
			// A null service provider is passed, so the result may be either a binding or a plain
			// value. Both cases are handled below.
			var value=new LocExtension(key).ProvideValue(null!);
			if (value is IBinding binding) textBlock.Bind(TextBlock.TextProperty, binding);
			else textBlock.Text=value?.ToString();
		}

#if false // alternative version; the RowInfo one in CodeToAnalyze.cs is built
		void RemoveAdditionalIncludes_Click( object? sender, RoutedEventArgs e )
		{
			MouseOutHandler();
			var myItem=((TextBlock)sender!).Tag!.To<AdditionalInclude>();
			var l=HorUCListForInclude.GetItemsSource<AdditionalInclude>();
			var index=l.IndexOf(myItem);
			if (index!=l.Count-1) l.RemoveAt(l.Count-1);
			l.RemoveAt(index);
			HorUCListForInclude.OnRemoveItem();
		}
#endif

#if false // alternative version; the RowInfo one in CodeToAnalyze.cs is built
		void RemoveExclude_Click( object? sender, RoutedEventArgs e )
		{
			MouseOutHandler();
			var myItem=((TextBlock)sender!).Tag!.To<ExcludeCodeFile>();
			var l=HorUCListForExclude.GetItemsSource<ExcludeCodeFile>();
			var index=l.IndexOf(myItem);
			if (index!=l.Count-1) l.RemoveAt(l.Count-1);
			l.RemoveAt(index);
			HorUCListForExclude.OnRemoveItem();
		}
#endif
	}
}
