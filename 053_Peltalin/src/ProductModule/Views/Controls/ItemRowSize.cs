/*
 * The row-layout version of a cell size, holding only row height and panel padding. ProvideValue
 * returns the instance itself for inline XAML use.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class ItemRowSize : MarkupExtension
    {
        public double ItemHeight { get; set; }
        public Thickness PanelPadding { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
