/*
 * Draws and drives a flat scroll bar whose thumb size and place are computed from the value range
 * on each paint and mouse event rather than stored. Minimum, Maximum and Value keep each other in
 * order whenever one is set. The mouse handlers turn clicks, drags and wheel turns into target
 * values and pass them through ScrollTo, which clamps them through Value and raises Scroll only
 * when the value really moved. Orientation decides whether the client height or the client width
 * serves as the track.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenreLor.Themes;

namespace FenreLor.Controls
{
    public enum MetroScrollOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Flat scroll bar painted in the colours of its Style. Value stays between Minimum and
    /// Maximum. Scroll is raised for changes made with the mouse only; setting Value in code moves
    /// the thumb without raising it.
    /// </summary>
    [DefaultEvent("Scroll")]
    public class MetroScrollBar : Control
    {
        /// <summary>
        /// Lower bound in pixels for the computed thumb, so a huge range still leaves something to
        /// grab; it is itself capped by the track length.
        /// </summary>
        private const int MinThumbLength = 10;

        private int minimum = 0;
        private int maximum = 100;
        private int smallChange = 1;
        private int largeChange = 10;
        private int curValue = 0;
        private int mouseWheelBarPartitions = 10;
        private int scrollbarSize = 10;
        private MetroScrollOrientation orientation = MetroScrollOrientation.Vertical;
        /// <summary>
        /// Set while a left press that began on the thumb is held; thumbDragOffset keeps where on
        /// the thumb it was grabbed, so the thumb does not jump to the pointer.
        /// </summary>
        private bool thumbDragging = false;
        private int thumbDragOffset = 0;

        public event ScrollEventHandler Scroll;

        public MetroScrollBar()
        {
            // Owner-drawn and double buffered, and ResizeRedraw repaints on resize because the
            // thumb geometry depends on the client size.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        [Category("Metro Appearance")]
        [DefaultValue("")]
        public string Style { get; set; } = "";

        /// <summary>
        /// Paints the track in the style's BarColor instead of its BackColor.
        /// </summary>
        [Category("Metro Appearance")]
        public bool UseBarColor { get; set; }

        [Category("Metro Behaviour")]
        public bool UseSelectable
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        public MetroScrollOrientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Thickness of the bar: the width of a vertical bar, the height of a horizontal one.
        /// </summary>
        public int ScrollbarSize
        {
            get { return scrollbarSize; }
            set
            {
                scrollbarSize = value;
                // Uses the orientation current at the moment of setting to choose between the
                // width and the height.
                if (orientation == MetroScrollOrientation.Vertical)
                {
                    Width = value;
                }
                else
                {
                    Height = value;
                }
            }
        }

        public int Minimum
        {
            get { return minimum; }
            set
            {
                // Raising the minimum drags Maximum and the current value up with it. For example,
                // Minimum 50 with Maximum 30 and value 20 gives Maximum 50 and value 50. No Scroll
                // event is raised.
                minimum = value;
                if (maximum < value) maximum = value;
                if (curValue < value) curValue = value;
                Invalidate();
            }
        }

        public int Maximum
        {
            get { return maximum; }
            set
            {
                // Mirrors Minimum: lowering the maximum pulls Minimum and the current value down
                // to it.
                maximum = value;
                if (minimum > value) minimum = value;
                if (curValue > value) curValue = value;
                Invalidate();
            }
        }

        public int SmallChange
        {
            get { return smallChange; }
            set { smallChange = Math.Max(1, value); }
        }

        public int LargeChange
        {
            get { return largeChange; }
            set
            {
                largeChange = Math.Max(1, value);
                Invalidate();
            }
        }

        /// <summary>
        /// One wheel notch over the bar moves the value by the range divided by this number.
        /// </summary>
        public int MouseWheelBarPartitions
        {
            get { return mouseWheelBarPartitions; }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", "MouseWheelBarPartitions must be greater than 0");
                }
                mouseWheelBarPartitions = value;
            }
        }

        /// <summary>
        /// A value outside Minimum..Maximum is brought to the nearer end.
        /// </summary>
        public int Value
        {
            get { return curValue; }
            set
            {
                // Clamps before comparing, so setting an out-of-range value that clamps to the
                // current one causes no repaint.
                var newValue = Math.Min(maximum, Math.Max(minimum, value));
                if (newValue == curValue) return;
                curValue = newValue;
                Invalidate();
            }
        }

        private int TrackLength
        {
            get { return orientation == MetroScrollOrientation.Vertical ? ClientSize.Height : ClientSize.Width; }
        }

        private int ThumbLength
        {
            get
            {
                var range = maximum - minimum;
                if (range <= 0) return TrackLength;
                // The thumb's share of the track is largeChange over range plus largeChange. For
                // example, track 200, range 100 and largeChange 10 give 200*10/110 = 18 pixels.
                // The long cast keeps the product from overflowing int.
                var length = (int)((long)TrackLength * largeChange / (range + largeChange));
                return Math.Min(TrackLength, Math.Max(MinThumbLength, length));
            }
        }

        private int ThumbPosition
        {
            get
            {
                var range = maximum - minimum;
                if (range <= 0) return 0;
                // Maps the value onto the free track. With track 200, thumb 18, range 0..100 and
                // value 50, this gives 182*50/100 = 91 pixels. An empty range pins the thumb at 0.
                return (int)((long)(TrackLength - ThumbLength) * (curValue - minimum) / range);
            }
        }

        private Rectangle ThumbRectangle
        {
            get
            {
                return orientation == MetroScrollOrientation.Vertical
                    ? new Rectangle(0, ThumbPosition, ClientSize.Width, ThumbLength)
                    : new Rectangle(ThumbPosition, 0, ThumbLength, ClientSize.Height);
            }
        }

        private int PositionAlongTrack(Point point)
        {
            return orientation == MetroScrollOrientation.Vertical ? point.Y : point.X;
        }

        /// <summary>
        /// Every mouse-driven change goes through here. Value does the clamping, and the event
        /// carries the value before and after the clamp. No event fires when the clamped target
        /// equals the current value, e.g. clicking the track at Maximum.
        /// </summary>
        private void ScrollTo(int value, ScrollEventType type)
        {
            var oldValue = curValue;
            Value = value;
            if (curValue == oldValue) return;
            var scrollOrientation = orientation == MetroScrollOrientation.Vertical
                ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll;
            Scroll?.Invoke(this, new ScrollEventArgs(type, oldValue, curValue, scrollOrientation));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Disabled keys are chosen when the control is not Enabled. The whole client area is
            // cleared to the track colour and the thumb is filled on top of it.
            var backColor = ThemeManager.GetColor(Enabled ? "BackColor" : "BackColor.Disabled", Style, SystemColors.Control);
            var trackColor = UseBarColor ? ThemeManager.GetColor("BarColor", Style, backColor) : backColor;
            var thumbColor = ThemeManager.GetColor(Enabled ? "ThumbColor" : "ThumbColor.Disabled", Style, SystemColors.ControlDark);
            e.Graphics.Clear(trackColor);
            using (var brush = new SolidBrush(thumbColor))
            {
                e.Graphics.FillRectangle(brush, ThumbRectangle);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            if (UseSelectable) Focus();
            var position = PositionAlongTrack(e.Location);
            // A press on the thumb starts a drag. A press on the track before or after the thumb
            // pages by largeChange toward that side.
            if (ThumbRectangle.Contains(e.Location))
            {
                thumbDragging = true;
                thumbDragOffset = position - ThumbPosition;
            }
            else if (position < ThumbPosition)
            {
                ScrollTo(curValue - largeChange, ScrollEventType.LargeDecrement);
            }
            else
            {
                ScrollTo(curValue + largeChange, ScrollEventType.LargeIncrement);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!thumbDragging) return;
            // The pointer is turned back into a value by inverting ThumbPosition. For example,
            // free length 182, range 0..100 and a thumb start of 91 give 91*100/182 = 50. A
            // pointer beyond either end of the track is clamped by ScrollTo. With no free track
            // left, the drag does nothing.
            var freeLength = TrackLength - ThumbLength;
            if (freeLength <= 0) return;
            var thumbPosition = PositionAlongTrack(e.Location) - thumbDragOffset;
            ScrollTo(minimum + (int)((long)thumbPosition * (maximum - minimum) / freeLength), ScrollEventType.ThumbTrack);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Any button release ends a drag, not only the left one.
            thumbDragging = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // One notch moves by the range divided by the partitions, at least 1. For example,
            // range 100 with 10 partitions moves by 10, and range 5 moves by 1. A positive Delta,
            // the wheel turned away from the user, lowers the value.
            var step = Math.Max(1, (maximum - minimum) / mouseWheelBarPartitions);
            if (e.Delta > 0)
            {
                ScrollTo(curValue - step, ScrollEventType.SmallDecrement);
            }
            else if (e.Delta < 0)
            {
                ScrollTo(curValue + step, ScrollEventType.SmallIncrement);
            }
        }
    }
}
