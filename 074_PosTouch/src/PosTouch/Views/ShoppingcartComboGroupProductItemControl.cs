/*
 * Draws one combo sub-item row in OnRender. The row shows a caption with a "×" quantity at its
 * right, then an optional wrapped line of attribute names and prices with a highlight behind each
 * entry, then an optional one-line remark. MeasureOverride builds the caption, attribute and
 * remark FormattedText objects and the highlight ranges into fields, and OnRender reads them, so
 * drawing depends on a preceding measure. The wrapped attribute text adds its full height to the
 * row, while the remark adds a fixed 22 units.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views
{
    public class ShoppingcartComboGroupProductItemControl : Control
    {
        /// <summary>
        /// Drawn at the control's font settings, size 16. It affects measure because an unbounded
        /// row is sized from the caption's width.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.RegisterAttached("Caption", typeof(string), typeof(ShoppingcartComboGroupProductItemControl),
                new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true, AffectsMeasure = true });

        /// <summary>
        /// Drawn as "×" followed by up to three decimals, for example "×2" or "×0.5".
        /// </summary>
        public static readonly DependencyProperty NumberProperty =
            DependencyProperty.RegisterAttached("Number", typeof(decimal), typeof(ShoppingcartComboGroupProductItemControl),
                new FrameworkPropertyMetadata(decimal.Zero) { AffectsRender = true });

        public static readonly DependencyProperty RemarkProperty =
            DependencyProperty.RegisterAttached("Remark", typeof(string), typeof(ShoppingcartComboGroupProductItemControl),
                new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true, AffectsMeasure = true });

        /// <summary>
        /// Each item contributes its attributeName and SellPrice to the attribute line. Null or an
        /// empty sequence hides that line.
        /// </summary>
        public static readonly DependencyProperty ProductAttributesProperty =
            DependencyProperty.RegisterAttached("ProductAttributes", typeof(IEnumerable<ProductAttribute>), typeof(ShoppingcartComboGroupProductItemControl), 
            new FrameworkPropertyMetadata(null) { AffectsRender = true, AffectsMeasure = true });

        /// <summary>
        /// Brush for both the attribute text and the remark text.
        /// </summary>
        public static readonly DependencyProperty RemarkForegroundProperty =
            DependencyProperty.RegisterAttached("RemarkForeground", typeof(Brush), typeof(ShoppingcartComboGroupProductItemControl),
                new FrameworkPropertyMetadata(Brushes.White) { AffectsRender = true });

        /// <summary>
        /// Fills the highlight behind each attribute entry; the remark has no background.
        /// </summary>
        public static readonly DependencyProperty RemarkBackgroundProperty =
            DependencyProperty.RegisterAttached("RemarkBackground", typeof(Brush), typeof(ShoppingcartComboGroupProductItemControl),
                new FrameworkPropertyMetadata(Brushes.Black) { AffectsRender = true });

        public static readonly DependencyProperty NumberForegroundProperty =
            DependencyProperty.RegisterAttached("NumberForeground", typeof(Brush), typeof(ShoppingcartComboGroupProductItemControl),
                new FrameworkPropertyMetadata(Brushes.Black) { AffectsRender = true });

        /// <summary>
        /// Maps each attribute entry's start index in ProductAttributesText to the number of
        /// characters to highlight. BuildProductAttributesText rebuilds it on every measure.
        /// </summary>
        private Dictionary<int, int> ProductAttributesTextStartPoints = new Dictionary<int, int>();
        /// <summary>
        /// Top offset of the caption line; the attribute and remark lines follow below it.
        /// </summary>
        private double marginTop = 6;
        private double marginLeft = 12;

        #region caption

        public string Caption
        {
            get
            {
                return (string)GetValue(CaptionProperty);
            }
            set
            {
                SetValue(CaptionProperty, value);
            }
        }

        #endregion

        #region number

        public decimal Number
        {
            get
            {
                return (decimal)GetValue(NumberProperty);
            }
            set
            {
                SetValue(NumberProperty, value);
            }
        }

        #endregion
        
        #region product attributes

        public IEnumerable<ProductAttribute> ProductAttributes
        {
            get
            {
                return (IEnumerable<ProductAttribute>)GetValue(ProductAttributesProperty);
            }
            set
            {
                SetValue(ProductAttributesProperty, value);
            }
        }

        #endregion

        #region remark foreground

        public Brush RemarkForeground
        {
            get
            {
                return (Brush)GetValue(RemarkForegroundProperty);
            }
            set
            {
                SetValue(RemarkForegroundProperty, value);
            }
        }

        #endregion

        #region remark background

        public Brush RemarkBackground
        {
            get
            {
                return (Brush)GetValue(RemarkBackgroundProperty);
            }
            set
            {
                SetValue(RemarkBackgroundProperty, value);
            }
        }

        #endregion

        #region number foreground

        public Brush NumberForeground
        {
            get
            {
                return (Brush)GetValue(NumberForegroundProperty);
            }
            set
            {
                SetValue(NumberForegroundProperty, value);
            }
        }

        #endregion

        #region remark

        public string Remark
        {
            get
            {
                return (string)GetValue(RemarkProperty);
            }
            set
            {
                SetValue(RemarkProperty, value);
            }
        }

        #endregion

        private FormattedText productAttributeFormattedText;

        /// <summary>
        /// The joined attribute line, or null when there are no attributes.
        /// </summary>
        private string ProductAttributesText
        {
            get;
            set;
        }

        /// <summary>
        /// Clears the text and its highlight entries when there are no attributes, so
        /// MeasureOverride draws no attribute line.
        /// </summary>
        private void BuildProductAttributesText()
        {
            if (ProductAttributes == null || !ProductAttributes.Any())
            {
                ProductAttributesText = null;
                ProductAttributesTextStartPoints.Clear();
                return;
            }

            StringBuilder stringBuilder = new StringBuilder();
            int length = 0;
            ProductAttributesTextStartPoints.Clear();
            // Each entry is a space, the name, the formatted price and two spaces, appended in
            // enumeration order.
            foreach (var productAttr in ProductAttributes)
            {
                stringBuilder.Append(" ");
                stringBuilder.Append(productAttr.attributeName);
                // The culture's currency symbol becomes a literal prefix inside the custom format
                // string. With "$", a SellPrice of 2.5 renders as "$ 2.5".
                stringBuilder.Append(productAttr.SellPrice.ToString(CultureInfo.CurrentUICulture.NumberFormat.CurrencySymbol + " 0.##"));
                stringBuilder.Append("  ");
                // Stores the entry's start and a length one short of the entry, so the last
                // trailing space is left unhighlighted. " Ice$ 2.5  " is 11 characters, giving key
                // 0 and value 10; a following " Hot$ 1  " gets key 11 and value 8.
                ProductAttributesTextStartPoints[length] = stringBuilder.Length - length - 1;
                length = stringBuilder.Length;
            }

            ProductAttributesText = stringBuilder.ToString();
        }

        private FormattedText remarkFormattedText;

        private FormattedText captionFormattedText;

        private FormattedText discountTypeFormattedText;

        private bool captionTopLine;

        /// <summary>
        /// Returns the constraint width, or a caption-based width when unbounded. Height is 32 for
        /// the caption row, plus the wrapped attribute height, plus 22 for a remark.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {            
            double width = constraint.Width;
            double height = 32;
            double maxTextWidth;

            captionFormattedText = new FormattedText(Caption ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), 16.0, Foreground)
            {
                Trimming = TextTrimming.CharacterEllipsis,
                MaxTextHeight = 22
            };
            
            captionTopLine = false;
            // With an unbounded width, the row is as wide as the caption plus 88 units for the
            // quantity column and margins, so the caption is not trimmed.
            if (double.IsInfinity(width))
            {
                width = captionFormattedText.WidthIncludingTrailingWhitespace + 88;
            }
            // Wrap width for the attribute and remark lines: the full width minus the left and
            // right margins.
            maxTextWidth = Math.Max(0, width - marginLeft * 2);
            // The caption column gets width minus 88. OnRender puts the 64-unit quantity column
            // right after it, so that column ends at 12 + (width - 88) + 64 = width - 12, matching
            // the left margin.
            captionFormattedText.MaxTextWidth = Math.Max(0, width - 88);
            // Runs before the check below because it sets ProductAttributesText from the current
            // ProductAttributes.
            BuildProductAttributesText();

            Typeface regularFont = new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            if (!string.IsNullOrEmpty(ProductAttributesText))
            {
                // No MaxTextHeight or trimming is set, so the attribute text wraps onto as many
                // lines as it needs, and its full Height is added to the row.
                productAttributeFormattedText = new FormattedText(ProductAttributesText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, regularFont, 14, RemarkForeground)
                {
                    MaxTextWidth = maxTextWidth
                };
                height += productAttributeFormattedText.Height;
            }
            else
            {
                productAttributeFormattedText = null;
            }

            if (!string.IsNullOrEmpty(Remark))
            {
                // One line at size 14, cut with an ellipsis when it is wider than the margins
                // allow.
                remarkFormattedText = new FormattedText(Remark, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, regularFont, 14, RemarkForeground)
                {
                    MaxTextHeight = 22,
                    MaxTextWidth = maxTextWidth,
                    Trimming = TextTrimming.CharacterEllipsis
                };
                height += 22;
            }
            else
            {
                remarkFormattedText = null;
            }

            Size controlSize = new Size(width, height);
            return controlSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // Adds no positioning of its own; every element is placed in OnRender from the
            // measured fields.
            return base.ArrangeOverride(arrangeBounds);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            double textX = marginLeft;
            double textY = marginTop;

            drawingContext.DrawText(captionFormattedText, new Point(textX, textY));

            textX += captionFormattedText.MaxTextWidth;

            // Moves down by the 22-unit caption line, so the attribute text starts at y = 6 + 22 =
            // 28.
            textY += OnRenderAmountText(drawingContext, textX, textY);

            textX = marginLeft;

            if (productAttributeFormattedText != null)
            {
                // Highlights are drawn before the text, so the text paints on top.
                // BuildHighlightGeometry returns a shape that follows the wrapped lines when an
                // entry spans more than one line.
                foreach (var kv in ProductAttributesTextStartPoints)
                {
                    var g = productAttributeFormattedText.BuildHighlightGeometry(new Point(textX, textY), kv.Key, kv.Value);
                    drawingContext.DrawGeometry(RemarkBackground, null, g);
                }
                drawingContext.DrawText(productAttributeFormattedText, new Point(textX, textY));
                // Advances by the wrapped height, matching what MeasureOverride added for the
                // attribute text.
                textY += productAttributeFormattedText.Height;
            }

            if (remarkFormattedText != null)
            {
                drawingContext.DrawText(remarkFormattedText, new Point(textX, textY));
                textY += 22;
            }
        }

        /// <summary>
        /// Draws only the right-aligned, bold quantity column and returns a fixed 22-unit line
        /// height.
        /// </summary>
        private double OnRenderAmountText(DrawingContext drawingContext, double x, double y)
        {
            double lineHeight = 22;

            string numberText = "×" + Number.ToString("0.###");

            FormattedText numberFormattedText = new FormattedText(numberText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 16, NumberForeground)
            {
                TextAlignment = TextAlignment.Right,
                MaxTextWidth = 64
            };
            Point numberPoint = new Point(x, y);
            x += numberFormattedText.MaxTextWidth;
            
            drawingContext.DrawText(numberFormattedText, numberPoint);
            
            y += 22;

            return lineHeight;
        }
    }
}
