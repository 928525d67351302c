/*
 * Draws a compact product tile directly in OnRender: the product name at the top, trimmed with an
 * ellipsis, and a stock line near the bottom. Data and styling come from dependency properties
 * that all share one change callback, which requests a fresh render so the drawing follows every
 * update. Nothing is laid out as child elements; positions are computed from ActualWidth,
 * ActualHeight, the unit font size and the top margin.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace PosTouch.Views {
    public class ProductStockInfoControl : FrameworkElement {
        /// <summary>
        /// Registered as attached properties, so they can be set on any element, but only a
        /// ProductStockInfoControl redraws for them; defaults are empty text, zero, black brushes,
        /// size 14 and normal weight.
        /// </summary>
        public static readonly DependencyProperty ProductNameProperty = DependencyProperty.RegisterAttached("ProductName",
            typeof(string), typeof(ProductStockInfoControl), new PropertyMetadata("", OnChanged));

        public static readonly DependencyProperty ProductUnitProperty = DependencyProperty.RegisterAttached("ProductUnit",
            typeof(string), typeof(ProductStockInfoControl), new PropertyMetadata("", OnChanged));

        public static readonly DependencyProperty ProductPriceProperty = DependencyProperty.RegisterAttached("ProductPrice",
            typeof(decimal), typeof(ProductStockInfoControl), new PropertyMetadata(default(decimal), OnChanged));

        public static readonly DependencyProperty ProductStockProperty = DependencyProperty.RegisterAttached("ProductStock",
            typeof(decimal), typeof(ProductStockInfoControl), new PropertyMetadata(default(decimal), OnChanged));

        public static readonly DependencyProperty ProductNameBrushProperty = DependencyProperty.RegisterAttached("ProductNameBrush",
            typeof(Brush), typeof(ProductStockInfoControl), new PropertyMetadata(Brushes.Black, OnChanged));

        public static readonly DependencyProperty ProductPriceBrushProperty = DependencyProperty.RegisterAttached("ProductPriceBrush",
            typeof(Brush), typeof(ProductStockInfoControl), new PropertyMetadata(Brushes.Black, OnChanged));

        public static readonly DependencyProperty ProductUnitBrushProperty = DependencyProperty.RegisterAttached("ProductUnitBrush",
            typeof(Brush), typeof(ProductStockInfoControl), new PropertyMetadata(Brushes.Black, OnChanged));

        public static readonly DependencyProperty ProductNameFontSizeProperty = DependencyProperty.RegisterAttached("ProductNameFontSize",
            typeof(double), typeof(ProductStockInfoControl), new PropertyMetadata(14.0, OnChanged));

        public static readonly DependencyProperty ProductUnitFontSizeProperty = DependencyProperty.RegisterAttached("ProductUnitFontSize",
            typeof(double), typeof(ProductStockInfoControl), new PropertyMetadata(14.0, OnChanged));

        public static readonly DependencyProperty ProductPriceFontSizeProperty = DependencyProperty.RegisterAttached("ProductPriceFontSize",
            typeof(double), typeof(ProductStockInfoControl), new PropertyMetadata(14.0, OnChanged));

        public static readonly DependencyProperty ProductNameFontWeightProperty = DependencyProperty.RegisterAttached("ProductNameFontWeight",
            typeof(FontWeight), typeof(ProductStockInfoControl), new PropertyMetadata(FontWeights.Normal, OnChanged));

        public static readonly DependencyProperty ProductUnitFontWeightProperty = DependencyProperty.RegisterAttached("ProductUnitFontWeight",
            typeof(FontWeight), typeof(ProductStockInfoControl), new PropertyMetadata(FontWeights.Normal, OnChanged));

        public static readonly DependencyProperty ProductPriceFontWeightProperty = DependencyProperty.RegisterAttached("ProductPriceFontWeight",
            typeof(FontWeight), typeof(ProductStockInfoControl), new PropertyMetadata(FontWeights.Normal, OnChanged));

        /// <summary>
        /// Shared by every property here: the cast filters out other owners of the attached values,
        /// and InvalidateVisual queues a new OnRender pass instead of drawing right away.
        /// </summary>
        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ProductStockInfoControl screenEnd = d as ProductStockInfoControl;
            if(screenEnd != null) {
                screenEnd.InvalidateVisual();
            }
        }

        #region 属性

        /// <summary>
        /// The CLR wrappers only read and write the dependency values; a set through them still
        /// reaches OnChanged via SetValue.
        /// </summary>
        public string ProductName {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }

        public string ProductUnit {
            get { return (string)GetValue(ProductUnitProperty); }
            set { SetValue(ProductUnitProperty, value); }
        }

        public decimal ProductPrice {
            get { return (decimal)GetValue(ProductPriceProperty); }
            set { SetValue(ProductPriceProperty, value); }
        }

        public decimal ProductStock {
            get { return (decimal)GetValue(ProductStockProperty); }
            set { SetValue(ProductStockProperty, value); }
        }

        public Brush ProductNameBrush {
            get { return (Brush)GetValue(ProductNameBrushProperty); }
            set { SetValue(ProductNameBrushProperty, value); }
        }

        public Brush ProductPriceBrush {
            get { return (Brush)GetValue(ProductPriceBrushProperty); }
            set { SetValue(ProductPriceBrushProperty, value); }
        }

        public Brush ProductUnitBrush {
            get { return (Brush)GetValue(ProductUnitBrushProperty); }
            set { SetValue(ProductUnitBrushProperty, value); }
        }

        public double ProductNameFontSize {
            get { return (double)GetValue(ProductNameFontSizeProperty); }
            set { SetValue(ProductNameFontSizeProperty, value); }
        }

        public double ProductUnitFontSize {
            get { return (double)GetValue(ProductUnitFontSizeProperty); }
            set { SetValue(ProductUnitFontSizeProperty, value); }
        }

        public double ProductPriceFontSize {
            get { return (double)GetValue(ProductPriceFontSizeProperty); }
            set { SetValue(ProductPriceFontSizeProperty, value); }
        }

        public FontWeight ProductNameFontWeight {
            get { return (FontWeight)GetValue(ProductNameFontWeightProperty); }
            set { SetValue(ProductNameFontWeightProperty, value); }
        }

        public FontWeight ProductUnitFontWeight {
            get { return (FontWeight)GetValue(ProductUnitFontWeightProperty); }
            set { SetValue(ProductUnitFontWeightProperty, value); }
        }

        public FontWeight ProductPriceFontWeight {
            get { return (FontWeight)GetValue(ProductPriceFontWeightProperty); }
            set { SetValue(ProductPriceFontWeightProperty, value); }
        }

        #endregion

        protected override void OnRender(DrawingContext drawingContext) {
            // Draws nothing while the control has no width or is 24 units tall or less, leaving
            // the tile blank.
            if(this.ActualWidth > 0 && this.ActualHeight > 24) {
                // A null name is drawn as empty text, since FormattedText does not accept null
                // text.
                FormattedText productNameFT = new FormattedText(
                    ProductName ?? "",
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(new FontFamily("Microsoft YaHei UI"), FontStyles.Normal, ProductNameFontWeight, FontStretches.Normal),
                    ProductNameFontSize,
                    ProductNameBrush);
                productNameFT.TextAlignment = TextAlignment.Left;
                // Bounding the width to the control makes long names wrap and then trim instead of
                // running past the right edge.
                productNameFT.MaxTextWidth = ActualWidth;
                // The name's height is the control height minus the unit font size and the top
                // margin: with ActualHeight 60, unit size 14 and margin 0 it gets 46 units, and
                // lines past that are cut with an ellipsis.
                productNameFT.MaxTextHeight = ActualHeight - ProductUnitFontSize - Margin.Top;
                productNameFT.Trimming = TextTrimming.CharacterEllipsis;
                drawingContext.DrawText(productNameFT, new Point(0, 0));

                // The format drops trailing zeros and keeps at most two decimals, so 12.500 shows
                // as 12.5, 3 as 3 and 2.3456 as 2.35.
                var stockInfoText = $"库存: {ProductStock:0.##}";
                // The stock line takes the price font weight, size and brush, set in Arial rather
                // than the name's font.
                FormattedText priceFT = new FormattedText(
                    stockInfoText,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(new FontFamily("Arial"), FontStyles.Normal, ProductPriceFontWeight, FontStretches.Normal),
                    ProductPriceFontSize,
                    ProductPriceBrush);
                priceFT.TextAlignment = TextAlignment.Left;
                priceFT.MaxTextWidth = ActualWidth;
                // Positioned from the bottom edge, 1.8 times the unit font size up: height 60 and
                // unit size 14 place the line's top at y 34.8.
                drawingContext.DrawText(priceFT, new Point(0, ActualHeight - ProductUnitFontSize * 1.8));
            }
        }
    }
}
