/*
 * Draws one table tile for a pre-order view directly in OnRender, with no template or child
 * elements. Dependency properties hold the tile's caption, table and dish status, display content,
 * colours and selection flags, and each is registered with AffectsRender, so any change to them
 * redraws the tile. ArrangeOverride stores the arranged size, and OnRender uses that size to
 * right-align text and size the title band. OnRender paints in a fixed order, so later layers
 * cover earlier ones: green title band and caption, divider, status text, count text, the "已预结"
 * label, and finally the selection overlay when IsChecked is true. GetTableStatusText turns the
 * two status values into the status word that OnRender draws.
 */
namespace PosTouch.Views
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.WPFControls;
    using PosTouch.ViewModels.ChineseFoodPage;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class TableControlForPreOrder : System.Windows.Controls.Control
    {
        /// <summary>
        /// Registered as attached properties but read and written through the instance wrappers
        /// below. AffectsRender means a new value invalidates the visual and OnRender runs again.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TableInStatusProperty = System.Windows.DependencyProperty.RegisterAttached("TableInStatus", typeof(PeltaLin.Domain.Objects.TableInStatus), typeof(TableControlForPreOrder),
            new FrameworkPropertyMetadata(PeltaLin.Domain.Objects.TableInStatus.Normal)
            {
                AffectsRender = true
            });

        public static readonly System.Windows.DependencyProperty DishesStatusProperty = System.Windows.DependencyProperty.RegisterAttached("DishesStatus", typeof(PeltaLin.Domain.Objects.DishesStatus), typeof(TableControlForPreOrder),
            new FrameworkPropertyMetadata(PeltaLin.Domain.Objects.DishesStatus.Normal)
            {
                AffectsRender = true
            });

        public static readonly System.Windows.DependencyProperty TableCaptionProperty = System.Windows.DependencyProperty.RegisterAttached("TableCaption", typeof(string), typeof(TableControlForPreOrder),
            new FrameworkPropertyMetadata(string.Empty)
            {
                AffectsRender = true
            });

        /// <summary>
        /// The default TableDisplayContent is a single instance created once at registration, so
        /// every tile that never sets this property reads that same object.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TableDisplayContentProperty = 
            System.Windows.DependencyProperty.RegisterAttached("TableDisplayContent",
            typeof(TableDisplayContent), typeof(TableControlForPreOrder),
            new FrameworkPropertyMetadata(new TableDisplayContent())
            {
                AffectsRender = true
            });

        /// <summary>
        /// Brush for the status text and the "超时" label. It defaults to null, and FormattedText
        /// with a null brush draws nothing visible until a brush is set.
        /// </summary>
        public static readonly DependencyProperty TableInStatusForegroundProperty = DependencyProperty.RegisterAttached("TableInStatusForeground", typeof(System.Windows.Media.Brush), typeof(TableControlForPreOrder), new FrameworkPropertyMetadata(null)
        {
            AffectsRender = true
        });

        /// <summary>
        /// Brush for the divider under the title band. It is passed straight into a Pen, so with
        /// the null default the divider has no visible stroke.
        /// </summary>
        public static readonly DependencyProperty LineColorProperty = DependencyProperty.RegisterAttached("LineColor", typeof(System.Windows.Media.Brush), typeof(TableControlForPreOrder), new FrameworkPropertyMetadata(null)
        {
            AffectsRender = true 
        });

        public static readonly DependencyProperty IsShowMulCheckBoxProperty = DependencyProperty.RegisterAttached("IsShowMulCheckBox",
          typeof(bool), typeof(TableControlForPreOrder),
          new FrameworkPropertyMetadata(false)
          {
                AffectsRender = true
          });
        public static readonly DependencyProperty IsShowCheckBoxProperty = DependencyProperty.RegisterAttached("IsShowCheckBox",
          typeof(bool), typeof(TableControlForPreOrder),
          new FrameworkPropertyMetadata(false)
          {
              AffectsRender = true
          });

        public static readonly DependencyProperty IsMulCheckedProperty = DependencyProperty.RegisterAttached("IsMulChecked", typeof(bool), typeof(TableControlForPreOrder),
          new FrameworkPropertyMetadata(false)
          {
              AffectsRender = true
          });

        /// <summary>
        /// OnRender reads this flag to decide whether to paint the dimmed selection overlay on top
        /// of the finished tile.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.RegisterAttached("IsChecked", typeof(bool), typeof(TableControlForPreOrder),
          new FrameworkPropertyMetadata(false)
          {
              AffectsRender = true
          });

        public static readonly DependencyProperty TotalAmountProperty =
            DependencyProperty.RegisterAttached("TotalAmount", typeof(string),
            typeof(TableControlForPreOrder),
            new FrameworkPropertyMetadata(string.Empty)
            {
                AffectsRender = true
            });

        public static readonly DependencyProperty UnpaidAmountProperty =
            DependencyProperty.RegisterAttached("UnpaidAmount", typeof(string),
            typeof(TableControlForPreOrder),
            new FrameworkPropertyMetadata(string.Empty)
            {
                AffectsRender = true
            });

        private static readonly SolidColorBrush layerBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x7D,0,0,0));

        public PeltaLin.Domain.Objects.TableInStatus TableInStatus
        {
            get { return (PeltaLin.Domain.Objects.TableInStatus)this.GetValue(TableInStatusProperty); }
            set { this.SetValue(TableInStatusProperty, value); }
        }

        public PeltaLin.Domain.Objects.DishesStatus DishesStatus
        {
            get { return (PeltaLin.Domain.Objects.DishesStatus)this.GetValue(DishesStatusProperty); }
            set { this.SetValue(DishesStatusProperty, value); }
        }

        /// <summary>
        /// 取得/设置桌子标题
        /// </summary>
        public string TableCaption
        {
            get { return (string)this.GetValue(TableCaptionProperty); }
            set { this.SetValue(TableCaptionProperty, value); }
        }

        /// <summary>
        /// 取得/设置桌子在下的显示信息
        /// </summary>
        public TableDisplayContent TableDisplayContent
        {
            get => (TableDisplayContent)GetValue(TableDisplayContentProperty);
            set => SetValue(TableDisplayContentProperty, value);
        }

        /// <summary>
        /// 取得/设置桌子状态的文字颜色
        /// </summary>
        public Brush TableInStatusForeground
        {
            get { return (Brush)this.GetValue(TableInStatusForegroundProperty); }
            set { this.SetValue(TableInStatusForegroundProperty, value); }
        }

        public Brush LineColor
        {
            get { return (Brush)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        /// <summary>
        /// 取得/设置是否要显示多选框
        /// </summary>
        public bool IsShowMulCheckBox
        {
            get { return (bool)GetValue(IsShowMulCheckBoxProperty); }
            set { SetValue(IsShowMulCheckBoxProperty, value); }
        }
        public bool IsMulChecked
        {
            get { return (bool)GetValue(IsMulCheckedProperty); }
            set { SetValue(IsMulCheckedProperty, value); }
        }

        /// <summary>
        /// 取得/设置是否要显示单选框
        /// </summary>
        public bool IsShowCheckBox
        {
            get { return (bool)GetValue(IsShowCheckBoxProperty); }
            set { SetValue(IsShowCheckBoxProperty, value); }
        }
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
         public  string TotalAmount
        {
            get { return (string)GetValue(TotalAmountProperty); }
            set { SetValue(TotalAmountProperty, value); }
        }
        public  string UnpaidAmount
        {
            get { return (string)GetValue(UnpaidAmountProperty); }
            set { SetValue(UnpaidAmountProperty, value); }
        }

        /// <summary>
        /// Holds the last size passed to ArrangeOverride. It stays at 0×0 until the first arrange
        /// pass, so a render before that would give zero-width bands.
        /// </summary>
        private Size ContentSize { get; set; }

        /// <summary>
        /// 通过这个方法来保存当前的容器大小
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The size is stored before the base call so the next OnRender can lay out against the
            // final arranged width rather than the desired size.
            ContentSize = arrangeBounds;
            return base.ArrangeOverride(arrangeBounds);
        }

        /// <summary>
        /// 重绘就餐对象数据
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The title band is 40 units high and spans ContentSize.Width. A stroke in the same
            // green as the fill keeps the 1-unit border invisible.
            System.Windows.Media.SolidColorBrush titleBackBrush = new SolidColorBrush(
                System.Windows.Media.Color.FromRgb(0, 0xCC, 0x55)
                );
            System.Windows.Media.Pen pen = new System.Windows.Media.Pen(
                titleBackBrush, 1
                );
            drawingContext.DrawRectangle(titleBackBrush, pen,
                        new System.Windows.Rect(0, 0, ContentSize.Width, 40));
            System.Windows.Media.SolidColorBrush titleForeBrush = new SolidColorBrush(
                System.Windows.Media.Colors.White
                );
            System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface(
                this.FontFamily, FontStyles.Normal,
                FontWeights.Bold, FontStretches.Normal);
            System.Windows.Media.FormattedText fmtText = new System.Windows.Media.FormattedText(
                this.TableCaption, System.Globalization.CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight, typeface, 16, titleForeBrush);
            // Centres the caption vertically in the 40-unit band. For example, a text height of
            // 21.3 gives y = (40 − 21.3) / 2 ≈ 9.35.
            var y = (40 - fmtText.Height) / 2;
            var x = 12d;
            // Limits the caption to 196 units wide. Fixing MaxTextHeight to the height measured
            // before wrapping keeps it to one line, and WordEllipsis trims the rest at a word
            // boundary.
            fmtText.MaxTextWidth = 196;
            fmtText.MaxTextHeight = fmtText.Height;
            fmtText.Trimming = TextTrimming.WordEllipsis;
            drawingContext.DrawText(fmtText,new System.Windows.Point(x, y));

            //分隔线
            Pen pen2 = new Pen(LineColor, 1);
            // Divider drawn exactly at y = 40, along the bottom edge of the title band.
            drawingContext.DrawLine(pen2, new System.Windows.Point(0, 40), new System.Windows.Point(ContentSize.Width, 40));

            // An out-of-time dish state replaces the plain status layout with a status line plus a
            // green pill holding the "超时" label below it.
            if (this.DishesStatus == DishesStatus.OutOfTime)
            {
                //添加超时标志
                {
                    Typeface typeface1 = new System.Windows.Media.Typeface(
                    this.FontFamily, FontStyles.Normal,
                    FontWeights.Regular, FontStretches.Normal);
                    System.Windows.Media.FormattedText fmtText1 = new System.Windows.Media.FormattedText(
                    GetTableStatusText(), System.Globalization.CultureInfo.CurrentUICulture,
                    System.Windows.FlowDirection.LeftToRight, typeface1, 20, TableInStatusForeground);
                    // Right-aligns with a 12-unit margin. With a width of 220 and text 40 wide, x
                    // = 220 − 40 − 12 = 168. The pill and its label reuse this x, so they line up
                    // under the status text.
                    x = ContentSize.Width - fmtText1.Width - 12;
                    y = 50;
                    drawingContext.DrawText(fmtText1, new System.Windows.Point(x, y));

                    System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(
                        System.Windows.Media.Color.FromRgb(0, 0xCC, 0x55));
                    // The pill starts 24 units below the status text's top (y = 50 gives 74) and
                    // is fixed at 58×20 with 8-unit corner radii, whatever the text length.
                    System.Windows.Rect rect = new Rect(x, y + 4 + 20, 58, 20);
                    drawingContext.DrawRoundedRectangle(brush, null, rect, 8, 8);

                    System.Windows.Media.FormattedText fmtText2 = new System.Windows.Media.FormattedText(
                        "超时",
                    System.Globalization.CultureInfo.CurrentUICulture,
                    System.Windows.FlowDirection.LeftToRight, typeface1, 14, TableInStatusForeground);
                    // The label is inset 8 units from the pill's left edge and 1 unit below its
                    // top (75 when y = 50).
                    drawingContext.DrawText(fmtText2, new Point(x + 8, y + 5 + 20));
                }
            }
            else
            {
                {
                    Typeface typeface1 = new System.Windows.Media.Typeface(
                    this.FontFamily, FontStyles.Normal,
                    FontWeights.Regular, FontStretches.Normal);
                    var text = GetTableStatusText();
                    // Text containing a line break is drawn smaller (20 instead of 24) and starts
                    // higher (48 instead of 54), so two lines still fit below the title band.
                    var fontSize = text.Contains("\n") ? 20 : 24;
                    y = text.Contains("\n") ? 48 : 54;
                    System.Windows.Media.FormattedText fmtText1 = new System.Windows.Media.FormattedText(
                     text, System.Globalization.CultureInfo.CurrentUICulture,
                     System.Windows.FlowDirection.LeftToRight, typeface1,
                    fontSize, TableInStatusForeground);
                    // Same right alignment as the out-of-time branch: the status text ends 12
                    // units from the right edge.
                    x = ContentSize.Width - fmtText1.Width - 12;
                    drawingContext.DrawText(fmtText1, new System.Windows.Point(x, y));
                }
            }

            //添加桌位人数
            var countFontSize = 16d;
            string countText;
            // A Normal table shows the dish-count text at 16. Every other status shows the table
            // text at 12. A null TableDisplayContent or a null result gives an empty string, so
            // FormattedText never receives null.
            if (this.TableInStatus == TableInStatus.Normal)
            {
                countText = TableDisplayContent?.DishesCountInfo ?? string.Empty;
            }
            else
            {
                countText = TableDisplayContent?.GetTableText() ?? string.Empty;
                countFontSize = 12d;
            }
            {
                Typeface typeface1 = new System.Windows.Media.Typeface(
                this.FontFamily, FontStyles.Normal,
                FontWeights.Normal, FontStretches.Normal);
                System.Windows.Media.FormattedText fmtText1 = new System.Windows.Media.FormattedText(
                countText, System.Globalization.CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight, typeface1,
                countFontSize, this.Foreground);
                // Text wider than 100 units wraps onto further lines instead of running under the
                // right-aligned status text.
                fmtText1.MaxTextWidth = 100;
                x = 12;
                // Centres the block in a 66-unit band that starts at y = 38. For a height of 21, y
                // = (66 − 21) / 2 + 38 = 60.5.
                y = (66 - fmtText1.Height) / 2 + 38;
                drawingContext.DrawText(fmtText1, new System.Windows.Point(x, y));
            }

            //已预结
            {
                Typeface typeface2 = new System.Windows.Media.Typeface(
                this.FontFamily, FontStyles.Normal,
                FontWeights.Normal, FontStretches.Normal);
                System.Windows.Media.FormattedText fmtText2 = new System.Windows.Media.FormattedText(
                 "已预结", System.Globalization.CultureInfo.CurrentUICulture,
                 System.Windows.FlowDirection.LeftToRight, typeface2,
                18, titleForeBrush);
                // Setting MaxTextWidth to the label's own measured width keeps it on one line.
                fmtText2.MaxTextWidth = fmtText2.Width;
                // The vertical position is worked out from the caption's FormattedText, not from
                // this label's own height.
                y = (40 - fmtText.Height) / 2;
                // Right-aligns the label inside the title band with the same 12-unit margin the
                // status text uses.
                x = ContentSize.Width - fmtText2.Width - 12;
                drawingContext.DrawText(fmtText2, new System.Windows.Point(x, y));
            }


            //桌子被选中要显示的东西
            if (IsChecked)
            {
                {
         
                    //灰色背景
                    SolidColorBrush layerBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x66, 0, 0, 0));
                    // The dimming layer uses RenderSize rather than ContentSize and a
                    // semi-transparent black (alpha 0x66), so the whole rendered tile, including
                    // everything drawn above, shows through darkened.
                    drawingContext.DrawRectangle(layerBrush, null, new Rect(0, 0, RenderSize.Width, RenderSize.Height));
                    
                    // The check glyph comes from the shared icon font resource. The label below
                    // uses a separately named font family.
                    Typeface typeface3 = new System.Windows.Media.Typeface(
                    StaticResourcesObject.IconFont, FontStyles.Normal,
                    FontWeights.Normal, FontStretches.Normal);
                    // A single code point in the icon font's private-use range. What it shows
                    // depends entirely on that font.
                    var text3 = "\U0000E634";
                    System.Windows.Media.FormattedText fmtText3 = new System.Windows.Media.FormattedText(
                     text3, System.Globalization.CultureInfo.CurrentUICulture,
                     System.Windows.FlowDirection.LeftToRight, typeface3,
                    16, new SolidColorBrush(Colors.White));

                    Typeface typeface5 = new System.Windows.Media.Typeface(
                  new System.Windows.Media.FontFamily("Microsoft YaHei UI"), FontStyles.Normal,
                  FontWeights.Normal, FontStretches.Normal);
                    var text5 = "已选择";
                    System.Windows.Media.FormattedText fmtText4 = new System.Windows.Media.FormattedText(
                     text5, System.Globalization.CultureInfo.CurrentUICulture,
                     System.Windows.FlowDirection.LeftToRight, typeface5,
                    16, new SolidColorBrush(Colors.Black));

                    // White pill, 92×36 with radius 20, whose left edge is 46 units left of the
                    // horizontal centre so it sits centred across the width. Its top is 16 units
                    // above the vertical centre.
                    drawingContext.DrawRoundedRectangle(
                        new SolidColorBrush(Colors.White), null,
                        new Rect(RenderSize.Width / 2 - 46, RenderSize.Height / 2 - 16, 92, 36), 20, 20);

                    // The icon sits on a 20×20 square. The same 20 later sets where the label
                    // starts.
                    double arrowConentSize = 20;
                    // Half the difference between the square and the glyph height. For a glyph
                    // 21.3 high, offsetY = (20 − 21.3) / 2 = −0.65.
                    double offsetY = ((arrowConentSize - fmtText3.Height) / 2);
                    // Icon and label start 12 units inside the pill's left edge and 6 units below
                    // its top.
                    double targetX = RenderSize.Width / 2 - 46 + 12;
                    double targetY = RenderSize.Height / 2 - 16 + 6;
                    //绘制已选中图标背景
                    {
                        // Shifting the square by offsetY centres the glyph in it. With offsetY =
                        // −0.65, the square starts 0.65 units right of targetX.
                        var targetIconX = targetX - offsetY;
                        var targetIconY = targetY + 2 - offsetY;
                        var blue = new SolidColorBrush(Color.FromRgb(0x0, 153, 204));
                        drawingContext.DrawRoundedRectangle(blue, null,
                            new Rect(targetIconX, targetIconY,
                            arrowConentSize, arrowConentSize), 4, 4);
                    }
                    // The glyph uses the same +2 vertical shift as its square so the two stay
                    // aligned.
                    drawingContext.DrawText(fmtText3, new System.Windows.Point(targetX, targetY + 2));

                    // The label starts right after the 20-unit icon square and is not shifted down
                    // by the extra 2 units.
                    drawingContext.DrawText(fmtText4, new System.Windows.Point(targetX + arrowConentSize, targetY));


                }
            }
        }

        /// <summary>
        /// Returns the status word drawn in the status area, in both the normal and the out-of-time
        /// layouts.
        /// </summary>
        private string GetTableStatusText()
        {
            // Urgent production takes priority: its word is returned whatever TableInStatus holds.
            if (DishesStatus == DishesStatus.UrgentProduction)
            {
                return "催菜";
            }
            //状态优先显示
            switch (TableInStatus)
            {
                case TableInStatus.Normal://空闲
                    return "空闲";
                case TableInStatus.TableHaveIdlely://未落单
                    return "未落单";
                case TableInStatus.Ordered://已落单
                    return "已落单";
                case TableInStatus.PartialPaid://部分付款
                    return "部分付款";
                case TableInStatus.Paid://已付款
                    return "已付款";
                case TableInStatus.PaidUnUpload:
                    return "(已/部分)付款未上传";
                case TableInStatus.ToBeCleared://待清台
                    return "待清台";
            }
            // Any TableInStatus value without a case above gets the same word as Normal.
            return "空闲";
        }
    }
}
