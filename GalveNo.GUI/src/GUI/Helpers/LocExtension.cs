/*
 * XAML markup extension that resolves the key written in markup through Localization.Loc when the
 * value is provided.
 */
using System;
using Avalonia.Markup.Xaml;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Helpers
{
    public class LocExtension : MarkupExtension
    {
        public string Key { get; set; }

        public LocExtension(string key)
        {
            Key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Localization.Loc(Key);
        }
    }
}
