/*
 * Draws one shopping-cart row in OnRender, without a template: a caption, a quantity, a sell price
 * and a subtotal, and optionally a discount badge, a struck-through original price, a discount
 * amount and a remark line. MeasureOverride chooses a wide or narrow layout from the available
 * width. It builds the caption, badge and remark FormattedText objects and stores them, with the
 * captionTopLine flag and marginTop, in fields. OnRender and OnRenderAmountText read those fields,
 * so drawing depends on a measure pass having run first. The amount columns are rebuilt from the
 * current property values on every render.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views
{
    public class ShoppingcartComboGroupItemControl : Control
    {
        /// <summary>
        /// Every property sets AffectsRender. Caption, Remark and DiscountType also set
        /// AffectsMeasure, so changing them measures the row again. Height is recomputed only
        /// when a layout pass measures again.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.RegisterAttached("Caption", typeof(string), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true, AffectsMeasure = true });

        /// <summary>
        /// Quantity shown in the first amount column with up to three decimals, so 2 renders as "2"
        /// and 1.25 as "1.25".
        /// </summary>
        public static readonly DependencyProperty NumberProperty =
            DependencyProperty.RegisterAttached("Number", typeof(decimal), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(decimal.Zero) { AffectsRender = true });

        /// <summary>
        /// Original price, drawn struck through below the sell price, but only in the wide layout
        /// when DiscountType is non-empty.
        /// </summary>
        public static readonly DependencyProperty PriceProperty =
            DependencyProperty.RegisterAttached("Price", typeof(decimal), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(decimal.Zero) { AffectsRender = true });

        /// <summary>
        /// Middle amount column, formatted "0.##", so 3.456 shows as "3.46" and 3 as "3".
        /// </summary>
        public static readonly DependencyProperty SellPriceProperty =
            DependencyProperty.RegisterAttached("SellPrice", typeof(decimal), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(decimal.Zero) { AffectsRender = true });

        /// <summary>
        /// Drawn below the subtotal, in the same column, only in the wide layout when DiscountType
        /// is non-empty.
        /// </summary>
        public static readonly DependencyProperty DiscountAmountProperty =
            DependencyProperty.RegisterAttached("DiscountAmount", typeof(decimal), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(decimal.Zero) { AffectsRender = true });

        /// <summary>
        /// Right-hand amount column, 80 units wide and right-aligned, formatted "0.##".
        /// </summary>
        public static readonly DependencyProperty SubtotalProperty =
            DependencyProperty.RegisterAttached("Subtotal", typeof(decimal), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(decimal.Zero) { AffectsRender = true });

        /// <summary>
        /// A non-empty remark adds a 22-unit line below the amounts, trimmed with an ellipsis to a
        /// single line.
        /// </summary>
        public static readonly DependencyProperty RemarkProperty =
            DependencyProperty.RegisterAttached("Remark", typeof(string), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true, AffectsMeasure = true });

        /// <summary>
        /// A non-empty value turns on the badge. In the wide layout it adds a line of height; in
        /// the narrow layout it shortens the caption instead.
        /// </summary>
        public static readonly DependencyProperty DiscountTypeProperty =
            DependencyProperty.RegisterAttached("DiscountType", typeof(string), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true, AffectsMeasure = true });

        public static readonly DependencyProperty RemarkForegroundProperty =
            DependencyProperty.RegisterAttached("RemarkForeground", typeof(Brush), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(Brushes.White) { AffectsRender = true });

        /// <summary>
        /// One brush shared by the quantity, sell price and subtotal columns.
        /// </summary>
        public static readonly DependencyProperty NumberForegroundProperty =
            DependencyProperty.RegisterAttached("NumberForeground", typeof(Brush), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(Brushes.White) { AffectsRender = true });

        public static readonly DependencyProperty DiscountTypeForegroundProperty =
            DependencyProperty.RegisterAttached("DiscountTypeForeground", typeof(Brush), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(Brushes.White) { AffectsRender = true });

        /// <summary>
        /// Used for the struck-through original price, including the pen of its strikethrough, and
        /// for the discount amount.
        /// </summary>
        public static readonly DependencyProperty DiscountAmountForegroundProperty =
            DependencyProperty.RegisterAttached("DiscountAmountForeground", typeof(Brush), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(Brushes.White) { AffectsRender = true });

        /// <summary>
        /// Fills the 18-unit-high rectangle behind the badge text, which extends 2 units past the
        /// text on each side.
        /// </summary>
        public static readonly DependencyProperty DiscountTypeBackgroundProperty =
            DependencyProperty.RegisterAttached("DiscountTypeBackground", typeof(Brush), typeof(ShoppingcartComboGroupItemControl),
                new FrameworkPropertyMetadata(Brushes.White) { AffectsRender = true });

        /// <summary>
        /// Top offset of the caption line. MeasureOverride lowers it to 12 when it measures a
        /// narrow row.
        /// </summary>
        private double marginTop = 18;
        /// <summary>
        /// Left inset of the caption, the remark and the narrow-layout amounts. MeasureOverride
        /// subtracts it twice from the width to size full-width text.
        /// </summary>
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

        #region discount type

        public string DiscountType
        {
            get
            {
                return (string)GetValue(DiscountTypeProperty);
            }
            set
            {
                SetValue(DiscountTypeProperty, value);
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

        #region price

        public decimal Price
        {
            get
            {
                return (decimal)GetValue(PriceProperty);
            }
            set
            {
                SetValue(PriceProperty, value);
            }
        }

        #endregion

        #region sell price

        public decimal SellPrice
        {
            get
            {
                return (decimal)GetValue(SellPriceProperty);
            }
            set
            {
                SetValue(SellPriceProperty, value);
            }
        }

        #endregion

        #region discount amount

        public decimal DiscountAmount
        {
            get
            {
                return (decimal)GetValue(DiscountAmountProperty);
            }
            set
            {
                SetValue(DiscountAmountProperty, value);
            }
        }

        #endregion

        #region subtotal

        public decimal Subtotal
        {
            get
            {
                return (decimal)GetValue(SubtotalProperty);
            }
            set
            {
                SetValue(SubtotalProperty, value);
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

        #region discount type foreground

        public Brush DiscountTypeForeground
        {
            get
            {
                return (Brush)GetValue(DiscountTypeForegroundProperty);
            }
            set
            {
                SetValue(DiscountTypeForegroundProperty, value);
            }
        }

        #endregion

        #region discount type background

        public Brush DiscountTypeBackground
        {
            get
            {
                return (Brush)GetValue(DiscountTypeBackgroundProperty);
            }
            set
            {
                SetValue(DiscountTypeBackgroundProperty, value);
            }
        }

        #endregion

        #region discount amount foreground

        public Brush DiscountAmountForeground
        {
            get
            {
                return (Brush)GetValue(DiscountAmountForegroundProperty);
            }
            set
            {
                SetValue(DiscountAmountForegroundProperty, value);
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

        /// <summary>
        /// Built in MeasureOverride and set to null when Remark is empty, so OnRender skips the
        /// remark line.
        /// </summary>
        private FormattedText remarkFormattedText;

        /// <summary>
        /// Its MaxTextWidth also acts as the caption column width: in the wide layout OnRender
        /// starts the amount columns at marginLeft plus this value.
        /// </summary>
        private FormattedText captionFormattedText;

        /// <summary>
        /// Rebuilt only when DiscountType is non-empty, and read by OnRenderAmountText only under
        /// that same check.
        /// </summary>
        private FormattedText discountTypeFormattedText;
        
        /// <summary>
        /// True for the narrow layout, where the caption has the top line to itself and the amounts
        /// move to a second line.
        /// </summary>
        private bool captionTopLine;

        /// <summary>
        /// Returns the constraint width, or 384 when unbounded, and a height built from a base plus
        /// fixed 22-unit lines. Example: width 400 with a discount type and a remark gives 56 + 22
        /// + 22 = 100. Width 300 with both gives 44 + 22 for the caption line + 22 for the remark =
        /// 88, because in the narrow layout the badge adds no line.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            double width = constraint.Width;
            // An unbounded width takes the narrowest wide row.
            if (double.IsInfinity(width))
            {
                width = 384;
            }
            double height = 56;
            // Below 384 units the row switches to the narrow layout, with a smaller base height
            // and a smaller top margin.
            if (width < 384)
            {
                height = 44;
                marginTop = 12;
            }

            // Width for full-line text such as the remark: both side margins and another 28 units
            // come off, so width 300 leaves 248. Max stops a very small constraint from going
            // negative.
            double maxTextWidth = System.Math.Max(0, width - marginLeft * 2 - 28);

            // The caption uses the control's own font settings at size 16. MaxTextHeight 22 with
            // ellipsis trimming keeps it to one line.
            captionFormattedText = new FormattedText(Caption ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), 16.0, Foreground)
            {
                Trimming = TextTrimming.CharacterEllipsis,
                MaxTextHeight = 22
            };

            if (width < 384)
            {
                // Narrow: the caption spans the full text width, and the amounts get their own
                // 22-unit line beneath it.
                captionTopLine = true;
                captionFormattedText.MaxTextWidth = maxTextWidth;
                height += 22;
            }
            else
            {
                captionTopLine = false;
                // Wide: the caption leaves 256 units for the amount columns (64 + 72 + 80 = 216)
                // and the space to their right. Width 400 gives a 144-unit caption, and the
                // subtotal column ends at 12 + 144 + 216 = 372.
                captionFormattedText.MaxTextWidth = width - 256;
            }

            if (!string.IsNullOrEmpty(DiscountType))
            {
                // The badge text is always regular style at size 14, whatever the control's font
                // style and weight.
                discountTypeFormattedText = new FormattedText(DiscountType, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyles.Normal, FontWeights.Regular, FontStretches.Normal), 14, DiscountTypeForeground);
                if (!captionTopLine)
                {
                    // Wide: the badge, the struck-through price and the discount amount take a
                    // line under the amounts.
                    height += 22;
                }
                else
                {
                    // Narrow: the badge shares the caption line, so the caption gives up the badge
                    // width plus 4 units of padding. A 248-unit caption with a 40-unit badge keeps
                    // 204; Max floors the result at zero.
                    captionFormattedText.MaxTextWidth = System.Math.Max(0, captionFormattedText.MaxTextWidth - discountTypeFormattedText.Width - 4);
                }
            }

            Typeface regularFont = new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);

            if (!string.IsNullOrEmpty(Remark))
            {
                // Regular 14-unit text, limited to one line by MaxTextHeight and ellipsis
                // trimming.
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

            // Drawn at marginTop, which MeasureOverride lowers from 18 to 12 for a narrow row.
            drawingContext.DrawText(captionFormattedText, new Point(textX, textY));

            // In the wide layout this is where the amount columns start. The narrow path in
            // OnRenderAmountText ignores it and returns to marginLeft.
            textX += captionFormattedText.MaxTextWidth;

            // The returned height covers the caption and amount lines, plus the discount line for
            // discounted wide rows, so the remark lands below all of them.
            textY += OnRenderAmountText(drawingContext, textX, textY);

            textX = marginLeft;

            if (remarkFormattedText != null)
            {
                drawingContext.DrawText(remarkFormattedText, new Point(textX, textY));
                textY += 22;
            }
        }

        /// <summary>
        /// Draws the numeric columns from (x, y) and returns the vertical offset for the remark.
        /// The offset is 22 for a wide row without a discount type, and 44 for a discounted wide
        /// row or for any narrow row.
        /// </summary>
        private double OnRenderAmountText(DrawingContext drawingContext, double x, double y)
        {
            double lineHeight = 22;

            // "0.###" keeps up to three decimals and drops trailing zeros, so 1.500 shows as
            // "1.5".
            string numberText = Number.ToString("0.###");

            // Narrow rows: the amounts start at the left margin one line below the caption, and
            // the quantity gets a "×" prefix.
            if (captionTopLine)
            {
                x = marginLeft;
                y += 22;
                lineHeight += 22;
                numberText = "×" + numberText;
            }
            else if(!string.IsNullOrEmpty(DiscountType))
            {
                lineHeight += 22;
            }

            // Quantity column: bold and right-aligned within 64 units.
            FormattedText numberFormattedText = new FormattedText(numberText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal), 16, NumberForeground)
            {
                TextAlignment = TextAlignment.Right,
                MaxTextWidth = 64
            };
            Point numberPoint = new Point(x, y);
            // Each column advances x by its fixed MaxTextWidth, not by the drawn text width, so
            // the column edges stay at the same positions whatever digits are shown.
            x += numberFormattedText.MaxTextWidth;

            string sellPriceText = SellPrice.ToString("0.##");
            FormattedText sellPriceFormattedText = new FormattedText(sellPriceText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyles.Normal, FontWeights.Regular, FontStretches.Normal), 16, NumberForeground)
            {
                TextAlignment = TextAlignment.Right,
                MaxTextWidth = 72
            };
            Point sellPricePoint = new Point(x, y);
            x += sellPriceFormattedText.MaxTextWidth;

            drawingContext.DrawText(numberFormattedText, numberPoint);
            drawingContext.DrawText(sellPriceFormattedText, sellPricePoint);

            string subtotalText = Subtotal.ToString("0.##");
            Point subtotalPoint = new Point(x, y);

            FormattedText subtotalFormattedText = new FormattedText(subtotalText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyles.Normal, FontWeights.Regular, FontStretches.Normal), 16, NumberForeground)
            {
                TextAlignment = TextAlignment.Right,
                MaxTextWidth = 80
            };
            drawingContext.DrawText(subtotalFormattedText, subtotalPoint);
            
            // y now points to the line under the amounts, which the wide-layout badge uses.
            y += 22;

            if (!string.IsNullOrEmpty(DiscountType))
            {
                // The text starts 2 units in so that its background rectangle, which begins 2
                // units to the left of the text, lines up with marginLeft.
                Point discountTypePoint = new Point(marginLeft+2, y);
                if (captionTopLine)
                {
                    // Narrow: the badge follows the caption's drawn width on the top line, inside
                    // the room MeasureOverride took off the caption.
                    discountTypePoint = new Point(marginLeft + captionFormattedText.Width + 2, marginTop);
                }
                drawingContext.DrawRectangle(DiscountTypeBackground, null, new Rect(discountTypePoint.X - 2, discountTypePoint.Y, discountTypeFormattedText.Width + 4, 18));
                drawingContext.DrawText(discountTypeFormattedText, discountTypePoint);
                // The struck-through price and the discount amount are drawn only in the wide
                // layout.
                if (!captionTopLine)
                {
                    string priceText = Price.ToString("0.##");
                    FormattedText priceFormattedText = new FormattedText(priceText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyles.Normal, FontWeights.Regular, FontStretches.Normal), 16, DiscountAmountForeground);
                    priceFormattedText.MaxTextWidth = 72;
                    priceFormattedText.TextAlignment = TextAlignment.Right;
                    TextDecorationCollection textDecorations = new TextDecorationCollection();
                    // The strikethrough uses a 1-unit pen with the same brush as the text.
                    textDecorations.Add(new TextDecoration(TextDecorationLocation.Strikethrough, new Pen(DiscountAmountForeground, 1), 0, TextDecorationUnit.FontRecommended, TextDecorationUnit.FontRecommended));
                    priceFormattedText.SetTextDecorations(textDecorations);

                    // The original price goes directly below the sell price, in the same 72-unit
                    // right-aligned column.
                    sellPricePoint.Y += 22;
                    drawingContext.DrawText(priceFormattedText, sellPricePoint);

                    string discountAmountText = DiscountAmount.ToString("0.##");
                    FormattedText discountAmountFormattedText = new FormattedText(discountAmountText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(FontFamily, FontStyles.Normal, FontWeights.Regular, FontStretches.Normal), 16, DiscountAmountForeground);
                    // The discount amount goes directly below the subtotal, in the same 80-unit
                    // right-aligned column.
                    subtotalPoint.Y += 22;
                    discountAmountFormattedText.MaxTextWidth = 80;
                    discountAmountFormattedText.TextAlignment = TextAlignment.Right;
                    drawingContext.DrawText(discountAmountFormattedText, subtotalPoint);
                }
            }
            
            return lineHeight;
        }
    }
}
