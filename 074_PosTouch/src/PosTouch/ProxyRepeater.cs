/*
 * Hosts a PosBar.Repeater that is not itself on screen: the proxy paints the repeater's child
 * controls into a bitmap cache, scrolled vertically by ScrollValue, and forwards clicks and hover
 * tooltips to the child under the pointer. Dragging, flinging, the wheel and ScrollUp/ScrollDown
 * all write ScrollValue, which clamps the value, expires the cache and repaints. Timed behaviour
 * runs through a private Scheduler on a 50 ms WinForms timer: fling deceleration, page animation,
 * scroll-bar hiding and hover detection. Each of these works carries a tag, and a new work with
 * the same tag replaces the old one only if the old one's OnCancel agrees. The cache is rebuilt
 * lazily on paint: background, the children that are in view, then a scroll bar for a short time
 * after each scroll.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PosBar;
using System.Reflection;
using System.Drawing.Imaging;
using System.Collections.Generic;

namespace PosTouch
{
    public class ProxyRepeater : Control, IProxyControl
    {
        #region Static Parts

        /// <summary>
        /// Tried in order for each child that does not draw itself; the first drawable that returns
        /// true ends the search, so order decides which one wins.
        /// </summary>
        private static readonly IControlDrawable[] controlDrawables = new IControlDrawable[] {
            new LabelDrawable(), new RepeaterItemDrawable(), new PushButtonDrawable(), new CheckBoxDrawable(),
        };

        private static readonly MethodInfo onClickMethodInfo;
        private static readonly MethodInfo onMouseClickMethodInfo;

        /// <summary>
        /// OnClick and OnMouseClick are protected members of Control. The children are never hosted
        /// as real windows, so their click handlers are reached through reflection, and the lookup
        /// happens once per process.
        /// </summary>
        static ProxyRepeater()
        {
            Type type = typeof(Control);
            onClickMethodInfo = type.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
            onMouseClickMethodInfo = type.GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
        }

        #endregion

        /// <summary>
        /// Starts expired so the first paint fills the cache.
        /// </summary>
        private bool cacheIsExpired = true;

        private PosBar.Repeater instance;
        private Bitmap cache;
        private Scheduler scheduler;

        private int scrollStartTicks = 0;
        /// <summary>
        /// The value -1 in scrollStartPoint and mouseStartPoint means no press is being tracked,
        /// which OnMouseMove uses to choose between drag handling and hover handling.
        /// </summary>
        private int scrollStartPoint = -1;
        private int mouseStartPoint = -1;
        private int mouseStartTicks = 0;
        private bool isMouseMoving = false;
        /// <summary>
        /// Zero means the proxy has never force-painted; NewTicks keeps real timestamps away from
        /// zero.
        /// </summary>
        private int lastForcePaintTicks = 0;

        public ProxyRepeater(PosBar.Repeater instance)
        {
            // This style is required before a Transparent BackColor is accepted. A zero-alpha
            // BackColor makes CheckPaintCache fall back to the repeater's own colour.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            this.instance = instance;

            // Create scheduler
            scheduler = new Scheduler();

            // Init properties
            BackColor = Color.Transparent;

            // This action is handed to each virtual child as CacheExpiredHandler in DrawControl,
            // so a child can request a redraw of the proxy.
            refreshCacheAction = new Action(() => ResetCache());
        }

        private const Int32 WM_TABLET_DEFBASE = 0x02C0;
        private const Int32 WM_TABLET_QUERYSYSTEMGESTURESTATUS = WM_TABLET_DEFBASE + 12;
        private const Int32 TABLET_DISABLE_FLICKS = 0x10000; //turns off visual feedback for flick gestures

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                // The message is answered here and base.WndProc is skipped, so the default reply
                // never replaces this result.
                case WM_TABLET_QUERYSYSTEMGESTURESTATUS:
                    m.Result = (IntPtr)(TABLET_DISABLE_FLICKS);
                    return;
            }

            base.WndProc(ref m);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // isMouseMoving is cleared only in OnMouseDown, so a press that turned into a drag
            // produces no click on a child.
            if (isMouseMoving)
                return;

            int relativeX = 0;
            int relativeY = 0;
            // Adding scrollValue turns view coordinates into repeater content coordinates, since
            // children are laid out over the full unscrolled height.
            Control control = FindControl(ControlEventType.Click, e.X, e.Y + scrollValue, ref relativeX, ref relativeY);
            if (control != null)
            {
                // The child receives coordinates relative to its own bounds, as FindControl
                // computed them.
                var eventArgs = new MouseEventArgs(e.Button, e.Clicks, relativeX, relativeY, e.Delta);
                onClickMethodInfo.Invoke(control, new object[] { eventArgs });
                onMouseClickMethodInfo.Invoke(control, new object[] { eventArgs });
                // The click may change how the child looks, so the whole cache is redrawn.
                ResetCache();

                // Check context menu
                if (e.Button == MouseButtons.Right)
                {
                    // The search walks from the clicked child up through its parents and stops at
                    // the first one whose ContextMenu has items; the menu is shown at the click
                    // point on this proxy.
                    Control contextControl = control;
                    do
                    {
                        if ((contextControl.ContextMenu != null) && (contextControl.ContextMenu.MenuItems != null) && (contextControl.ContextMenu.MenuItems.Count > 0))
                            break;
                        contextControl = contextControl.Parent;
                    } while (contextControl != null);

                    if (contextControl != null)
                        contextControl.ContextMenu.Show(this, e.Location);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            mouseStartPoint = e.Y;
            mouseStartTicks = Environment.TickCount;
            scrollStartPoint = scrollValue;
            isMouseMoving = false;

            // A new press stops any fling or page animation still running; "Scroll" is the same
            // tag as TAG_Scroll.
            scheduler.RemoveWork("Scroll");
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (isMouseMoving)
            {
                var duration = Environment.TickCount - mouseStartTicks;
                // Only a quick release (2 to 299 ms from press to release) starts a fling. For
                // example, a 60 px drag in 120 ms gives 0.5 px/ms.
                if (duration > 1 && duration < 300)
                {
                    var moveDistance = e.Y - mouseStartPoint;
                    var speed = (float)moveDistance / (float)duration;

                    SlideScrollWork work = new SlideScrollWork(this, speed);
                    scheduler.AddWork(work);
                }
            }

            // Ends drag tracking but leaves isMouseMoving set until the next press, which
            // OnMouseClick relies on.
            mouseStartPoint = -1;
            scrollStartPoint = -1;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (!isMouseMoving && mouseStartPoint >= 0 && scrollStartPoint >= 0)
            {
                var moveDistance = e.Y - mouseStartPoint;
                // Up to 10 px of movement either way still counts as a tap; beyond that the press
                // becomes a drag.
                if (moveDistance < -10 || moveDistance > 10)
                    isMouseMoving = true;
            }
            if (isMouseMoving && mouseStartPoint >= 0 && scrollStartPoint >= 0)
                ScrollValue = scrollStartPoint + mouseStartPoint - e.Y;

            // Hover tracking runs only when no press is tracked. Each move refreshes the single
            // hover work's location and time, so a tooltip appears only after the pointer has
            // stayed still for 700 ms.
            if (mouseStartPoint < 0)
            {
                MouseHoverWork work = scheduler.GetWork(BaseScheduleWork.TAG_MouseHover) as MouseHoverWork;
                if (work == null)
                {
                    work = new MouseHoverWork(this);
                    work.SetLastLocation(e.X, e.Y);
                    scheduler.AddWork(work);
                }
                else
                {
                    work.SetLastLocation(e.X, e.Y);
                }
            }
        }

        private void OnItemMouseHover(Point location)
        {
            // A hover within 5 px of the point where the current tooltip was shown is ignored, so
            // the tooltip is not shown again while the pointer stays there.
            if (location.X >= lastToolTipLocation.X - 5
                && location.X <= lastToolTipLocation.X + 5
                && location.Y >= lastToolTipLocation.Y - 5
                && location.Y <= lastToolTipLocation.Y + 5)
                return;

            int relativeX = 0;
            int relativeY = 0;
            Control control = FindControl(ControlEventType.MouseOver, location.X, location.Y + scrollValue, ref relativeX, ref relativeY);
            ToolTip toolTip = null;
            string title = null;
            // The search walks from the hovered child up through its parents to the first virtual
            // control that has both a tooltip and a non-empty title.
            while (control != null)
            {
                IVritualControl v = control as IVritualControl;
                if (v != null && v != null && v.VToolTip != null && !string.IsNullOrEmpty(v.VToolTipTitle))
                {
                    toolTip = v.VToolTip;
                    title = v.VToolTipTitle;
                    break;
                }

                control = control.Parent;
            }

            if (toolTip != null)
            {
                toolTip.IsBalloon = false;
                toolTip.Show(title, this, location.X + 10, location.Y + 10);
                toolTipControl = toolTip;
                lastToolTipLocation = location;
            }
            else
            {
                if (toolTipControl != null)
                {
                    toolTipControl.Hide(this);
                    toolTipControl.RemoveAll();
                    toolTipControl = null;
                    // (-100, -100) lies far outside the control, so the next hover is never caught
                    // by the 5 px check.
                    lastToolTipLocation = new Point(-100, -100);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (toolTipControl != null)
            {
                toolTipControl.Hide(this);
                toolTipControl.RemoveAll();
                toolTipControl = null;
                lastToolTipLocation = new Point(-100, -100);
            }

            // Also cancels any pending hover so no tooltip appears after the pointer has left.
            scheduler.RemoveWork(BaseScheduleWork.TAG_MouseHover);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (e.Delta != 0)
                ScrollValue -= e.Delta;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (Width > 0 && Height > 0)
            {
                // A bitmap of the wrong size is dropped so CheckPaintCache creates a new one at
                // the current size; a bitmap of the right size is only marked for redraw.
                if (cache != null && (cache.Width != Width || cache.Height != Height))
                    cache = null;
                else
                    cacheIsExpired = true;
            }
        }

        public void ScrollUp()
        {
            // Animates one view height over 500 ms. The work shares TAG_Scroll with a fling, so it
            // replaces any fling in progress.
            var work = new PageScrollWork(this, true, scrollValue);
            scheduler.AddWork(work);
        }

        public void ScrollDown()
        {
            var work = new PageScrollWork(this, false, scrollValue);
            scheduler.AddWork(work);
        }

        public void ResetCache()
        {
            cacheIsExpired = true;
            Invalidate();
        }

        /// <summary>
        /// Zero is reserved to mean "unset" in scrollStartTicks and lastForcePaintTicks, so a real
        /// reading of 0 is moved to 1.
        /// </summary>
        private int NewTicks()
        {
            int ticks = Environment.TickCount;
            if (ticks == 0) ticks = 1;
            return ticks;
        }

        private int scrollValue;
        public int ScrollValue
        {
            get { return scrollValue; }
            // Clamps to the range 0 to MaxScrollValue. For example, with content 1000 high and
            // view 300, setting 900 gives 700, and setting -5 gives 0.
            set
            {
                int newValue = value;
                if (newValue < 0)
                    newValue = 0;
                else
                {
                    if (Height >= instance.Height)
                        newValue = 0;
                    else
                    {
                        if (newValue + Height > instance.Height)
                            newValue = instance.Height - Height;
                    }
                }

                if (scrollValue != newValue)
                {
                    scrollValue = newValue;
                    cacheIsExpired = true;
                    scrollStartTicks = NewTicks();
                    if (scheduler == null)
                        scheduler = new Scheduler();
                    // ScrollBarVisibleWork refuses replacement, so repeated scrolls keep a single
                    // pending hide, which checks the refreshed scrollStartTicks.
                    scheduler.AddWork(new ScrollBarVisibleWork(this));

                    // Force paint if needed to avoid flicks
                    if (lastForcePaintTicks == 0 || Environment.TickCount - lastForcePaintTicks > 100)
                    {
                        DoPaint();
                        lastForcePaintTicks = NewTicks();
                    }
                    else
                        Invalidate();
                }
            }
        }

        public int MaxScrollValue
        {
            get
            {
                if (Height >= instance.Height)
                    return 0;
                else
                    return instance.Height - Height;
            }
        }

        /// <summary>
        /// The top-level repeater is tested with its origin moved to (0, 0), because content
        /// coordinates start at its top-left. Both edges count as inside.
        /// </summary>
        private bool InControl(Control ctr, int x, int y, bool isTopControl)
        {
            Rectangle controlBounds = ctr.GetBounds();
            if (isTopControl)
            {
                controlBounds.X = 0;
                controlBounds.Y = 0;
            }

            return x >= controlBounds.Left && x <= controlBounds.Right && y >= controlBounds.Top && y <= controlBounds.Bottom;
        }

        /// <summary>
        /// Depth-first hit test. startX and startY are the accumulated offset of the parent's
        /// container, and children are tried in collection order, so the first hit wins. A parent
        /// takes the event itself only when no child does and it is not an IControlEventReceiver
        /// that refuses this event type. For example, a child at (20, 40) in the top control hit at
        /// (25, 50) gets relative (5, 10).
        /// </summary>
        private Control FindControl(Control parent, ControlEventType eventType, int startX, int startY, int x, int y, bool isTopControl, ref int relativeX, ref int relativeY)
        {
            Control targetControl = null;
            if (parent.GetVisible() && InControl(parent, x - startX, y - startY, isTopControl))
            {
                int relativeControlX = isTopControl ? 0 : parent.GetLeft();
                int relativeControlY = isTopControl ? 0 : parent.GetTop();

                // The bounds test above used the repeater item itself; its real control's children
                // are what get searched.
                CheckRealControl(ref parent);

                if (parent.Controls.Count > 0)
                {
                    foreach (Control c in parent.Controls)
                    {
                        Control newControl = FindControl(c, eventType, startX + relativeControlX, startY + relativeControlY, x, y, false, ref relativeX, ref relativeY);
                        if (newControl != null)
                        {
                            targetControl = newControl;
                            break;
                        }
                    }
                }

                if (targetControl == null)
                {
                    IControlEventReceiver receiver = parent as IControlEventReceiver;
                    if (receiver == null || receiver.AllowEvent(eventType))
                    {
                        relativeX = x - startX - relativeControlX;
                        relativeY = y - startY - relativeControlY;
                        targetControl = parent;
                    }
                }
            }

            return targetControl;
        }

        private Control FindControl(ControlEventType eventType, int x, int y, ref int relativeX, ref int relativeY)
        {
            return FindControl(instance, eventType, 0, 0, x, y, true, ref relativeX, ref relativeY);
        }

        private void CheckPaintCache()
        {
            if (cache == null && Width > 0 && Height > 0)
            {
                cache = new Bitmap(Width, Height);
                cacheIsExpired = true;
            }

            if (cacheIsExpired && cache != null)
            {
                using (Graphics cacheGraphics = Graphics.FromImage(cache))
                {
                    Color backgroundColor = BackColor;
                    if (backgroundColor.A == 0)
                        backgroundColor = instance.BackColor;
                    if (backgroundColor.A == 0)
                        backgroundColor = Color.White;
                    using (Brush backBrush = new SolidBrush(backgroundColor))
                    {
                        cacheGraphics.FillRectangle(backBrush, 0, 0, cache.Width, cache.Height);
                    }

                    // Despite the names, minX and maxX are the vertical window in content
                    // coordinates. Children that overlap it are drawn shifted up by scrollValue.
                    var minX = scrollValue;
                    var maxX = minX + cache.Height;
                    foreach (Control c in instance.Controls)
                    {
                        if (c.GetBottom() >= minX && c.GetTop() <= maxX)
                            DrawControl(cacheGraphics, c, c.GetLeft(), c.GetTop() - scrollValue);
                    }

                    // The scroll bar is drawn last so that it sits on top of the content.
                    CheckDrawScrollBar(cacheGraphics);
                }

                cacheIsExpired = false;
            }
        }

        private void CheckRealControl(ref Control control)
        {
            if (control is VRepeaterItem)
            {
                VRepeaterItem repeaterItem = (VRepeaterItem)control;
                if (repeaterItem.RealControl != null)
                    control = repeaterItem.RealControl;
            }
        }

        /// <summary>
        /// Fills the background first, then draws the children, then the control's own content over
        /// them. The control's own content comes from IDrawSelfControl if it has one, else from the
        /// first matching drawable, else from its plain text.
        /// </summary>
        private void DrawControl(Graphics g, Control control, int startX, int startY)
        {
            if (control.GetVisible())
            {
                IVritualControl v = control as IVritualControl;
                // The refresh handler is attached only when the child has none yet.
                if (v != null && v.CacheExpiredHandler == null)
                    v.CacheExpiredHandler = refreshCacheAction;

                CheckRealControl(ref control);

                var controlRect = new Rectangle(startX, startY, control.GetWidth(), control.GetHeight());
                using (Brush backgroundBrush = new SolidBrush(control.BackColor))
                {
                    g.FillRectangle(backgroundBrush, controlRect);
                }

                if (control.Controls.Count > 0)
                {
                    foreach (Control c in control.Controls)
                    {
                        DrawControl(g, c, startX + c.GetLeft(), startY + c.GetTop());
                    }
                }

                Rectangle clientArea = controlRect;
                var drawn = false;
                IDrawSelfControl drawSelfControl = control as IDrawSelfControl;
                if (drawSelfControl != null)
                {
                    drawSelfControl.Draw(g, clientArea);
                    drawn = true;
                }

                if (!drawn)
                {
                    foreach (var drawable in controlDrawables)
                    {
                        if (drawable.DrawControl(g, control, clientArea))
                        {
                            drawn = true;
                            break;
                        }
                    }
                }

                if (!drawn)
                {
                    if (!string.IsNullOrEmpty(control.GetText()))
                    {
                        using (Brush foreBrush = new SolidBrush(control.ForeColor))
                        {
                            g.DrawString(control.GetText(), control.Font, foreBrush, clientArea);
                        }
                    }
                }
            }
        }

        private void CheckDrawScrollBar(Graphics g)
        {
            // The bar stays visible for at most 2000 ms after the last scroll.
            // ScrollBarVisibleWork normally clears it after about 1000 ms.
            if (scrollStartTicks != 0)
            {
                if (Environment.TickCount - scrollStartTicks < 2000)
                    DrawScrollBar(g);
                else
                    scrollStartTicks = 0;
            }
        }

        private void DrawScrollBar(Graphics g)
        {
            int repeaterHeight = this.GetHeight();
            int contentHeight = instance.GetHeight();
            if (repeaterHeight < contentHeight)
            {
                // The bar's length is view squared over content, at least 40. For example, view
                // 300 with content 1000 gives 90; at scroll 350, barY = (300 - 90) * 350 / 700 =
                // 105.
                int barHeight = (int)((float)(repeaterHeight * repeaterHeight) / (float)contentHeight);
                if (barHeight < 40)
                    barHeight = 40;
                int barWidth = 5;
                int halfBarWidth = barWidth / 2;
                int barY = (int)((float)(repeaterHeight - barHeight) * (float)scrollValue / (contentHeight - repeaterHeight));
                int barX = this.GetWidth() - barWidth - 1;
                Color barColor = Color.FromArgb(128, Color.Gray);
                using (Brush barBrush = new SolidBrush(barColor))
                {
                    using (Pen barPen = new Pen(barBrush, barWidth))
                    {
                        // A 5 px pen is drawn 2 px in from the bar's left edge, and the line is
                        // trimmed by 5 px at both ends.
                        g.DrawLine(barPen, new Point(barX + halfBarWidth, barY + barWidth), new Point(barX + halfBarWidth, barY + barHeight - barWidth));
                    }
                }
            }
        }

        private void DoPaint()
        {
            // Draws straight to the screen instead of waiting for WM_PAINT, so scrolling is seen
            // at once.
            using (var g = this.CreateGraphics())
            {
                InnerPaint(g);
            }
        }

        private void InnerPaint(Graphics g)
        {
            CheckPaintCache();
            if (cache != null)
                g.DrawImage(cache, 0, 0);
        }

        /// <summary>
        /// Left empty so the background is not erased before the cached bitmap, which covers the
        /// whole client area, is drawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Width > 0 && Height > 0)
            {
                InnerPaint(e.Graphics);
            }

            base.OnPaint(e);
        }

        #region Schedule

        private class BaseScheduleWork
        {
            private ProxyRepeater instance;
            public const string TAG_Scroll = "Scroll";
            public const string TAG_ScrollBarVisible = "ScrollBarVisible";
            public const string TAG_MouseHover = "MouseHover";

            public BaseScheduleWork(ProxyRepeater instance)
            {
                this.instance = instance;
            }

            public ProxyRepeater Instance
            {
                get { return instance; }
            }

            /// <summary>
            /// Once the proxy has lost its handle or been disposed, each work returns false and the
            /// scheduler drops it.
            /// </summary>
            public bool IsInstanceValid
            {
                get { return instance != null && instance.IsHandleCreated && !instance.IsDisposed; }
            }
        }

        private class ScrollBarVisibleWork : BaseScheduleWork, IScheduleWork
        {
            public ScrollBarVisibleWork(ProxyRepeater instance)
                : base(instance)
            {
            }

            public string Tag
            {
                get { return TAG_ScrollBarVisible; }
            }

            /// <summary>
            /// Returning false keeps the existing work, so a new one with the same tag is
            /// discarded.
            /// </summary>
            public bool OnCancel(IScheduleWork newWork)
            {
                return false;
            }

            public bool OnExecute()
            {
                if (!IsInstanceValid)
                    return false;

                // After 1000 ms without a scroll the work clears the scroll timestamp and repaints
                // so the bar disappears, then ends. Until then it stays scheduled.
                if (Instance.scrollStartTicks != 0
                    && Environment.TickCount - Instance.scrollStartTicks > 1000)
                {
                    Instance.cacheIsExpired = true;
                    Instance.scrollStartTicks = 0;
                    Instance.DoPaint();
                    return false;
                }
                else
                    return true;
            }
        }

        private class MouseHoverWork : BaseScheduleWork, IScheduleWork
        {
            private int lastTicks;
            private Point lastLocation;

            public MouseHoverWork(ProxyRepeater instance)
                : base(instance)
            {
            }

            public string Tag
            {
                get { return TAG_MouseHover; }
            }

            public bool OnCancel(IScheduleWork newWork)
            {
                return true;
            }

            public void SetLastLocation(int x, int y)
            {
                lastLocation = new Point(x, y);
                lastTicks = Environment.TickCount;
            }

            public bool OnExecute()
            {
                if (!IsInstanceValid)
                    return false;

                // Fires once, after 700 ms since the last SetLastLocation, then ends.
                if (Environment.TickCount - lastTicks > 700)
                {
                    Instance.OnItemMouseHover(lastLocation);
                    return false;
                }
                else
                    return true;
            }
        }

        private class SlideScrollWork : BaseScheduleWork, IScheduleWork
        {
            private int lastTicks;
            private int lastSlowTicks;

            // Pixle per milisecond
            private float speed;

            public SlideScrollWork(ProxyRepeater instance, float speed)
                : base(instance)
            {
                this.speed = speed;
                lastTicks = lastSlowTicks = Environment.TickCount;
            }

            public string Tag
            {
                get { return TAG_Scroll; }
            }

            public bool OnCancel(IScheduleWork newWork)
            {
                return true;
            }

            public bool OnExecute()
            {
                if (!IsInstanceValid)
                    return false;

                var duration = Environment.TickCount - lastTicks;
                // Moves about every 50 ms. Every 100 ms or more the speed is cut to three quarters
                // (0.5 to 0.375 to 0.28 px/ms), and the fling ends below 0.02 px/ms in either
                // direction.
                if (duration >= 50)
                {
                    if (Environment.TickCount - lastSlowTicks > 100)
                    {
                        speed = speed * 3 / 4;
                        lastSlowTicks = Environment.TickCount;
                    }

                    if (speed < 0.02 && speed > -0.02)
                        return false;

                    // Distance is speed times the elapsed time, so 0.5 px/ms over 50 ms scrolls 25
                    // px; it is subtracted because a downward fling shows earlier content.
                    var scrollDistance = (int)(speed * (Environment.TickCount - lastTicks));
                    Instance.ScrollValue -= scrollDistance;
                    lastTicks = Environment.TickCount;
                }

                return true;
            }
        }

        private class PageScrollWork : BaseScheduleWork, IScheduleWork
        {
            private int startTicks;
            private int startScrollValue;
            private bool isUp;

            public PageScrollWork(ProxyRepeater instance, bool isUp, int startValue)
                : base(instance)
            {
                startTicks = Environment.TickCount;
                this.isUp = isUp;
                startScrollValue = startValue;
            }

            public string Tag
            {
                get { return TAG_Scroll; }
            }

            public bool OnCancel(IScheduleWork newWork)
            {
                return true;
            }

            public bool OnExecute()
            {
                if (!IsInstanceValid)
                    return false;

                // Progress over 500 ms, capped at 1. For example, 250 ms into a page in a 300 px
                // view gives a 150 px offset from the start value.
                var percentage = (float)(Environment.TickCount - startTicks) / 500f;
                if (percentage > 1f)
                    percentage = 1;

                int distance = (int)(Instance.Height * percentage);
                if (isUp)
                    distance = -distance;

                var nowValue = startScrollValue + distance;

                Instance.ScrollValue = startScrollValue + distance;

                // The work ends when the animation completes or when clamping stopped ScrollValue
                // short of the target, that is, at either end of the content.
                return percentage < 1 && Instance.ScrollValue == nowValue;
            }
        }

        /// <summary>
        /// OnExecute returns true to stay scheduled. OnCancel returns whether a same-tag work may
        /// replace this one, and it is called with null when the work is removed.
        /// </summary>
        private interface IScheduleWork
        {
            string Tag { get; }
            bool OnExecute();
            bool OnCancel(IScheduleWork newWork);
        }

        private class Scheduler
        {
            /// <summary>
            /// A WinForms Timer ticks on the UI thread, so works can touch the control directly.
            /// </summary>
            private Timer timer;
            private bool isTimerStarted;

            private List<IScheduleWork> workList;

            /// <summary>
            /// Keeps at most one work per non-empty tag, with the old work deciding whether it is
            /// replaced. Works with an empty tag are always appended. Starts the timer if any work
            /// is pending.
            /// </summary>
            public void AddWork(IScheduleWork work)
            {
                if (workList == null)
                    workList = new List<IScheduleWork>();

                var sameTagIndex = -1;
                if (!string.IsNullOrEmpty(work.Tag))
                {
                    for (int i = 0; i < workList.Count; i++)
                        if (workList[i].Tag == work.Tag)
                        {
                            sameTagIndex = i;
                            break;
                        }
                }

                if (sameTagIndex >= 0)
                {
                    var oldWork = workList[sameTagIndex];
                    if (oldWork.OnCancel(work))
                        workList[sameTagIndex] = work;
                }
                else
                {
                    workList.Add(work);
                }

                if (timer == null)
                {
                    timer = new Timer();
                    timer.Tick += new EventHandler(Timer_Tick);
                    timer.Interval = 50;
                }
                CheckTimerStarted();
            }

            public void RemoveWork(string tag)
            {
                if (workList != null)
                {
                    bool removed = false;
                    // Iterates backward so RemoveAt does not skip entries. The OnCancel result is
                    // ignored here because removal is unconditional.
                    for (int i = workList.Count - 1; i >= 0; i--)
                    {
                        if (workList[i].Tag == tag)
                        {
                            workList[i].OnCancel(null);
                            workList.RemoveAt(i);
                            removed = true;
                        }
                    }
                    if (removed)
                        CheckTimerStarted();
                }
            }

            public IScheduleWork GetWork(string tag)
            {
                if (workList != null)
                {
                    foreach (var work in workList)
                    {
                        if (work.Tag == tag)
                            return work;
                    }
                }

                return null;
            }

            /// <summary>
            /// Relies on timer being non-null. This holds because workList only becomes non-null in
            /// AddWork, which also creates the timer.
            /// </summary>
            private void CheckTimerStarted()
            {
                if (workList.Count == 0)
                {
                    timer.Stop();
                    isTimerStarted = false;
                }
                else
                {
                    if (!isTimerStarted)
                    {
                        timer.Start();
                        isTimerStarted = true;
                    }
                }
            }

            private void Timer_Tick(object sender, EventArgs e)
            {
                int i = 0;
                // i moves forward only when a work stays, because RemoveAt shifts the next work
                // into the current index.
                while (i < workList.Count)
                {
                    var work = workList[i];
                    if (work.OnExecute())
                        i++;
                    else
                        workList.RemoveAt(i);
                }

                CheckTimerStarted();
            }
        }

        #endregion

        #region Implements of IProxyControl
        ControlInfo IProxyControl.GetControlInfo()
        {
            return ProxyControlHelper.GetControlInfo(instance);
        }

        /// <summary>
        /// Field names match case-insensitively. IsScroll is true when the content is taller than
        /// the view, FocusedIndex comes from the callback (or -1 if none is set), and any other
        /// name yields null.
        /// </summary>
        object IProxyControl.GetFieldValue(string field)
        {
            if (string.Equals(field, "IsScroll", StringComparison.OrdinalIgnoreCase))
            {
                return this.GetHeight() < instance.GetHeight();
            }
            else if (string.Equals(field, "FocusedIndex", StringComparison.OrdinalIgnoreCase))
            {
                if (focusedIndexGetter != null)
                    return focusedIndexGetter(instance);
                else
                    return -1;
            }

            return null;
        }

        void IProxyControl.RaiseEvent(string path, string eventName)
        {
            ProxyControlHelper.RaiseEvent(instance, path, eventName);
        }

        private GetFocusedIndexCallback focusedIndexGetter;
        /// <summary>
        /// The callback receives the wrapped repeater and supplies the value returned for
        /// FocusedIndex.
        /// </summary>
        public GetFocusedIndexCallback FocusedIndexGetter
        {
            get { return focusedIndexGetter; }
            set { focusedIndexGetter = value; }
        }
        #endregion

        private Action refreshCacheAction;

        private System.Windows.Forms.ToolTip toolTipControl;
        /// <summary>
        /// Point where the current tooltip was shown. It is set to (-100, -100) when the tooltip is
        /// hidden.
        /// </summary>
        private Point lastToolTipLocation;
    }
}
