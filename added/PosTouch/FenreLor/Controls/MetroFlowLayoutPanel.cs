using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Flow panel of PosTouch's Windows Forms views that lists item views (categories, records, print tags). The
    /// border, style and scroll bar settings are the ones the views' designers set (as on MetroScrollablePanel).
    /// </summary>
    public class MetroFlowLayoutPanel : FlowLayoutPanel
    {
        public Padding Border { get; set; }

        public new ButtonBorderStyle BorderStyle { get; set; }

        public string Style { get; set; }

        public bool UseSelectable { get; set; }

        public bool EnableSelectable { get; set; }

        public bool HorizontalScrollbarBarColor { get; set; }

        public bool HorizontalScrollbarHighlightOnWheel { get; set; }

        public int HorizontalScrollbarSize { get; set; }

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
    }
}
