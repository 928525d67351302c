using System.Drawing;
using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Scrolling panel of PosTouch's Windows Forms views: Windows Forms' own scrolling (AutoScroll), with
    /// the scroll bars shown as asked, and a border of Border widths in BorderColor. Style names the
    /// skin style the view gives it.
    /// </summary>
    public class MetroScrollablePanel : Panel
    {
        private FlowLayoutPanel innerPanel;

        /// <summary>
        /// The panel holding the scrolled rows one under another (the views' item bindings fill it); made when
        /// first asked.
        /// </summary>
        public FlowLayoutPanel InnerPanel
        {
            get
            {
                if (innerPanel == null)
                {
                    innerPanel = new FlowLayoutPanel
                    {
                        FlowDirection = FlowDirection.TopDown,
                        WrapContents = false,
                        AutoSize = true,
                        AutoSizeMode = AutoSizeMode.GrowAndShrink,
                        Location = Point.Empty,
                        Margin = Padding.Empty,
                        Padding = Padding.Empty
                    };
                    AutoScroll = true;
                    Controls.Add(innerPanel);
                }
                return innerPanel;
            }
        }

        public Padding Border { get; set; }

        public Color BorderColor { get; set; } = Color.Gainsboro;

        public string Style { get; set; }

        public string ScrollbarStyle { get; set; }

        public bool UseSelectable { get; set; }

        public bool EnableSelectable { get; set; }

        public bool AutoScrollbar { get; set; }

        public bool HorizontalScrollbar { get; set; }

        public bool HorizontalScrollbarBarColor { get; set; }

        public bool HorizontalScrollbarHighlightOnWheel { get; set; }

        public int HorizontalScrollbarSize { get; set; }

        public bool VerticalScrollbar { get; set; }

        public bool VerticalScrollbarBarColor { get; set; }

        public bool VerticalScrollbarHighlightOnWheel { get; set; }

        public int VerticalScrollbarSize { get; set; }

        public bool ShowHorizontalScrollbar
        {
            get { return HorizontalScroll.Visible; }
            set { HorizontalScroll.Visible = value; }
        }

        public bool ShowVerticalScrollbar
        {
            get { return VerticalScroll.Visible; }
            set { VerticalScroll.Visible = value; }
        }

        private System.Windows.Forms.Layout.LayoutEngine layoutEngine;

        /// <summary>The panel's own layout (the one a set layout falls back on).</summary>
        public System.Windows.Forms.Layout.LayoutEngine BaseLayoutEngine
        {
            get { return base.LayoutEngine; }
        }

        /// <summary>Lays the panel's rows out with engine from now on (ControlDefaultLayout).</summary>
        public void SetLayoutEngine(System.Windows.Forms.Layout.LayoutEngine engine)
        {
            layoutEngine = engine;
            PerformLayout();
        }

        public override System.Windows.Forms.Layout.LayoutEngine LayoutEngine
        {
            get { return layoutEngine ?? base.LayoutEngine; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            MetroBorder.Draw(e.Graphics, ClientRectangle, Border, BorderColor);
        }
    }
}
