/*
 * Maps a ProductNodeSizeMode value to grid cell size settings; each call builds three new
 * ProductCellSize objects and returns one of them, and converting back throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PeltaLin.ProductModule.Models;

namespace PeltaLin.ProductModule.Views.Controls
{
    public class ProductItemCellSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // normal holds the Small settings (height 60, width 172) and small holds the Normal
            // settings (88, 232); both use Left 8, Top 8 and padding 6, 6, 14, 14 as left, top,
            // right, bottom.
            var normal = new ProductCellSize
            {
                ItemHeight = 60,
                ItemWidth = 172,
                Mode = ProductNodeSizeMode.Small,
                Left = 8,
                Top = 8,
                PanelPadding = new Thickness(6, 6, 14, 14)
            };
            var small = new ProductCellSize
            {
                ItemHeight = 88,
                ItemWidth = 232,
                Mode = ProductNodeSizeMode.Normal,
                Left = 8,
                Top = 8,
                PanelPadding = new Thickness(6, 6, 14, 14)
            };
            // Large is the only mode with Left 12 and padding 4, 4, 16, 16; its height 224 exceeds
            // its width 168.
            var large = new ProductCellSize
            {
                ItemHeight = 224,
                ItemWidth = 168,
                Mode = ProductNodeSizeMode.Large,
                Left = 12,
                Top = 8,
                PanelPadding = new Thickness(4, 4, 16, 16)
            };
            // Null or a value of another type gets small, the Mode Normal settings, as do Normal
            // and any undefined enum value.
            if (value == null || !(value is ProductNodeSizeMode))
            {
                return small;
            }

            switch ((ProductNodeSizeMode)value)
            {
                case ProductNodeSizeMode.Small:
                    return normal;

                case ProductNodeSizeMode.Normal:
                default:
                    break;

                case ProductNodeSizeMode.Large:
                    return large;
            }

            return small;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
