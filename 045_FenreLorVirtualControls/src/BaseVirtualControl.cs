/*
 * Defines the base of lightweight controls that are drawn onto a MetroCanvas rather than being
 * real windows. Layout, look and state are stored as WPF dependency properties so they can be
 * data-bound through SetBinding, and most CLR setters then call Invalidate, which repaints only
 * the rectangle where the control was last drawn. The canvas drives drawing by calling OnDraw with
 * the current scroll rectangle and the parent panel's area; OnDraw records where the control lands
 * in canvas and screen coordinates, then paints background and border. Click handling goes through
 * the canvas: a control with a ClickAction is entered in the canvas's shared Click list when its
 * Canvas is set, and is taken out again on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using FenreLor.Controls;
using FenreLor.Themes;

namespace FenreLor.VirtualControls
{
    /// <summary>
    /// 虚拟控件基类
    /// </summary>
    public class BaseVirtualControl : DependencyObject, IDisposable
    {
        /// <summary>
        /// 虚拟控件的圆度
        /// </summary>
        public static DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(int), typeof(BaseVirtualControl),
                new PropertyMetadata(0));
        /// <summary>
        /// 边距属性
        /// </summary>
        public static DependencyProperty PaddingProperty =
            DependencyProperty.Register("Padding", typeof(Padding), typeof(BaseVirtualControl),
                new PropertyMetadata(new Padding(0)));
        /// <summary>
        /// 边框属性
        /// </summary>
        public static DependencyProperty BorderProperty =
            DependencyProperty.Register("Border", typeof(Padding), typeof(BaseVirtualControl),
                new PropertyMetadata(new Padding(0)));
        /// <summary>
        /// 外边距属性
        /// </summary>
        public static DependencyProperty MarginProperty =
            DependencyProperty.Register("Margin", typeof(Padding), typeof(BaseVirtualControl),
                new PropertyMetadata(new Padding(0)));
        /// <summary>
        /// 自动调节大小属性
        /// </summary>
        public static DependencyProperty AutoSizeProperty =
            DependencyProperty.Register("AutoSize", typeof(bool), typeof(BaseVirtualControl),
                new PropertyMetadata(false));
        /// <summary>
        /// 自动调节模式属性
        /// </summary>
        public static DependencyProperty AutoSizeModeProperty =
            DependencyProperty.Register("AutoSizeMode", typeof(AutoSizeMode), typeof(BaseVirtualControl),
                new PropertyMetadata(AutoSizeMode.GrowOnly));
        /// <summary>
        /// 锚点属性
        /// </summary>
        public static DependencyProperty AnchorProperty =
            DependencyProperty.Register("Anchor", typeof(AnchorStyles), typeof(BaseVirtualControl),
                new PropertyMetadata(AnchorStyles.None));
        /// <summary>
        /// 最小尺寸
        /// </summary>
        public static DependencyProperty MinSizeProperty =
            DependencyProperty.Register("MinSize", typeof(SizeF), typeof(BaseVirtualControl),
                new PropertyMetadata(SizeF.Empty));
        /// <summary>
        /// 最大尺寸
        /// </summary>
        public static DependencyProperty MaxSizeProperty =
            DependencyProperty.Register("MaxSize", typeof(SizeF), typeof(BaseVirtualControl),
                new PropertyMetadata(SizeF.Empty));
        /// <summary>
        /// X或者宽度的绘制比
        /// </summary>
        public static DependencyProperty XOrWidthDrawRatioProperty =
            DependencyProperty.Register("XOrWidthDrawRatio", typeof(float), typeof(BaseVirtualControl),
                new PropertyMetadata(1f));
        /// <summary>
        /// Y或者高度的绘制比
        /// </summary>
        public static DependencyProperty YOrHeigthDrawRatioProperty =
            DependencyProperty.Register("YOrHeigthDrawRatio", typeof(float), typeof(BaseVirtualControl),
                new PropertyMetadata(1f));
        /// <summary>
        /// 实际尺寸属性
        /// </summary>
        public static DependencyProperty ActualSizeProperty =
            DependencyProperty.Register("ActualSize", typeof(SizeF), typeof(BaseVirtualControl),
                new PropertyMetadata(SizeF.Empty));
        /// <summary>
        /// 大小属性
        /// </summary>
        public static DependencyProperty SizeProperty =
            DependencyProperty.Register("Size", typeof(SizeF), typeof(BaseVirtualControl),
                new PropertyMetadata(SizeF.Empty));
        /// <summary>
        /// 坐标属性
        /// </summary>
        public static DependencyProperty LocationProperty =
            DependencyProperty.Register("Location", typeof(PointF), typeof(BaseVirtualControl),
                new PropertyMetadata(new PointF()));
        /// <summary>
        /// 名称属性
        /// </summary>
        public static DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(BaseVirtualControl),
                new PropertyMetadata(""));
        /// <summary>
        /// 启用属性
        /// </summary>
        public static DependencyProperty EnabledProperty =
            DependencyProperty.Register("Enabled", typeof(bool), typeof(BaseVirtualControl),
                new PropertyMetadata(true));
        /// <summary>
        /// 风格属性
        /// </summary>
        public static DependencyProperty StyleProperty =
            DependencyProperty.Register("Style", typeof(string), typeof(BaseVirtualControl),
                new PropertyMetadata(""));

        /// <summary>
        /// 透明背景属性
        /// </summary>
        public static DependencyProperty TransparentBackgroudProperty =
            DependencyProperty.Register("TransparentBackgroud", typeof(bool), typeof(BaseVirtualControl),
                new PropertyMetadata(false));

        protected SizeF size = SizeF.Empty;

        /// <summary>
        /// Backing value for Depth, kept as a plain field rather than a dependency property, so
        /// setting it neither triggers a repaint nor can be bound.
        /// </summary>
        private int depth = 0;

        /// <summary>
        /// 虚拟控件的圆度
        /// </summary>
        public int Radius
        {
            get
            {
                return (int)GetValue(RadiusProperty);
            }
            set
            {
                // Each setter of a drawn property stores the value and then requests a repaint of
                // the area last drawn; before the first OnDraw that area is empty, so nothing is
                // repainted yet.
                SetValue(RadiusProperty, value);
                Invalidate();
            }
        }

        /// <summary>
        /// 边框
        /// </summary>
        public Padding Border
        {
            get
            {
                return (Padding)GetValue(BorderProperty);
            }
            set
            {
                SetValue(BorderProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 间距
        /// </summary>
        public Padding Padding
        {
            get
            {
                return (Padding)GetValue(PaddingProperty);
            }
            set
            {
                SetValue(PaddingProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 外边距
        /// </summary>
        public Padding Margin
        {
            get
            {
                return (Padding)GetValue(MarginProperty);
            }
            set
            {
                SetValue(MarginProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 自动调节大小
        /// </summary>
        public bool AutoSize
        {
            get
            {
                return (bool)GetValue(AutoSizeProperty);
            }
            set
            {
                SetValue(AutoSizeProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 自动调节大小模式
        /// </summary>
        public AutoSizeMode AutoSizeMode
        {
            get
            {
                return (AutoSizeMode)GetValue(AutoSizeModeProperty);
            }
            set
            {
                SetValue(AutoSizeModeProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 定位点
        /// </summary>
        public AnchorStyles Anchor
        {
            get
            {
                return (AnchorStyles)GetValue(AnchorProperty);
            }
            set
            {
                SetValue(AnchorProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 最小尺寸
        /// </summary>
        public SizeF MinSize
        {
            get
            {
                return (SizeF)GetValue(MinSizeProperty);
            }
            set
            {
                SetValue(MinSizeProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 最大尺寸
        /// </summary>
        public SizeF MaxSize
        {
            get
            {
                return (SizeF)GetValue(MaxSizeProperty);
            }
            set
            {
                SetValue(MaxSizeProperty, value);
            }
        }
        /// <summary>
        /// 实际尺寸,决定了UI绘制的真实大小，不推荐外部改变，仅用于内部实现
        /// </summary>
        public SizeF ActualSize
        {
            get
            {
                return (SizeF)GetValue(ActualSizeProperty);
            }
            // Only code inside this assembly, such as panel measuring, can set the drawn size
            // directly; outside code changes it through Size, Width or Height.
            internal set
            {
                SetValue(ActualSizeProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 大小
        /// </summary>
        public SizeF Size
        {
            get
            {
                return (SizeF)GetValue(SizeProperty);
            }
            set
            {
                // Setting Size writes both the requested size and the drawn size, so a control
                // with no measuring logic draws at exactly the size given; a later OnMeasure may
                // still change ActualSize without touching Size.
                SetValue(SizeProperty, value);
                SetValue(ActualSizeProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 坐标
        /// </summary>
        public PointF Location
        {
            get
            {
                return (PointF)GetValue(LocationProperty);
            }
            set
            {
                SetValue(LocationProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return (string)GetValue(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 启用
        /// </summary>
        public bool Enabled
        {
            get
            {
                return (bool)GetValue(EnabledProperty);
            }
            set
            {
                SetValue(EnabledProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 透明背景
        /// </summary>
        public bool TransparentBackgroud
        {
            get
            {
                return (bool)GetValue(TransparentBackgroudProperty);
            }
            set
            {
                SetValue(TransparentBackgroudProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 风格
        /// </summary>
        public string Style
        {
            get
            {
                return (string)GetValue(StyleProperty);
            }
            set
            {
                SetValue(StyleProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// X或者宽度的绘制比
        /// </summary>
        public float XOrWidthDrawRatio
        {
            get
            {
                return (float)GetValue(XOrWidthDrawRatioProperty);
            }
            set
            {
                SetValue(XOrWidthDrawRatioProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// Y或者高度的绘制比
        /// </summary>
        public float YOrHeigthDrawRatio
        {
            get
            {
                return (float)GetValue(YOrHeigthDrawRatioProperty);
            }
            set
            {
                SetValue(YOrHeigthDrawRatioProperty, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 虚拟控件的宽度属性,等同于ClientRectangle.Width,可以不使用该属性
        /// </summary>
        public float Width
        {
            get
            {
                return ActualSize.Width;
            }
            set
            {
                // Rebuilds the drawn size from the new width and the current height; the
                // ActualSize setter performs the repaint.
                ActualSize = new SizeF(value, Height);
            }
        }
        /// <summary>
        /// 虚拟控件的宽度高度属性,等同于ClientRectangle.Height,可以不使用该属性
        /// </summary>
        public float Height
        {
            get
            {
                return ActualSize.Height;
            }
            set
            {
                ActualSize = new SizeF(Width, value);
                Invalidate();
            }
        }
        /// <summary>
        /// 虚拟控件所在行编号,最顶行编号为0,由虚拟面板决定，无需自行设置
        /// </summary>
        public int RowIndex
        {
            get;
            set;
        }
        /// <summary>
        /// 虚拟控件所处深度
        /// </summary>
        public int Depth
        {
            get
            {
                return depth;
            }
            set
            {
                depth = value;
                SetParentDepth(Parent, value);
            }
        }
        /// <summary>
        /// Walks up the parent chain so each panel ends deeper than everything it contains. The
        /// depth grows by one per level, and an ancestor is raised only when it is lower. For
        /// example, setting a control's Depth to 2 raises its panel to 3 if lower, and that panel's
        /// parent to 4. Raising a panel's Depth runs this same walk from that panel too, and the
        /// walk continues upward even when an ancestor needed no change. Canvas click dispatch
        /// visits lower depths first, so controls are tried before the panels holding them.
        /// </summary>
        private void SetParentDepth(VirtualPanel parent, int depth)
        {
            // The top panel has no parent, which ends the recursion.
            if (parent == null) return;
            depth++;//虚拟面板深度比它管理的虚拟控件大1
            if (parent.Depth < depth) parent.Depth = depth;
            SetParentDepth(parent.Parent, depth);
        }
        /// <summary>
        /// 虚拟控件父面板
        /// </summary>
        public virtual VirtualPanel Parent
        {
            get;
            protected internal set;
        }
        /// <summary>
        /// 虚拟控件载体,无需独立访问该属性
        /// </summary>
        public virtual MetroCanvas Canvas
        {
            get
            {
                return canvas;
            }
            // Registration with the canvas happens only if ClickAction is already set at this
            // moment; a ClickAction assigned after Canvas is not registered until ListenClick is
            // called again.
            protected internal set
            {
                canvas = value;
                ListenClick();
            }
        }
        /// <summary>
        /// 虚拟控件在载体上绘制区域，无需独立访问该属性
        /// </summary>
        protected internal RectangleF ClientRectangleInCanvas
        {
            // Both this rectangle and DisplayVirtualRectangle are filled in by OnDraw, so they
            // stay empty until the control has been drawn once.
            get;
            set;
        }
        /// <summary>
        /// 虚拟控件在显示区域绘制区域，无需独立访问该属性
        /// </summary>
        protected internal RectangleF DisplayVirtualRectangle
        {
            get;
            set;
        }

        /// <summary>
        /// 虚拟面板测量并排列子虚拟控件尺寸方法
        /// </summary>
        protected internal virtual void OnMeasure(SizeF size, VirtualPanelLayoutMode layoutMode)
        {

        }

        /// <summary>
        /// 利用最小尺寸和最大尺寸限制尺寸范围
        /// </summary>
        /// <param name="measureSize"></param>
        /// <returns></returns>
        protected virtual SizeF LimitSizeInMinMaxRange(SizeF measureSize)
        {
            // Minimums are applied first and maximums last, so when a maximum is smaller than the
            // minimum the maximum wins. A maximum of 0 on an axis means no upper limit, and the
            // default empty MinSize raises nothing that is already non-negative. Example: a
            // measured size of 50x200 with MinSize 80x0 and MaxSize 0x150 gives 80x150.
            var width = measureSize.Width;
            var height = measureSize.Height;
            if (MinSize.Width > width)
            {
                width = MinSize.Width;
            }
            if (MinSize.Height > height)
            {
                height = MinSize.Height;
            }
            if (MaxSize.Width > 0 && MaxSize.Width < width)
            {
                width = MaxSize.Width;
            }
            if (MaxSize.Height > 0 && MaxSize.Height < height)
            {
                height = MaxSize.Height;
            }
            return new SizeF(width, height);
        }
        /// <summary>
        /// 设置绑定
        /// </summary>
        /// <param name="dp"></param>
        /// <param name="binding"></param>
        /// <returns></returns>
        public BindingExpressionBase SetBinding(DependencyProperty dp, BindingBase binding)
        {
            // Binding works because the class derives from DependencyObject; the binding engine
            // writes through SetValue, not through the CLR setters, so a bound update does not run
            // their Invalidate call.
            return BindingOperations.SetBinding(this, dp, binding);
        }
        /// <summary>
        /// 清除绑定
        /// </summary>
        /// <param name="dp"></param>
        public void ClearBinding(DependencyProperty dp)
        {
            BindingOperations.ClearBinding(this, dp);
        }
        /// <summary>
        /// 获取位置矩形
        /// </summary>
        /// <returns></returns>
        public RectangleF GetClientRectangle()
        {
            // Uses the location in the parent panel's coordinates, not scrolled screen
            // coordinates; OnDraw performs that conversion.
            return new RectangleF(Location, ActualSize);
        }
        /// <summary>
        /// 获取包含边距的实际高度
        /// </summary>
        /// <returns></returns>
        public virtual float GetActualHeightWithMargin()
        {
            // Adds both vertical margins to the drawn height; for example margin top 4, bottom 6
            // and height 30 give 40.
            return Margin.Top + Margin.Bottom + ActualSize.Height;
        }
        /// <summary>
        /// 获取包含边距的实际宽度
        /// </summary>
        /// <returns></returns>
        public virtual float GetActualWidthWithMargin()
        {
            // Horizontal counterpart: left and right margins plus the drawn width.
            return Margin.Left + Margin.Right + ActualSize.Width;
        }
        /// <summary>
        /// 重绘当前控件
        /// </summary>
        /// <param name="enableUpdate">是否同时执行更新，否则异步</param>
        public void Invalidate(bool enableUpdate = false)
        {
            // Repaints the area where the control was last drawn, rounded to whole pixels; because
            // the area is recorded in OnDraw, a change made before the first draw or after the
            // control scrolls away targets the old position.
            Invalidate(Rectangle.Round(DisplayVirtualRectangle), enableUpdate);
        }
        /// <summary>
        /// 重绘指定区域
        /// </summary>
        /// <param name="rc"></param>
        /// <param name="enableUpdate">是否同时执行更新，否则异步</param>
        public void Invalidate(Rectangle rc, bool enableUpdate = false)
        {
            // Nothing happens when the area is empty, no canvas is attached, or the area lies
            // entirely outside the canvas's client area.
            if (!rc.IsEmpty && Canvas != null && Canvas.ClientRectangle.IntersectsWith(rc))
            {
                if (enableUpdate)
                {
                    // With enableUpdate, Update first forces any already pending paint to run
                    // synchronously; the new area is then only queued for the next paint.
                    Canvas.Update();
                }
                Canvas.Invalidate(Rectangle.Round(rc));
            }
        }

        /// <summary>
        /// Only controls with this flag set receive canvas clicks; the canvas sets it on the root
        /// panel after each draw.
        /// </summary>
        public bool ShowInDisplayArea { get; internal set; }

        /// <summary>
        /// 鼠标单击行为
        /// </summary>
        /// <param name="e"></param>
        public virtual bool OnClick(EventArgs e)
        {
            // The return value tells the canvas whether to keep dispatching: running the
            // ClickAction returns false and stops the click here, while a control with no action
            // returns true so the next control under the pointer, and finally the canvas's own
            // Click event, gets it.
            if (ClickAction != null)
            {
                ClickAction();
                return false;
            }
            return true;
        }

        /// <summary>
        /// 单击执行行为
        /// </summary>
        public Action ClickAction = null;

        /// <summary>
        /// Adds this control once to the canvas's shared Click list, creating the list on first
        /// use; the Contains check keeps repeated calls from adding duplicates. Nothing is
        /// registered unless both a ClickAction and a canvas are present. The lock is taken on the
        /// dictionary object itself, the same object RemoveListenClick locks.
        /// </summary>
        public void ListenClick()
        {            
            if (ClickAction != null && canvas != null)
            {
                lock (canvas.VirtualControlEvents)
                {
                    if (!canvas.VirtualControlEvents.ContainsKey("Click"))
                    {
                        canvas.VirtualControlEvents.Add("Click", new List<BaseVirtualControl>());
                    }
                    if (!canvas.VirtualControlEvents["Click"].Contains(this))
                        canvas.VirtualControlEvents["Click"].Add(this);
                }
            }
            
        }
        
        /// <summary>
        /// A control that was never registered is simply not found by List.Remove; without a canvas
        /// there is no list to leave.
        /// </summary>
        public virtual void RemoveListenClick()
        {
            if (canvas == null) return;
            lock (canvas.VirtualControlEvents)
            {
                if (canvas.VirtualControlEvents.ContainsKey("Click"))
                {
                    canvas.VirtualControlEvents["Click"].Remove(this);
                }
            }
        }

        /// <summary>
        /// 绘制控件
        /// </summary>
        /// <param name="graphics">绘制目标画布的图形对象</param>
        /// <param name="scrollDisplayArea">显示区域</param>
        /// <param name="panelArea">虚拟面板区域</param>
        public virtual void OnDraw(DevAge.Drawing.GraphicsCache graphics, RectangleF scrollDisplayArea, RectangleF panelArea)
        {
            // Two rectangles are derived from the location in the panel: the screen rectangle
            // subtracts the scroll offset and adds the panel's origin, while the canvas rectangle
            // only adds the origin. Example: Location (100,50), scroll (0,30) and panel at (10,10)
            // give screen (110,30) and canvas (110,60), both keeping the size. Invalidate and the
            // canvas's click hit test both use the screen rectangle.
            var clientRectangle = GetClientRectangle();
            DisplayVirtualRectangle = new RectangleF(clientRectangle.X -
                scrollDisplayArea.X + panelArea.X, clientRectangle.Y - scrollDisplayArea.Y + panelArea.Y,
                clientRectangle.Width, clientRectangle.Height);
            ClientRectangleInCanvas = new RectangleF(clientRectangle.X +
                panelArea.X, clientRectangle.Y + panelArea.Y,
                clientRectangle.Width, clientRectangle.Height);
            // The background is filled before the border so the outline stays visible on top of
            // it.
            OnPaintBackground(graphics, DisplayVirtualRectangle);
            OnPaintBorder(graphics, DisplayVirtualRectangle);
        }

        /// <summary>
        /// 控件载体
        /// </summary>
        private MetroCanvas canvas = null;
        /// <summary>
        /// Disposevalue
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// 绘制虚拟背景
        /// </summary>
        /// <param name="graphics">绘制目标画布的图形对象</param>
        /// <param name="area">绘制区域</param>
        protected virtual void OnPaintBackground(DevAge.Drawing.GraphicsCache graphics, RectangleF area)
        {
            // A transparent control paints no fill, leaving whatever was drawn beneath. Otherwise
            // the theme colour for the control's Style is picked by Enabled, with
            // Control.DefaultBackColor passed as the fallback, and filled in a rounded path of the
            // given Radius.
            if (!TransparentBackgroud)//不是透明的
            {
                Color backColor;
                if (Enabled)
                {
                    backColor = ThemeManager.GetColor("BackColor", Style, Control.DefaultBackColor);
                }
                else
                {
                    backColor = ThemeManager.GetColor("BackColor.Disabled", Style, Control.DefaultBackColor);
                }
                var path = GraphicsPathHelper.CreateRoundPath(Rectangle.Round(area), Radius);
                var brush = graphics.BrushsCache.GetBrush(backColor);
                graphics.Graphics.FillPath(brush, path);
            }
        }

        /// <summary>
        /// 绘制虚拟边框
        /// </summary>
        /// <param name="graphics">绘制目标画布的图形对象</param>
        /// <param name="area">绘制区域</param>
        protected virtual void OnPaintBorder(DevAge.Drawing.GraphicsCache graphics, RectangleF area)
        {
            // Unlike the background, the border is always drawn. Its colour key is picked by
            // Enabled in the same way, and the path is built from Radius plus the Border padding,
            // then stroked with a solid 1-pixel pen taken from the cache.
            Color borderColor;
            if (Enabled)
            {
                borderColor = ThemeManager.GetColor("BorderColor", Style, Control.DefaultBackColor);
            }
            else
            {
                borderColor = ThemeManager.GetColor("BorderColor.Disabled", Style, Control.DefaultBackColor);
            }
            var path = GraphicsPathHelper.CreateRoundPath(Rectangle.Round(area), Radius, Border);
            var pen = graphics.PensCache.GetPen(borderColor, 1f, System.Drawing.Drawing2D.DashStyle.Solid);
            graphics.Graphics.DrawPath(pen, path);
        }

        /// <summary>
        /// 绘制虚拟文字
        /// </summary>
        /// <param name="graphics">绘制目标画布的图形对象</param>
        /// <param name="area">绘制区域</param>
        /// <param name="text">显示文字</param>
        /// <param name="font">字体</param>
        /// <param name="fontColor">字体颜色</param>
        /// <param name="textFormatFlags">文字格式</param>
        protected virtual void OnPaintText(DevAge.Drawing.GraphicsCache graphics, RectangleF area, string text,
            Font font, Color fontColor, TextFormatFlags textFormatFlags)
        {
            // Text goes through GDI TextRenderer into the area rounded to whole pixels; the flags
            // decide alignment, wrapping and clipping.
            TextRenderer.DrawText(graphics.Graphics, text, font, Rectangle.Round(area), fontColor, textFormatFlags);
        }

        protected virtual void OnPaintImage(DevAge.Drawing.GraphicsCache graphics, RectangleF area,
            Image image, ImageLayout backgroundImageLayout)
        {
            // A null image draws nothing.
            if (image != null)
            {
                var recta = Rectangle.Round(area);
                ImageHelper.DrawImage(graphics.Graphics, image, backgroundImageLayout, recta, recta);
            }
        }

        #region IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes repeated calls no-ops. The click registration is
            // removed whether or not disposing is true, so the canvas's Click list stops holding
            // this control.
            if (!disposedValue)
            {
                if (disposing)
                {
                }
                RemoveListenClick();
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入"Dispose(bool disposing)"方法中
            Dispose(true);
        }
        #endregion        
    }
}
