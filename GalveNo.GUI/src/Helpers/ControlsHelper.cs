/*
 * Helpers that build Avalonia UI pieces for a code-analysis GUI. They walk the logical and visual
 * trees to find controls of a type, build scoped identifier strings for code-model nodes, briefly
 * flash a border's background, and create inline badges that show a number with a label, or a
 * rating inside a bordered box. Each method stands alone and holds no state, apart from the
 * restore that BlinkBorder runs after its delay.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalveNo.API.CodeModel;

using CodeKindOfNode = GalveNo.API.CodeModel.KindOfElement;

namespace GalveNo.Helpers
{
    public static class ControlsHelper
    {
        /// <summary>
        /// Lazy, depth-first, pre-order walk of the logical tree. A matching child is yielded
        /// before its own descendants, and the starting parent is never yielded.
        /// </summary>
        public static IEnumerable<T> FindLogicalDescendants<T>(Avalonia.LogicalTree.ILogical parent) where T : class
        {
            foreach (var child in parent.LogicalChildren)
            {
                if (child is T typedChild)
                    yield return typedChild;

                if (child != null)
                {
                    foreach (var descendant in FindLogicalDescendants<T>(child))
                    {
                        yield return descendant;
                    }
                }
            }
        }
        /// <summary>
        /// Exact kinds (app, namespace, delegate) are tested first, then flag masks in the order
        /// field, type, method, so a kind with bits in several masks takes the first prefix
        /// matched. For example, a method kind with FullName "A.B" and ProjectName "P1" gives
        /// "Code:M:A.B:P:P1". Only the app form has no ":P:" project suffix, and an unmatched kind
        /// returns an empty string.
        /// </summary>
        public static string GetFullNameWithScope(NodeBaseProxy codeElement, ExtendedNodeBase extendedNodeBase)
        {
            if (codeElement.KindOfNode == CodeKindOfNode.nodeType_ext_app)
                return "Code:P:" + extendedNodeBase.FullName;
            else if (codeElement.KindOfNode == CodeKindOfNode.nodeType_ext_ns)
                return "Code:N:" + extendedNodeBase.FullName + ":P:" + extendedNodeBase.ProjectName;
            else if (codeElement.KindOfNode == CodeKindOfNode.nodeType_ext_appdeleg)
                return "Code:D:" + extendedNodeBase.FullName + ":P:" + extendedNodeBase.ProjectName;
            else if ((codeElement.KindOfNode & CodeKindOfNode.nodeType_ext_field_all) != 0)
                return "Code:FN:" + extendedNodeBase.FullName + ":P:" + extendedNodeBase.ProjectName;
            else if ((codeElement.KindOfNode & CodeKindOfNode.nodeType_ext_type_all) != 0)
                return "Code:T:" + extendedNodeBase.FullName + ":P:" + extendedNodeBase.ProjectName;
            else if ((codeElement.KindOfNode & CodeKindOfNode.nodeType_ext_method_all) != 0)
                return "Code:M:" + extendedNodeBase.FullName + ":P:" + extendedNodeBase.ProjectName;
            else
                return "";
        }

        /// <summary>
        /// Being async void, this method cannot be awaited and its exceptions do not reach the
        /// caller.
        /// </summary>
        public static async void BlinkBorder(Border border)
        {
            // The value restored after 2000 ms is whatever Background held when this call started.
            var originalBackground = border.Background;
            border.Background = ColorsManager.HighlightBrush;
            await Task.Delay(2000);
            border.Background = originalBackground;
        }

        /// <summary>
        /// Yields the visual itself when it matches, then every matching visual under each child,
        /// so the result covers self plus all descendants.
        /// </summary>
        public static IEnumerable<T> GetDescendantsOfType<T>(Visual visual) where T : class
        {
            if (visual is T tVisual) yield return tVisual;
            foreach (var child in visual.GetVisualChildren())
            {
                foreach (var descendant in child.GetSelfAndVisualDescendants().OfType<T>())
                {
                    yield return descendant;
                }
            }
        }


        /// <summary>
        /// The value goes on a gray run, then the name on the given brush, with "s" added whenever
        /// value is not exactly 1. For example, (name "method", value 3) gives " 3 " and " methods
        /// ", while value 0 is also plural.
        /// </summary>
        public static List<Avalonia.Controls.Documents.Inline> GetMetricBadge(string name, double value, IImmutableSolidColorBrush brush)
        {
            return new List<Inline>()
            {
                new Run(" " + StringHelper.GetFormattedNumber(value) + " ") { Foreground = Brushes.White, Background = Brushes.Gray },
                new Run(" " + name + (value != 1 ? "s" : "") + " ") { Foreground = Brushes.White, Background = brush }
            };
        }

        /// <summary>
        /// Same layout as the overload above, but the plural suffix comes from Localization.Plural
        /// and the label background is always CornflowerBlue.
        /// </summary>
        public static List<Avalonia.Controls.Documents.Inline> GetMetricBadge(string name, double value)
        {
            return new List<Inline>()
            {
                new Run(" " + StringHelper.GetFormattedNumber(value) + " ") { Foreground = Brushes.White, Background = Brushes.Gray },
                new Run(" " + name + (value != 1 ? GalveNo.API.Localization.Localization.Plural("s") : "") + " ") { Foreground = Brushes.White, Background = Brushes.CornflowerBlue }
            };
        }

        /// <summary>
        /// The TextBlock is wrapped in a one-pixel black-bordered Border, then in an
        /// InlineUIContainer, so the badge can sit among Runs in inline text.
        /// </summary>
        public static InlineUIContainer CreateRatingBadge(string text, SolidColorBrush bg, SolidColorBrush fg, double fontSize)
        {
            var textBlock = new TextBlock
            {
                Text = text,
                FontSize = fontSize,
                FontWeight = Avalonia.Media.FontWeight.SemiBold,
                Foreground = fg,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(2, 0)
            };

            var border = new Border
            {
                Background = bg,
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1),
                Child = textBlock
            };

            return new InlineUIContainer
            {
                Child = border
            };
        }
    }

}
