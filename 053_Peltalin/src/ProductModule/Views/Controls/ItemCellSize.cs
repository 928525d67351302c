/*
 * Describes one grid cell: item width and height, the gaps before each cell, and the panel
 * padding. ProvideValue returns the instance itself, so it can be written inline in XAML.
 */
namespace PeltaLin.ProductModule.Views.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Markup;

    public class ItemCellSize : MarkupExtension
    {
        public double ItemWidth { get; set; }
        public double ItemHeight { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public Thickness PanelPadding { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
