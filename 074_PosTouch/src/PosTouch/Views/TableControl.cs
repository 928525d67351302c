/*
 * Draws one entry of the open-table list entirely in code, with no visual tree. OnRender replays a
 * cached DrawingGroup. RenderTo fills it with the table caption, a divider, a status or
 * reservation time, a summary line, a service-bell badge or amount tags, optional check marks and
 * a lock overlay. The inputs are dependency properties, most registered with AffectsRender.
 * OnPropertyChanged and OnRenderSizeChanged mark the cache dirty, so the next render rebuilds it
 * instead of replaying stale content. Shared brushes and pens are frozen once in the static
 * constructor, while typefaces and the divider pen are cached per instance.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.WPFControls;
using PosTouch.ViewModels.ChineseFoodPage;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace PosTouch.Views
{
    /// <summary>
    /// 开台列表的每条项系统
    /// </summary>
    public class TableControl : Control
    {
        #region 依赖属性

        /// <summary>
        /// 餐桌吃饭状态
        /// </summary>
        public TableInStatus TableInStatus
        {
            get { return (TableInStatus)GetValue(TableInStatusProperty); }
            set { SetValue(TableInStatusProperty, value); }
        }

        /// <summary>
        /// Registered through RegisterAttached with TableControl as owner but used as an ordinary
        /// instance property. AffectsRender invalidates rendering on change, and OnPropertyChanged
        /// marks the cache dirty so that render rebuilds the drawing. It drives the switch in
        /// GetTableStatusText, and when left at the enum default the summary line shows reservation
        /// or dish-count text instead of GetTableText.
        /// </summary>
        public static readonly DependencyProperty TableInStatusProperty =
            DependencyProperty.RegisterAttached("TableInStatus", typeof(TableInStatus), typeof(TableControl), new FrameworkPropertyMetadata(default(TableInStatus)) { AffectsRender = true });

        /// <summary>
        /// 菜式状态
        /// </summary>
        public DishesStatus DishesStatus
        {
            get { return (DishesStatus)GetValue(DishesStatusProperty); }
            set { SetValue(DishesStatusProperty, value); }
        }

        /// <summary>
        /// ConfirmedFixed selects the smaller status layout with the green "已上齐" tag. NotConfirmed,
        /// unless the pre-order ticket flag is set, replaces the status text with "催菜" and draws
        /// the unpaid tag text in black.
        /// </summary>
        public static readonly DependencyProperty DishesStatusProperty =
            DependencyProperty.RegisterAttached("DishesStatus", typeof(DishesStatus), typeof(TableControl), new FrameworkPropertyMetadata(default(DishesStatus)) { AffectsRender = true });


        /// <summary>
        /// 桌位名称
        /// </summary>
        public string TableCaption
        {
            get { return (string)GetValue(TableCaptionProperty); }
            set { SetValue(TableCaptionProperty, value); }
        }

        /// <summary>
        /// Drawn bold at 16 at the top left, limited to 196 wide and one line high with word
        /// ellipsis. Its measured height also vertically places the bell badge icon and the square
        /// check box.
        /// </summary>
        public static readonly DependencyProperty TableCaptionProperty =
            DependencyProperty.RegisterAttached("TableCaption", typeof(string), typeof(TableControl), new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true });

        /// <summary>
        /// 餐桌信息
        /// </summary>
        public TableDisplayContent TableDisplayContent
        {
            get { return (TableDisplayContent)GetValue(TableDisplayContentProperty); }
            set { SetValue(TableDisplayContentProperty, value); }
        }
        /// <summary>
        /// Supplies the summary text (DishesCountInfo or GetTableText), the IsPrintPreOrderTicket
        /// flag that changes status wording and the unpaid tag colour, and the IsLock flag that
        /// draws the dark lock overlay over the whole tile.
        /// </summary>
        public static readonly DependencyProperty TableDisplayContentProperty =
           DependencyProperty.RegisterAttached("TableDisplayContent", typeof(TableDisplayContent), typeof(TableControl), new FrameworkPropertyMetadata(new TableDisplayContent()) { AffectsRender = true });

        /// <summary>
        /// Brush for the status text, the reservation time and the "已上齐" label; the caption,
        /// summary lines and amounts use other brushes.
        /// </summary>
        public Brush TableInStatusForeground
        {
            get { return (Brush)GetValue(TableInStatusForegroundProperty); }
            set { SetValue(TableInStatusForegroundProperty, value); }
        }

        public static readonly DependencyProperty TableInStatusForegroundProperty =
            DependencyProperty.RegisterAttached("TableInStatusForeground", typeof(Brush), typeof(TableControl), new FrameworkPropertyMetadata(null) { AffectsRender = true });

        //分隔线的颜色
        public Brush LineColor
        {
            get { return (Brush)GetValue(LineColorProperty); }
            set { SetValue(LineColorProperty, value); }
        }

        /// <summary>
        /// When null, no divider is drawn and GetLinePen drops its cached pen; otherwise a 1-unit
        /// pen built from this brush draws the line at y = 40.
        /// </summary>
        public static readonly DependencyProperty LineColorProperty =
            DependencyProperty.RegisterAttached("LineColor", typeof(Brush), typeof(TableControl), new FrameworkPropertyMetadata(null) { AffectsRender = true });

        /// <summary>
        /// 是否显示多选框
        /// </summary>
        public bool IsShowMulCheckBox { get { return (bool)GetValue(IsShowMulCheckBoxProperty); } set { SetValue(IsShowMulCheckBoxProperty, value); } }
        /// <summary>
        /// When true, the square box is drawn at the top right, and neither the service-bell badge
        /// nor the amount tags are drawn.
        /// </summary>
        public static readonly DependencyProperty IsShowMulCheckBoxProperty =
            DependencyProperty.RegisterAttached("IsShowMulCheckBox", typeof(bool), typeof(TableControl), new FrameworkPropertyMetadata(false) { AffectsRender = true });

        /// <summary>
        /// 是否已被选取（用于多选逻辑）
        /// </summary>
        public bool IsMulChecked { get { return (bool)GetValue(IsMulCheckedProperty); } set { SetValue(IsMulCheckedProperty, value); } }
        /// <summary>
        /// Read only while IsShowMulCheckBox is true; it selects the filled box with the glyph or
        /// the empty grey-bordered box.
        /// </summary>
        public static readonly DependencyProperty IsMulCheckedProperty =
            DependencyProperty.RegisterAttached("IsMulChecked", typeof(bool), typeof(TableControl), new FrameworkPropertyMetadata(false) { AffectsRender = true });

        /// <summary>
        /// 是否显示（单选逻辑）
        /// </summary>
        public bool IsShowCheckBox { get { return (bool)GetValue(IsShowCheckBoxProperty); } set { SetValue(IsShowCheckBoxProperty, value); } }
        /// <summary>
        /// When true, a round mark centred 24 from the right edge and 20 from the top is drawn, and
        /// like the multi-select box it suppresses the bell badge and amounts.
        /// </summary>
        public static readonly DependencyProperty IsShowCheckBoxProperty =
            DependencyProperty.RegisterAttached("IsShowCheckBox", typeof(bool), typeof(TableControl), new FrameworkPropertyMetadata(false) { AffectsRender = true });

        /// <summary>
        /// 是否已被选取
        /// </summary>
        public bool IsChecked { get { return (bool)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }
        /// <summary>
        /// Read only while IsShowCheckBox is true; it chooses the filled circle with glyph or the
        /// plain grey-rimmed circle.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.RegisterAttached("IsChecked", typeof(bool), typeof(TableControl), new FrameworkPropertyMetadata(false) { AffectsRender = true });

        /// <summary>
        /// 总金额
        /// </summary>
        public string TotalAmount { get { return (string)GetValue(TotalAmountProperty); } set { SetValue(TotalAmountProperty, value); } }
        /// <summary>
        /// Drawn exactly as given, with no number formatting; an empty string means no total is
        /// drawn, and the unpaid tag is then centred vertically in the header.
        /// </summary>
        public static readonly DependencyProperty TotalAmountProperty =
            DependencyProperty.RegisterAttached("TotalAmount", typeof(string), typeof(TableControl), new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true });

        /// <summary>
        /// 未付款金额
        /// </summary>
        public string UnpaidAmount { get { return (string)GetValue(UnpaidAmountProperty); } set { SetValue(UnpaidAmountProperty, value); } }
        /// <summary>
        /// A non-empty value draws a small coloured tag under the total, or centred in the header
        /// when there is no total.
        /// </summary>
        public static readonly DependencyProperty UnpaidAmountProperty =
            DependencyProperty.RegisterAttached("UnpaidAmount", typeof(string), typeof(TableControl), new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true });

        /// <summary>
        /// 预约信息
        /// </summary>
        public string AppointmentTimeInfo { get { return (string)GetValue(AppointmentTimeInfoProperty); } set { SetValue(AppointmentTimeInfoProperty, value); } }
        /// <summary>
        /// A non-empty value switches the right-hand area from table status to the reservation
        /// layout, showing this text at 24 with an optional overdue tag.
        /// </summary>
        public static readonly DependencyProperty AppointmentTimeInfoProperty =
            DependencyProperty.RegisterAttached("AppointmentTimeInfo", typeof(string), typeof(TableControl), new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true });

        /// <summary>
        /// 预约餐桌是否过期
        /// </summary>
        public bool IsReservedWarning { get { return (bool)GetValue(IsReservedWarningProperty); } set { SetValue(IsReservedWarningProperty, value); } }
        /// <summary>
        /// Used only in the reservation layout, and only when both the "Text.Danger" and
        /// "Text.White" resources resolve to SolidColorBrush.
        /// </summary>
        public static readonly DependencyProperty IsReservedWarningProperty =
            DependencyProperty.RegisterAttached("IsReservedWarning", typeof(bool), typeof(TableControl), new FrameworkPropertyMetadata(false) { AffectsRender = true });

        /// <summary>
        /// 服务铃数量
        /// </summary>
        public string ServiceBellCount { get { return (string)GetValue(ServiceBellCountProperty); } set { SetValue(ServiceBellCountProperty, value); } }
        /// <summary>
        /// Kept as a string and parsed with int.TryParse at render time. Only a value that parses
        /// and is above zero shows the badge, which then takes the place of the amount tags; "0",
        /// empty or non-numeric text falls through to the amounts.
        /// </summary>
        public static readonly DependencyProperty ServiceBellCountProperty =
            DependencyProperty.RegisterAttached("ServiceBellCount", typeof(string), typeof(TableControl), new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true });

        /// <summary>
        /// 预约桌位信息
        /// </summary>
        public string AppintmentTableInfo { get { return (string)GetValue(AppintmentTableInfoProperty); } set { SetValue(AppintmentTableInfoProperty, value); } }
        /// <summary>
        /// Returned as the status text for any TableInStatus that no case in GetTableStatusText
        /// matches, before falling back to "空闲".
        /// </summary>
        public static readonly DependencyProperty AppintmentTableInfoProperty =
            DependencyProperty.RegisterAttached("AppintmentTableInfo", typeof(string), typeof(TableControl), new FrameworkPropertyMetadata(string.Empty) { AffectsRender = true });

        /// <summary>
        /// 是否是预结账
        /// </summary>
        public bool IsUnfinish { get { return (bool)GetValue(IsUnfinishProperty); } set { SetValue(IsUnfinishProperty, value); } }
        /// <summary>
        /// Under ToBeCleared it makes the status read like an ordered table instead of "待清台", and
        /// keeps the total text white instead of black.
        /// </summary>
        public static readonly DependencyProperty IsUnfinishProperty =
            DependencyProperty.RegisterAttached("IsUnfinish", typeof(bool), typeof(TableControl), new FrameworkPropertyMetadata(false) { AffectsRender = true });

		/// <summary>
		/// 预约桌位对象
		/// </summary>
		public AppointmentTableStatus AppointmentTableStatusModel { get { return (AppointmentTableStatus)GetValue(AppointmentTableStatusModelProperty); } set { SetValue(AppointmentTableStatusModelProperty, value); } }
		/// <summary>
		/// Registered with Register and plain PropertyMetadata without AffectsRender; a change
		/// still marks the drawing cache dirty through OnPropertyChanged. When non-null, the
		/// summary shows its PeopleCount followed by "位", and a second line shows CustomerName with
		/// CustomerTel in brackets.
		/// </summary>
		public static readonly DependencyProperty AppointmentTableStatusModelProperty =
			DependencyProperty.Register("AppointmentTableStatusModel", typeof(AppointmentTableStatus), typeof(TableControl), new PropertyMetadata(null));

		#endregion

		#region 构造和初始化

		/// <summary>
		/// Pixel snapping and layout rounding keep the 1- and 2-unit lines and rounded rectangles
		/// aligned to device pixels.
		/// </summary>
		public TableControl()
        {
            SnapsToDevicePixels = true;
            UseLayoutRounding = true;
        }

        /// <summary>
        /// Shared by every tile and created once in the static constructor; each is frozen so it
        /// cannot change and can be reused across instances and cached drawings.
        /// </summary>
        private static readonly SolidColorBrush layerBrush;
        private static readonly SolidColorBrush unpaidAmountBackgroundBrush;
        private static readonly SolidColorBrush unpaidAmountForegroundBrush;
        private static readonly SolidColorBrush serveOfFoodBrush;
        private static readonly SolidColorBrush checkedBackgroundBrush;
        private static readonly SolidColorBrush uncheckedBorderBrush;
        private static readonly SolidColorBrush whiteBrush;
        private static readonly SolidColorBrush redBrush;
        private static readonly SolidColorBrush blackBrush;
        private static readonly SolidColorBrush lockTextBrush;
        private static readonly Pen whitePen;
        private static readonly Pen uncheckedPen;
        private static readonly Typeface lockTextTypeface;

        /// <summary>
        /// Each brush and pen is frozen right after creation. The unchecked pen gets its own brush,
        /// frozen before the pen so the pen itself can be frozen.
        /// </summary>
        static TableControl()
        {
            layerBrush = new SolidColorBrush(Color.FromArgb(0x7D, 0x00, 0x00, 0x00));
            layerBrush.Freeze();
            unpaidAmountBackgroundBrush = new SolidColorBrush(Color.FromRgb(0xEC, 0xDC, 0xBE));
            unpaidAmountBackgroundBrush.Freeze();
            unpaidAmountForegroundBrush = new SolidColorBrush(Color.FromRgb(0x55, 0x33, 0x00));
            unpaidAmountForegroundBrush.Freeze();
            serveOfFoodBrush = new SolidColorBrush(Color.FromRgb(0x00, 0xCC, 0x55));
            serveOfFoodBrush.Freeze();
            checkedBackgroundBrush = new SolidColorBrush(Color.FromRgb(0x00, 0x99, 0xCC));
            checkedBackgroundBrush.Freeze();
            uncheckedBorderBrush = new SolidColorBrush(Color.FromRgb(0x99, 0x99, 0x99));
            uncheckedBorderBrush.Freeze();
            whiteBrush = new SolidColorBrush(Colors.White);
            whiteBrush.Freeze();
            redBrush = new SolidColorBrush(Colors.Red);
            redBrush.Freeze();
            blackBrush = new SolidColorBrush(Colors.Black);
            blackBrush.Freeze();
            lockTextBrush = new SolidColorBrush(Color.FromArgb(0xA8, 0x00, 0x00, 0x00));
            lockTextBrush.Freeze();
            whitePen = new Pen(Brushes.White, 2);
            whitePen.Freeze();
            var uncheckedPen_ = new SolidColorBrush(Color.FromRgb(0x99, 0x99, 0x99));
            uncheckedPen_.Freeze();
            uncheckedPen = new Pen(uncheckedPen_, 2);
            uncheckedPen.Freeze();
            // The lock caption always uses this fixed family, independent of the control's
            // FontFamily property.
            lockTextTypeface = new Typeface(
                new FontFamily("Microsoft YaHei UI"),
                FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        }
        
        /// <summary>
        /// Typeface caches keyed by the FontFamily instance they were built from; a new FontFamily
        /// object rebuilds the typeface on the next render.
        /// </summary>
        private Typeface _normalTypeface;
        private FontFamily _cachedNormalFontFamily;
        
        private Typeface _boldTypeface;
        private FontFamily _cachedBoldFontFamily;
        
        private Typeface _iconTypeface;
        
        /// <summary>
        /// Rebuilds the typeface when nothing is cached or the current FontFamily is a different
        /// reference from the cached one. A null FontFamily falls back to
        /// SystemFonts.MessageFontFamily, while the cached key stays null so the next null call
        /// reuses the result.
        /// </summary>
        private Typeface GetNormalTypeface()
        {
            var ff = FontFamily;
            if (_normalTypeface == null || !ReferenceEquals(_cachedNormalFontFamily, ff) || (ff == null && _cachedNormalFontFamily != null || ff != null && _cachedNormalFontFamily == null))
            {
                _normalTypeface = new Typeface(
                    ff ?? SystemFonts.MessageFontFamily,
                    FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                _cachedNormalFontFamily = ff;
            }
            return _normalTypeface;
        }

        /// <summary>
        /// Same caching rule as GetNormalTypeface, but with bold weight; RenderTo uses it only for
        /// the table caption.
        /// </summary>
        private Typeface GetBoldTypeface()
        {
            var ff = FontFamily;
            if (_boldTypeface == null || !ReferenceEquals(_cachedBoldFontFamily, ff) || (ff == null && _cachedBoldFontFamily != null || ff != null && _cachedBoldFontFamily == null))
            {
                _boldTypeface = new Typeface(
                    ff ?? SystemFonts.MessageFontFamily,
                    FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
                _cachedBoldFontFamily = ff;
            }
            return _boldTypeface;
        }

        /// <summary>
        /// Built once from StaticResourcesObject.IconFont on first use and never rebuilt, so later
        /// changes to that font are not picked up by this instance.
        /// </summary>
        private Typeface GetIconTypeface()
        {
            if (_iconTypeface == null)
            {
                _iconTypeface = new Typeface(
                    StaticResourcesObject.IconFont,
                    FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            }
            return _iconTypeface;
        }

        #endregion

        #region 回放逻辑
        /// <summary>
        /// arrange操作时保存内容大小
        /// </summary>
        private Size ContentSize { get; set; }

        /// <summary>
        /// Records the arranged size before the base arrange. RenderTo uses ContentSize.Width for
        /// the divider length and for right-aligning the status, time, amounts and square check
        /// box.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            ContentSize = arrangeBounds;

            return base.ArrangeOverride(arrangeBounds);
        }

        /// <summary>
        /// Starts true so the first render always builds the drawing.
        /// </summary>
        private bool _isVisualCacheDirty = true;

        /// <summary>
        /// A new render size changes the right-aligned positions and the lock overlay, so the
        /// cached drawing must be rebuilt.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            _isVisualCacheDirty = true;
        }

        /// <summary>
        /// Only the listed properties dirty the cache; a change to any other property keeps
        /// replaying the existing DrawingGroup even if a render pass runs.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TableInStatusProperty ||
                e.Property == DishesStatusProperty ||
                e.Property == TableCaptionProperty ||
                e.Property == TableDisplayContentProperty ||
                e.Property == TableInStatusForegroundProperty ||
                e.Property == LineColorProperty ||
                e.Property == IsShowMulCheckBoxProperty ||
                e.Property == IsShowCheckBoxProperty ||
                e.Property == IsMulCheckedProperty ||
                e.Property == IsCheckedProperty ||
                e.Property == TotalAmountProperty ||
                e.Property == UnpaidAmountProperty ||
                e.Property == AppointmentTimeInfoProperty ||
                e.Property == IsReservedWarningProperty ||
                e.Property == ServiceBellCountProperty ||
                e.Property == AppintmentTableInfoProperty ||
                e.Property == IsUnfinishProperty ||
                e.Property == AppointmentTableStatusModelProperty ||
                e.Property == ForegroundProperty ||
                e.Property == FontFamilyProperty ||
                e.Property == FontSizeProperty ||
                e.Property == FlowDirectionProperty)
            {
                _isVisualCacheDirty = true;
            }
        }

        /// <summary>
        /// Rendering replays a DrawingGroup rather than drawing directly, so text formatting and
        /// layout math run only when something in the dirty list changed.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            EnsureDrawingCache();
            if (_cachedDrawing != null)
            {
                drawingContext.DrawDrawing(_cachedDrawing);
            }
        }

        private DrawingGroup _cachedDrawing;

        /// <summary>
        /// Skips the rebuild only when the cache is clean and exists. Otherwise it records RenderTo
        /// into a fresh DrawingGroup and swaps it in, then clears the flag.
        /// </summary>
        private void EnsureDrawingCache()
        {
            if (!_isVisualCacheDirty && _cachedDrawing != null)
                return;
            // Before the first arrange ContentSize is still zero; falling back to RenderSize keeps
            // the right-aligned items from landing at negative X.
            if (ContentSize.Width <= 0 || ContentSize.Height <= 0)
            {
                ContentSize = RenderSize;
            }
            var cache = new DrawingGroup();
            using (var dc = cache.Open())
            {
                this.RenderTo(dc);
            }
            _cachedDrawing = cache;
            _isVisualCacheDirty = false;
        }

        private Pen _linePen;
        private Brush _cachedLineBrush;

        /// <summary>
        /// Caches one 1-unit pen per LineColor brush reference. The pen is frozen only when the
        /// brush is frozen, since a pen with an unfrozen brush cannot be frozen.
        /// </summary>
        private Pen GetLinePen()
        {
            if (LineColor == null)
            {
                _linePen = null;
                _cachedLineBrush = null;
                return null;
            }
            if (_linePen == null || !ReferenceEquals(_cachedLineBrush, LineColor))
            {
                _cachedLineBrush = LineColor;
                var pen = new Pen(LineColor, 1);
                if (LineColor.IsFrozen)
                    pen.Freeze();
                _linePen = pen;
            }
            return _linePen;
        }

        /// <summary>
        /// Draws in a fixed order: caption, divider, status or reservation, summary, badge or
        /// amounts, check marks, then the lock overlay. Later items paint over earlier ones, so the
        /// lock layer covers everything. Text is laid out left to right regardless of the
        /// FlowDirection property.
        /// </summary>
        private void RenderTo(DrawingContext drawingContext)
        {
            // 餐桌名称
            var normalTypeface = GetBoldTypeface();
            var drawingTextTableCaption = new FormattedText(
                TableCaption,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                normalTypeface, 16,
                Foreground);
            // Centres the caption vertically in the 40-unit header; a measured height of 21 puts
            // its top at (40 - 21) / 2 = 9.5.
            var captionHeight = (40 - drawingTextTableCaption.Height) / 2;
            var captionLeftMargin = 12.0d;
            drawingTextTableCaption.MaxTextWidth = 196;
            // Capping the height at the measured single-line height, together with the 196 width,
            // makes long captions end with an ellipsis instead of wrapping.
            drawingTextTableCaption.MaxTextHeight = drawingTextTableCaption.Height;
            drawingTextTableCaption.Trimming = TextTrimming.WordEllipsis;
            drawingContext.DrawText(drawingTextTableCaption, new Point(captionLeftMargin, captionHeight));

            // 分割线
            if (LineColor != null)
            {
                var linePen = GetLinePen();
                // The divider separates the 40-unit header from the body and spans the full
                // arranged width.
                drawingContext.DrawLine(linePen, new Point(0, 40), new Point(ContentSize.Width, 40));
            }

            // Without reservation time the right side of the body shows the table status from
            // GetTableStatusText.
            if (string.IsNullOrEmpty(AppointmentTimeInfo))
            {
                // 餐桌状态大小为20，桌位当前就餐人数大小为24，所以需要对齐到底部(50 + 20 = 54 + 16)
                normalTypeface = GetNormalTypeface();
                // Once dishes are all served, the status shrinks to 20 at y = 50 to leave room for
                // the green tag beneath it.
                if (DishesStatus == DishesStatus.ConfirmedFixed)
                {
                    var drawingTextTableInStatus = new FormattedText(
                        GetTableStatusText(),
                        System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        normalTypeface, 20,
                        TableInStatusForeground);

                    // Right-aligns with a 12-unit margin: for a width of 220 and status text 48
                    // wide, the text starts at 220 - 48 - 12 = 160.
                    captionLeftMargin = ContentSize.Width - drawingTextTableInStatus.Width - 12;
                    captionHeight = 50;
                    drawingContext.DrawText(drawingTextTableInStatus, new Point(captionLeftMargin, captionHeight));

                    // The 58 by 20 tag starts at the status's left edge, 24 below its top (y =
                    // 74), and the label inside is inset 8 across and 1 down.
                    drawingContext.DrawRoundedRectangle(serveOfFoodBrush, null, new Rect(captionLeftMargin, captionHeight + 24, 58, 20), 8, 8);
                    var serveOfFoodText = new FormattedText("已上齐", System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        normalTypeface, 14, TableInStatusForeground);
                    drawingContext.DrawText(serveOfFoodText, new Point(captionLeftMargin + 8, captionHeight + 25));
                }
                else
                {
                    var statusText = GetTableStatusText();
                    // Text containing a line break is drawn at 20 from y = 48; single-line text
                    // uses 24 from y = 54, so both occupy roughly the same band.
                    var statusFontSize = statusText.Contains("\n") ? 20 : 24;
                    captionHeight = statusText.Contains("\n") ? 48 : 54;
                    var drawingTextTableInStatus = new FormattedText(
                        statusText,
                        System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        normalTypeface, statusFontSize,
                        TableInStatusForeground);

                    captionLeftMargin = ContentSize.Width - drawingTextTableInStatus.Width - 12;
                    drawingContext.DrawText(drawingTextTableInStatus, new Point(captionLeftMargin, captionHeight));
                }
            }
            else
            {
                //预约信息
                var brushDanger = TryFindResource("Text.Danger") as SolidColorBrush;
                var brushWhite = TryFindResource("Text.White") as SolidColorBrush;

                // The overdue tag needs both theme brushes; if either resource is missing or not a
                // SolidColorBrush, the tag is silently skipped.
                if (brushDanger != null && brushWhite != null && IsReservedWarning)
                {
                    // captionHeight and captionLeftMargin still hold the caption's values here, so
                    // the tag sits 12 from the left and 48 below the caption's top.
                    var tagY = captionHeight + 48;
                    var tagTypeface = GetNormalTypeface();

                    drawingContext.DrawRoundedRectangle(brushDanger, null, new Rect(captionLeftMargin, tagY, 58, 25), 8, 8);
                    var dangerText = new FormattedText("已逾期", System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        tagTypeface, 14, brushWhite);
                    drawingContext.DrawText(dangerText, new Point(captionLeftMargin + 8, tagY + 4));
                }

                normalTypeface = GetNormalTypeface();
                var busenessTime = new FormattedText(
                    AppointmentTimeInfo,
                    System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    normalTypeface, 24,
                    TableInStatusForeground);

                // The reservation time is right-aligned with a 12-unit margin at y = 54, like a
                // single-line status.
                captionLeftMargin = ContentSize.Width - busenessTime.Width - 12;
                captionHeight = 54;
                drawingContext.DrawText(busenessTime, new Point(captionLeftMargin, captionHeight));
            }

            //餐桌信息
            var dishesCount = 16.0d;
            string content;
            // At the default TableInStatus the summary is the reservation head count when a
            // reservation model is set, otherwise DishesCountInfo at 16. Any other status uses
            // GetTableText at 12; a null TableDisplayContent gives an empty string.
            if (TableInStatus == default(TableInStatus))
            {
                if (AppointmentTableStatusModel != null)
                {
                    content = string.Format("{0}位", AppointmentTableStatusModel.PeopleCount);
                }
                else
                {
                    content = TableDisplayContent?.DishesCountInfo ?? string.Empty;
                }
            }
            else
            {
                content = TableDisplayContent?.GetTableText() ?? string.Empty;
                dishesCount = 12;
            }
            normalTypeface = GetNormalTypeface();
            var drawingTextDishesCount = new FormattedText(
                content,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                normalTypeface, dishesCount,
                Foreground);
            drawingTextDishesCount.MaxTextWidth = 100;
            captionLeftMargin = 12;
            // Centres the summary in a 66-unit band starting at y = 38; a 16-high line gives (66 -
            // 16) / 2 + 38 = 63.
            captionHeight = (66 - drawingTextDishesCount.Height) / 2 + 38;
            drawingContext.DrawText(drawingTextDishesCount, new Point(captionLeftMargin, captionHeight));

            if (AppointmentTableStatusModel != null)
            {
                var content2 = string.Format("{0}({1})", AppointmentTableStatusModel.CustomerName, AppointmentTableStatusModel.CustomerTel);
                // The customer line goes 21 below the summary line and reuses its font size and
                // typeface.
                var captionHeight2 = captionHeight + 16 + 5;
                drawingTextDishesCount = new FormattedText(
                    content2,
                    System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    normalTypeface, dishesCount,
                    Foreground);
                drawingContext.DrawText(drawingTextDishesCount, new Point(captionLeftMargin, captionHeight2));
            }

            // The header's right corner holds either the check marks or the bell badge or amounts,
            // never both.
            if (!IsShowMulCheckBox && !IsShowCheckBox)
            {
                // The badge wins over the amounts: any parsed count above zero replaces the total
                // and unpaid tags.
                if (int.TryParse(ServiceBellCount, out int telNumber) && telNumber > 0)
                {
                    var captionLeftMargin2 = RenderSize.Width - 24 - 24;
                    var captionHeight2 = (40 - drawingTextTableCaption.Height) / 2;
                    var iconTypeface2 = GetIconTypeface();
                    var drawingTextWarning = new FormattedText(
                        "\uE725",
                        System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        iconTypeface2, 20,
                        redBrush);
                    var drawingTextDish = new FormattedText(
                        ServiceBellCount.ToString(),
                        System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        normalTypeface, 18,
                        redBrush);
                    var reminderDishWidth = drawingTextWarning.Width + drawingTextDish.Width;
                    // A white pill 28 high at y = 6, with 14-unit radii, sized to the icon plus
                    // the count with 8 of padding each side and a 6-unit right margin. The icon
                    // and digits are placed from fixed offsets (48 and 24 units from the right),
                    // not from the pill's bounds.
                    drawingContext.DrawRoundedRectangle(whiteBrush, null, new Rect(RenderSize.Width - reminderDishWidth - 6 - 16, 6, reminderDishWidth + 16, 28), 14, 14);
                    drawingContext.DrawText(drawingTextWarning, new Point(captionLeftMargin2, captionHeight2));
                    drawingContext.DrawText(drawingTextDish, new Point(captionLeftMargin2 + 24, captionHeight2 - 2));
                }
                else
                {
                    // 总金额
                    var captionLeftMargin3 = 8;
                    var captionHeight3 = 40.0;
                    // Whether an unpaid tag follows decides if the total is pushed to the top of
                    // the header or centred in it.
                    var hasUnpaid = !string.IsNullOrEmpty(UnpaidAmount);
                    FormattedText drawingTextTotal = null;
                    if (!string.IsNullOrEmpty(TotalAmount))
                    {
                        normalTypeface = GetNormalTypeface();
                        var totalAmountForeground = whiteBrush;
                        // The total is black only for ToBeCleared tables that are not flagged
                        // IsUnfinish; every other case uses white.
                        if (TableInStatus == TableInStatus.ToBeCleared && !IsUnfinish)
                        {
                            totalAmountForeground = blackBrush;
                        }
                        drawingTextTotal = new FormattedText(TotalAmount,
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            normalTypeface, 14, totalAmountForeground);
                        drawingTextTotal.TextAlignment = TextAlignment.Right;
                        // Setting the width limit to the text's own width with right alignment
                        // keeps it on one line, flush to the 8-unit right margin.
                        drawingTextTotal.MaxTextWidth = drawingTextTotal.Width;
                        captionLeftMargin = ContentSize.Width - captionLeftMargin3 - drawingTextTotal.Width;
                        // With an unpaid tag the total sits at y = 4; alone it is centred, so a
                        // 19-high total starts at (40 - 19) / 2 = 10.5.
                        captionHeight = hasUnpaid ? 4 : (captionHeight3 - drawingTextTotal.Height) / 2;
                        drawingContext.DrawText(drawingTextTotal, new Point(captionLeftMargin, captionHeight));
                    }

                    // 待付金额
                    if (hasUnpaid)
                    {
                        var captionLeftMargin4 = 4;
                        normalTypeface = GetNormalTypeface();
                        // Black text for unconfirmed orders without a pre-order ticket, the dark
                        // brown unpaid brush otherwise.
                        var normalForeground = DishesStatus == DishesStatus.NotConfirmed && !TableDisplayContent.IsPrintPreOrderTicket
                            ? blackBrush
                            : unpaidAmountForegroundBrush;
                        var drawingTextUnpay = new FormattedText(UnpaidAmount,
                            System.Globalization.CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight,
                            normalTypeface, 12, normalForeground);
                        drawingTextUnpay.TextAlignment = TextAlignment.Right;
                        drawingTextUnpay.MaxTextWidth = drawingTextUnpay.Width;
                        var hM = 6.0;
                        // The tag is the text width plus 6 on each side, 16 high, and
                        // right-aligned to the same 8-unit margin as the total.
                        var unPayRectWidth = drawingTextUnpay.Width + hM * 2;
                        var unPayRectHeight = 16.0;
                        captionLeftMargin = ContentSize.Width - captionLeftMargin3 - unPayRectWidth;
                        if (drawingTextTotal != null)
                        {
                            // Places the tag 2 below the total but keeps its bottom at most 36. A
                            // 19-high total gives 4 + 19 + 2 = 25; since 25 + 16 = 41 exceeds 36,
                            // the tag is moved up to 36 - 16 = 20.
                            captionHeight = captionLeftMargin4 + drawingTextTotal.Height + 2;
                            if (captionHeight + unPayRectHeight > captionHeight3 - captionLeftMargin4)
                            {
                                captionHeight = captionHeight3 - captionLeftMargin4 - unPayRectHeight;
                            }
                        }
                        else
                        {
                            // Without a total the tag is centred in the header: (40 - 16) / 2 =
                            // 12.
                            captionHeight = (captionHeight3 - unPayRectHeight) / 2;
                        }
                        drawingContext.DrawRoundedRectangle(unpaidAmountBackgroundBrush, null, new Rect(captionLeftMargin, captionHeight, unPayRectWidth, unPayRectHeight), 2d, 2d);

                        var left2 = captionLeftMargin + hM;
                        // Text starts 6 inside the tag and is centred vertically in its 16-unit
                        // height.
                        var top2 = captionHeight + (unPayRectHeight - drawingTextUnpay.Height) / 2;
                        drawingContext.DrawText(drawingTextUnpay, new Point(left2, top2));
                    }
                }
            }
            //多选框
            if (IsShowMulCheckBox)
            {
                // The square box shares the caption's vertical offset and sits 32 from the right
                // edge of the arranged width.
                captionHeight = (40 - drawingTextTableCaption.Height) / 2;
                captionLeftMargin = ContentSize.Width - 32;
                if (IsMulChecked)
                {
                    // Checked: a 24-square white-bordered box, a 22-square blue fill inset by 1,
                    // and a white glyph at 16 offset by 4 and 3.
                    drawingContext.DrawRoundedRectangle(whiteBrush, whitePen, new Rect(captionLeftMargin, captionHeight, 24, 24), 2, 2);
                    drawingContext.DrawRoundedRectangle(checkedBackgroundBrush, null, new Rect(captionLeftMargin + 1, captionHeight + 1, 22, 22), 2, 2);
                    var iconTypeface = GetIconTypeface();
                    var drawingText = new FormattedText(
                        "\uE634",
                        System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        iconTypeface, 16,
                        whiteBrush);
                    drawingContext.DrawText(drawingText, new Point(captionLeftMargin + 4, captionHeight + 3));
                }
                else
                {
                    // Unchecked: a 22-square grey box with grey pen, filled white 1 unit in, so
                    // only a grey rim shows.
                    drawingContext.DrawRoundedRectangle(uncheckedBorderBrush, uncheckedPen, new Rect(captionLeftMargin, captionHeight, 22, 22), 2, 2);
                    drawingContext.DrawRoundedRectangle(whiteBrush, null, new Rect(captionLeftMargin + 1, captionHeight + 1, 20, 20), 2, 2);
                }
            }

            if (IsShowCheckBox)
            {
                // The round mark is centred at y = 20, the middle of the header, 24 from the right
                // of RenderSize.
                captionHeight = 20;
                captionLeftMargin = RenderSize.Width - 24;

                if (IsChecked)
                {
                    // Checked: a white-rimmed circle of radius 12 with a blue radius-11 fill, and
                    // a glyph offset by 8 up and left from the centre.
                    drawingContext.DrawEllipse(whiteBrush, whitePen, new Point(captionLeftMargin, captionHeight), 12, 12);
                    drawingContext.DrawEllipse(checkedBackgroundBrush, null, new Point(captionLeftMargin, captionHeight), 11, 11);
                    var iconTypeface = GetIconTypeface();
                    var drawingText = new FormattedText(
                        "\uE634",
                        System.Globalization.CultureInfo.CurrentUICulture,
                        FlowDirection.LeftToRight,
                        iconTypeface, 16,
                        whiteBrush);
                    drawingContext.DrawText(drawingText, new Point(captionLeftMargin - 8, captionHeight - 8));
                }
                else
                {
                    drawingContext.DrawEllipse(uncheckedBorderBrush, uncheckedPen, new Point(captionLeftMargin, captionHeight), 10, 10);
                    drawingContext.DrawEllipse(whiteBrush, null, new Point(captionLeftMargin, captionHeight), 9, 9);
                }
            }
            // The locked state darkens the whole render area and draws a white pill in the centre
            // with the icon and "已锁台" label on top.
            if (TableDisplayContent != null && TableDisplayContent.IsLock)
            {
                drawingContext.DrawRectangle(layerBrush, null, new Rect(0, 0, RenderSize.Width, RenderSize.Height));
                //已锁台的图标
                var left = RenderSize.Width / 2 - 46 + 12;
                var top = RenderSize.Height / 2 - 16 + 6;
                var iconTypeface = GetIconTypeface();
                var lockIconText = new FormattedText("\uE659",
                    System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    iconTypeface, 16, lockTextBrush);
                //已锁台文字
                var lockCaptionText = new FormattedText("已锁台",
                    System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight,
                    lockTextTypeface, 16, lockTextBrush);


                drawingContext.DrawRoundedRectangle(whiteBrush, null, new Rect(RenderSize.Width / 2 - 46, RenderSize.Height / 2 - 16, 92, 36), 20, 20);
                drawingContext.DrawText(lockIconText, new Point(left, top + 2));
                drawingContext.DrawText(lockCaptionText, new Point(left + 20, top));
            }
        }

        /// <summary>
        /// Turns the order and table state into the right-hand status text. The pending-order check
        /// comes first, so it overrides every TableInStatus value.
        /// </summary>
        private string GetTableStatusText()
        {
            // An unconfirmed order without a printed pre-order ticket always reads "催菜", whatever
            // the table status.
            if (DishesStatus == DishesStatus.NotConfirmed && !TableDisplayContent.IsPrintPreOrderTicket)
            {
                // 当前已落单未上传时，未点确认按钮时，餐桌显示红底白字：催菜
                return "催菜";
            }

            // Ordered, and ToBeCleared flagged IsUnfinish, read "已预结" when a pre-order ticket was
            // printed and "已落单" otherwise.
            switch (TableInStatus)
            {
                case TableInStatus.TableHaveIdlely:
                    return "未落单";
                case TableInStatus.Ordered:
                    if (TableDisplayContent.IsPrintPreOrderTicket)
                    {
                        return "已预结";
                    }
                    return "已落单";
                case TableInStatus.Paid:
                    return "已付款";
                case TableInStatus.PaidUnUpload:
                    return "(已/部分)付款未上传";
                case TableInStatus.PartialPaid:
                    return "部分付款";
                case TableInStatus.ToBeCleared:
                    {
                        if (IsUnfinish)
                        {
                            if (TableDisplayContent.IsPrintPreOrderTicket)
                            {
                                return "已预结";
                            }
                            return "已落单";
                        }

                        return "待清台";
                    }
                // Any status not listed shows the reservation table text when present, else "空闲".
                // In RenderTo this text is measured, and a line break in it selects the smaller
                // 20-size layout.
                default:
                    if (!string.IsNullOrEmpty(AppintmentTableInfo))
                    {
                        return AppintmentTableInfo;
                    }
                    return "空闲";
            }
        }

        #endregion

    }
}
