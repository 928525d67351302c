// Stand-in for the PosBar Windows Forms control library (PanelX, Repeater, RepeaterItem, PushButton),
// which PosTouch's forms (frmMain.Designer.cs) use and which is held in no part. Plain controls with only
// the members the designer code sets; no drawing of their own.
using System.Drawing;
using System.Windows.Forms;

namespace PosBar
{
    public enum GradualMethod
    {
        vertical,
        horizontal
    }

    public class PanelX : Panel
    {
        public Color BaseColor { get; set; }
        public Color BorderColor { get; set; }
        public Color BorderColor2 { get; set; }
        public float BorderBottom { get; set; }
        public float BorderLeft { get; set; }
        public float BorderRight { get; set; }
        public float BorderTop { get; set; }
        public Image Image { get; set; }
        public bool IsInnerBorder { get; set; }
        public Point MaxImageSize { get; set; }
        public int Radius { get; set; }
        public int ShowTextWith { get; set; }
        public ContentAlignment TextAlign { get; set; }
    }

    public class Repeater : PanelX
    {
        public object BaseItem { get; set; }
        public object DataSource { get; set; }
        public bool IsMouseChangeFace { get; set; }
    }

    public class RepeaterItem : PanelX
    {
        public long Flag { get; set; }
        public int ImageOffset { get; set; }
        public int Lx { get; set; }
        public int Ly { get; set; }
    }

    public class PushButton : Control
    {
        public Color BorderColor { get; set; }
        public string CheckText { get; set; }
        public Color FirstGradualColor { get; set; }
        public Color SecondGradualColor { get; set; }
        public long Flag { get; set; }
        public GradualMethod GradualAlign { get; set; }
        public int HalfFaceWidth { get; set; }
        public bool HeadLined { get; set; }
        public Image Image { get; set; }
        public bool IsEnableColor { get; set; }
        public string KeepMessage { get; set; }
        public Point MaxImageSize { get; set; }
        public Color? OverColor { get; set; }
        public int Radius { get; set; }
    }
}
