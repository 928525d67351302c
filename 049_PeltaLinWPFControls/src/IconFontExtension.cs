/*
 * Markup extension that returns the shared StaticResourcesObject.IconFont value wherever it is
 * used, ignoring the service provider.
 */
using System;
using System.Windows.Markup;

namespace PeltaLin.WPFControls
{
    public class IconFontExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return StaticResourcesObject.IconFont;
        }
    }
}
