/*
 * Hosts one root VirtualPanel inside a real Windows Forms control and provides its scrolling,
 * painting and click dispatch. RefreshVirtualPanel measures the panel against the client size
 * minus Padding, then shows, sizes and positions two scroll bars; the bars' Scroll events and the
 * mouse wheel move the x and y offsets, which ScrollDisplayRectangle turns into the visible
 * window. Each paint goes through a buffer: themed background, the Border edges, then the panel's
 * OnDraw with the scroll rectangle. Clicks are handed to the virtual controls registered in
 * VirtualControlEvents, and SuspendRefreshCanvas and ResuspendRefreshCanvas must be called in
 * pairs to batch layout changes.
 */
using FenreLor.Controls;
using FenreLor.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace FenreLor.VirtualControls
{
    [ToolboxBitmap(typeof(Panel))]
    [Designer("System.Windows.Forms.Design.UserControlDocumentDesigner, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.ComponentModel.Design.IRootDesigner))]
    public class MetroCanvas : Control
    {
        /// <summary>
        /// The root panel set by SetVirtualPanel; until one is set, refreshing and foreground
        /// painting do nothing.
        /// </summary>
        private VirtualPanel virtualPanel = null;

        /// <summary>
        /// 垂直滚动条
        /// </summary>
        public MetroScrollBar verticalScrollBar;
        /// <summary>
        /// 水平滚动条
        /// </summary>
        public MetroScrollBar horizontalScrollBar;

        /// <summary>
        /// Scroll offsets into the virtual panel in pixels; the scroll bar handlers, the mouse
        /// wheel and RefreshVirtualPanel write them, and ScrollDisplayRectangle clamps them.
        /// </summary>
        private int x = 0;
        private int y = 0;

        /// <summary>
        /// isSuspend blocks RefreshVirtualPanel, while SuspendTimes counts nested suspends so that
        /// only the last resume lifts the block.
        /// </summary>
        private bool isSuspend = false;
        private int SuspendTimes = 0;

        /// <summary>
        /// 虚拟控件事件值为虚拟控件列表的字典
        /// </summary>
        internal Dictionary<string, List<BaseVirtualControl>> VirtualControlEvents = new Dictionary<string, List<BaseVirtualControl>>();

        public MetroCanvas()
        {
            // Double buffering and transparent back colours are enabled; OnPaint additionally
            // draws into its own buffer.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitScrollBar();
        }
        /// <summary>
        /// 暂停刷新画布
        /// </summary>
        public void SuspendRefreshCanvas()
        {
            isSuspend = true;
            SuspendTimes++;
        }
        /// <summary>
        /// 恢复刷新画布
        /// </summary>
        public void ResuspendRefreshCanvas()
        {
            // Each suspend must be matched by one resume; when the count reaches zero the panel is
            // measured and repainted once with every change made meanwhile. Example: two suspends
            // followed by one resume leave refreshing blocked, and the second resume refreshes.
            SuspendTimes--;
            if (SuspendTimes <= 0)
            {
                isSuspend = false;
                RefreshVirtualPanel();
            }
        }
        /// <summary>
        /// 垂直滚动条的方向值
        /// 1是移动到底部，-1是移动到顶部。触发方式用中间按键或点击垂直滚动位置触发
        /// 获取方法返回-20
        /// </summary>
        public int SetVerticalScrollBar
        {
            // The getter returns -20 whatever was last set.
            get
            {
                return -20;
            }
            set
            {
                // Setting 1 passes a negative wheel delta of half the height, which OnMouseWheel
                // subtracts, so y grows and the view scrolls down; -1 scrolls up by the same step,
                // and any other value does nothing. Example: with Height 400, each call moves y by
                // 200.
                if (value == 1)
                {
                    UpdateOnMouseWheel(true);
                }
                else if (value == -1)
                {
                    UpdateOnMouseWheel(false);
                }
                value = -20;
            }
        }
        /// <summary>
        /// 垂直滚动条的方向值
        /// </summary>
        /// <param name="isToTop"></param>
        private void UpdateOnMouseWheel(bool isToTop)
        {
            if (isToTop)
            {
                OnMouseWheel(new MouseEventArgs(MouseButtons.Middle, 1, Location.X, Location.Y, -Height / 2));
            }
            else
            {
                OnMouseWheel(new MouseEventArgs(MouseButtons.Middle, 1, Location.X, Location.Y, Height / 2));
            }
        }
        /// <summary>
        /// 初始化滚动条
        /// </summary>
        private void InitScrollBar()
        {
            verticalScrollBar = CreateScrollBar(MetroScrollOrientation.Vertical);
            horizontalScrollBar = CreateScrollBar(MetroScrollOrientation.Horizontal);
            horizontalScrollBar.Scroll += HorizontalScrollBar_Scroll;
            verticalScrollBar.Scroll += VerticalScrollBar_Scroll;
        }
        /// <summary>
        /// 创建滚动条
        /// </summary>
        /// <param name="orientation"></param>
        /// <returns></returns>
        private MetroScrollBar CreateScrollBar(MetroScrollOrientation orientation)
        {
            // Bar thickness is 25 pixels, and placement uses the canvas size at creation time,
            // which is during construction; the anchors then keep each bar against the bottom or
            // right edge as the canvas resizes. Each bar is added as a real child control, unlike
            // the virtual controls.
            MetroScrollBar metroScrollBar = new MetroScrollBar();
            metroScrollBar.LargeChange = 10;
            metroScrollBar.Maximum = 100;
            metroScrollBar.Minimum = 0;
            metroScrollBar.MouseWheelBarPartitions = 10;
            metroScrollBar.Name = "metroScrollBar" + orientation.ToString();
            // The orientation follows the value passed in, and the placement below differs
            // between the two bars.
            metroScrollBar.Orientation = orientation;
            metroScrollBar.ScrollbarSize = 25;
            metroScrollBar.TabIndex = 1;
            metroScrollBar.UseBarColor = true;
            metroScrollBar.UseSelectable = true;
            metroScrollBar.Style = "ScrollBar1";
            if (orientation == MetroScrollOrientation.Horizontal)
            {
                metroScrollBar.Size = new Size(Size.Width, metroScrollBar.ScrollbarSize);
                metroScrollBar.Location = new Point(0, Size.Height - metroScrollBar.ScrollbarSize);
                metroScrollBar.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
            }
            else
            {
                metroScrollBar.Size = new Size(metroScrollBar.ScrollbarSize, Size.Height);
                metroScrollBar.Location = new Point(Size.Width - metroScrollBar.ScrollbarSize, 0);
                metroScrollBar.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right);
            }
            Controls.Add(metroScrollBar);
            return metroScrollBar;
        }

        private void HorizontalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Stores the new offset and repaints the whole client area, since every virtual
            // control moves when the view scrolls.
            this.x = e.NewValue;
            Invalidate(ClientRectangle);
        }

        private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            this.y = e.NewValue;
            Invalidate(ClientRectangle);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // A new size changes the space the panel is measured against, so layout and scroll
            // bars are redone.
            RefreshVirtualPanel();
        }
        /// <summary>
        /// 强制刷新虚拟面板
        /// </summary>
        public virtual void RefreshVirtualPanel()
        {
            // Skipped while no panel is set or refreshing is suspended. The panel is placed at the
            // Padding origin and measured against the client size less Padding in fixed layout
            // mode.
            if (virtualPanel == null || isSuspend) return;
            virtualPanel.Location = new PointF(Padding.Left, Padding.Top);
            virtualPanel.OnMeasure(new SizeF(Width - Padding.Left - Padding.Right, Height - Padding.Top - Padding.Bottom), VirtualPanelLayoutMode.Fixed);
            if (AutoScrollBar)
            {
                // The horizontal bar is shown only when the measured panel width plus horizontal
                // padding exceeds the canvas width; the Width != 0 test also keeps the LargeChange
                // division from dividing by zero. Example: panel width 800, padding 0 and Width
                // 400 give Maximum 800 and LargeChange 800*100/400 = 200.
                int maxWidth = (int)(virtualPanel.ActualSize.Width
                    + Padding.Left + Padding.Right);//按照正常的处理，还必须加上垂直滚动条的宽度，但是。。。
                if (horizontalScrollBar != null && Width < maxWidth && Width != 0)
                {
                    horizontalScrollBar.Visible = true;
                    horizontalScrollBar.Minimum = 0;
                    horizontalScrollBar.Maximum = maxWidth;
                    horizontalScrollBar.SmallChange = 50;
                    horizontalScrollBar.LargeChange = maxWidth * 100 / Width;
                    // Each refresh keeps the bars at the current x/y offsets, capped at the maximum,
                    // so the offsets and the bars agree.
                    horizontalScrollBar.Value = Math.Min(x, maxWidth);
                    x = horizontalScrollBar.Value;
                    horizontalScrollBar.BringToFront();
                }
                else if (horizontalScrollBar != null)
                {
                    horizontalScrollBar.Visible = false;
                }
                // For the vertical bar the limit starts as panel height plus top padding; once it
                // exceeds Height it is reduced by half the height and the padding is added back.
                // Example: panel height 1000, padding 0 and Height 400 give Maximum 1000 - 200 =
                // 800 and LargeChange 800*100/400 = 200, and y is then capped at 800.
                maxWidth = (int)(virtualPanel.ActualSize.Height
                    + Padding.Top);//按照正常的处理，还必须加上水平滚动条的高度，但是。。。
                if (verticalScrollBar != null && Height < maxWidth && this.Size.Height != 0)
                {
                    maxWidth = maxWidth - Height / 2 + Padding.Top + Padding.Bottom;
                    verticalScrollBar.Visible = true;
                    verticalScrollBar.Minimum = 0;
                    verticalScrollBar.Maximum = maxWidth;
                    verticalScrollBar.SmallChange = 10;
                    verticalScrollBar.LargeChange = maxWidth * 100 / Height;
                    verticalScrollBar.Value = Math.Min(y, maxWidth);
                    y = verticalScrollBar.Value;

                    verticalScrollBar.BringToFront();
                }
                else if (verticalScrollBar != null)
                {
                    verticalScrollBar.Visible = false;
                }
            }
            else
            {
                // With AutoScrollBar off both bars are hidden, which also makes
                // ScrollDisplayRectangle reset both offsets to 0.
                if (horizontalScrollBar != null)
                {
                    horizontalScrollBar.Visible = false;
                }
                if (verticalScrollBar != null)
                {
                    verticalScrollBar.Visible = false;
                }
            }
            // Repaints everything, since layout and offsets may all have changed.
            Invalidate(ClientRectangle);
        }

        /// <summary>
        /// The getter also writes back: offsets above a bar's Maximum are capped, and the offset of
        /// a hidden bar is reset to 0, so the visible window never starts past the scrollable
        /// range. The result is a canvas-sized window at (x, y) in panel coordinates. Both bars
        /// must exist, which the constructor ensures.
        /// </summary>
        public Rectangle ScrollDisplayRectangle
        {
            get
            {
                if (x > horizontalScrollBar.Maximum)
                {
                    x = horizontalScrollBar.Maximum;
                }
                if (y > verticalScrollBar.Maximum)
                {
                    y = verticalScrollBar.Maximum;
                }
                if (!verticalScrollBar.Visible)
                {
                    y = 0;
                }
                if (!horizontalScrollBar.Visible)
                {
                    x = 0;
                }
                return new Rectangle(new Point(x, y), Size);
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            horizontalScrollBar?.Dispose();
            verticalScrollBar?.Dispose();
            base.Dispose(disposing);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // Dispatch needs the pointer position, so only MouseEventArgs clicks are routed to
            // virtual controls. Candidates must be marked shown and have their last screen
            // rectangle under the pointer, and they are tried from the lowest Depth up, so
            // controls come before the panels containing them. The first control that returns
            // false consumes the click and the canvas's own Click event is not raised; otherwise
            // base.OnClick raises it.
            if (e is MouseEventArgs && VirtualControlEvents.ContainsKey("Click"))
            {
                var mouseEvent = e as MouseEventArgs;
                var mouseHandlers = from o in (VirtualControlEvents["Click"]) where o.ShowInDisplayArea && o.DisplayVirtualRectangle.Contains(mouseEvent.Location)
                                    orderby o.Depth
                                    select o;
                bool isContinue = true;
                foreach (var item in mouseHandlers)
                {
                    isContinue = item.OnClick(e);
                    if (!isContinue)
                    {
                        return;
                    }                    
                }
            }
            base.OnClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Scrolls only while the vertical bar is visible. A positive Delta lowers y, clamped
            // at 0 here, while the upper limit is left to ScrollDisplayRectangle; writing Value
            // keeps the bar's thumb in step. Example: y 100 and Delta 120 give 0.
            if (verticalScrollBar != null && verticalScrollBar.Visible)
            {
                y -= e.Delta;
                if (y < 0)
                {
                    y = 0;
                }
                verticalScrollBar.Value = y;
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// 风格
        /// </summary>
        [Category("Metro Appearance")]
        [DefaultValue("")]
        public string Style
        {
            get
            {
                return controlStyle;
            }
            set
            {
                controlStyle = value;
            }
        }

        /// <summary>
        /// 边框
        /// </summary>
        [Category("Metro Appearance")]
        [DefaultValue(0)]
        public Padding Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
            }
        }
        /// <summary>
        /// 边框模式
        /// </summary>
        [Category("Metro Appearance")]
        [DefaultValue(ButtonBorderStyle.Solid)]
        public ButtonBorderStyle BorderStyle
        {
            get
            {
                return lborderStyle;
            }
            set
            {
                lborderStyle = value;
            }
        }
        /// <summary>
        /// 虚拟控件的圆度
        /// </summary>
        public int Radius
        {
            get;
            set;
        }
        /// <summary>
        /// 是否自动生成滚动条
        /// </summary>
        [Category("Metro Appearance")]
        [DefaultValue(true)]
        public bool AutoScrollBar
        {
            get
            {
                return autoScrollBar;
            }
            // Changing the flag re-runs layout so the bars appear or disappear at once.
            set
            {
                autoScrollBar = value;
                RefreshVirtualPanel();
            }
        }
        /// <summary>
        /// 设置虚拟控件
        /// </summary>
        /// <param name="panel"></param>
        public void SetVirtualPanel(VirtualPanel panel)
        {
            // Setting Canvas on the panel also registers its click listener if it already has a
            // ClickAction. The size and location set here are provisional: RefreshVirtualPanel
            // moves the panel to the Padding origin and measures it, unless refreshing is
            // suspended.
            virtualPanel = panel;
            panel.Canvas = this;
            virtualPanel.Size = this.Size;
            virtualPanel.Location = new Point(0, 0);
            RefreshVirtualPanel();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                // BackColor is replaced on every paint by the theme colour for Style, with the
                // current BackColor as fallback. A fully opaque colour with no background image is
                // simply cleared; otherwise base painting handles transparency and the image. Any
                // exception requests another paint instead of propagating.
                this.BackColor = ThemeManager.GetColor("BackColor", Style, BackColor);
                if (BackColor.A == 255 && BackgroundImage == null)
                {
                    e.Graphics.Clear(BackColor);
                    return;
                }
                else
                {
                    base.OnPaintBackground(e);
                }
            }
            catch
            {
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into a buffer sized to DisplayRectangle and then copied to the
            // screen, so background, border and virtual controls appear together. Background
            // painting into the buffer runs only when the AllPaintingInWmPaint style is set. On
            // any exception the control invalidates itself to try again.
            BufferedGraphics bufferedGraphics = null;
            try
            {
                BufferedGraphicsContext currentContext = BufferedGraphicsManager.Current;
                // The buffer is created for the Graphics of the paint event.
                using (bufferedGraphics = currentContext.Allocate(e.Graphics, DisplayRectangle))
                {
                    Graphics targetGraphics = bufferedGraphics.Graphics;
                    PaintEventArgs backBufferEevent = new PaintEventArgs(targetGraphics, DisplayRectangle);
                    if (GetStyle(ControlStyles.AllPaintingInWmPaint))
                    {
                        OnPaintBackground(backBufferEevent);
                    }
                    var lBorder = Border;
                    var borderColor = ThemeManager.GetColor("BorderColor", Style, BackColor);
                    // Each side gets its own width from Border, and a width of 0 draws nothing on
                    // that side.
                    ControlPaint.DrawBorder(targetGraphics, ClientRectangle,
                        borderColor, lBorder.Left, BorderStyle,
                        borderColor, lBorder.Top, BorderStyle,
                        borderColor, lBorder.Right, BorderStyle,
                        borderColor, lBorder.Bottom, BorderStyle);
                    //绘制滚动区域
                    OnPaintForeground(backBufferEevent);//绘制前景
                                                        //呈现图形
                    bufferedGraphics.Render();
                    bufferedGraphics.Render(e.Graphics);
                }
            }
            catch
            {
                Invalidate();
            }
        }

        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            if (virtualPanel == null)
                return;
            // Clipping to the client area keeps the panel from painting outside the control. The
            // panel's area is passed with origin (0,0), so its canvas rectangle equals its own
            // location while the scroll rectangle shifts its screen rectangle. Marking the root
            // panel shown after drawing lets it receive clicks.
            var displayArea = ScrollDisplayRectangle;
            var graphics = e.Graphics;
            graphics.SetClip(ClientRectangle, CombineMode.Replace);
            DevAge.Drawing.GraphicsCache gcpp = new DevAge.Drawing.GraphicsCache(graphics);
            virtualPanel.OnDraw(gcpp, displayArea, new RectangleF(0f, 0f, virtualPanel.ActualSize.Width, virtualPanel.ActualSize.Height));
            virtualPanel.ShowInDisplayArea = true;
        }

        private string controlStyle = "";
        private System.Windows.Forms.Padding border = new System.Windows.Forms.Padding(0);
        private System.Windows.Forms.ButtonBorderStyle lborderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
        private bool autoScrollBar = true;
    }
}
