// Stand-in for the PosBar Windows Forms control library (panels, repeaters, push, toggle, round and
// go-back buttons, the watermark text box, the search bar ...), which PosTouch's forms and the payment
// and printing code below them use and which is held in no part. Plain Windows Forms controls with
// only the members the callers set and read. The panels (PanelX, Container, Repeater, RepeaterItem)
// and the push, round, toggle and go-back buttons draw their Image and over it their Text in their
// Font and ForeColor (a checked round button in its checked colours), each placed by its alignment
// inside the padded client area; nothing else is drawn.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PosBar
{
    public enum GradualMethod
    {
        vertical,
        horizontal,
        Vertical,
        Horizontal,
        LeftToRight,
        TopToBottom,
        UpToDown,
        ByDiagonal,
        Hollow,
        ForeColor,
        CrossingOne,
        CrossingTwo,
    }

    public enum TextDirections
    {
        None,
        Up,
        Top,
        Left,
        Bottom,
        Vertical,
        TopToBottom,
        NorthEast,
        VerticalReversal,
        SingleLine,
    }

    /// <summary>The internal state bits of a control that virtual controls set directly.</summary>
    public enum ControlState
    {
        Visible = 2,
    }

    /// <summary>The mouse's action on a button being drawn.</summary>
    public enum MouseAction
    {
        None,
        Down,
        Up,
        Push,
    }

    /// <summary>The library's settings: the scale images are drawn at (empty: their own size).</summary>
    public static class BarConfig
    {
        public static SizeF Scale { get; set; } = SizeF.Empty;
    }

    /// <summary>The text widths a designer gives ShowTextWith (None: the text is not boxed).</summary>
    public static class ShowTextWiths
    {
        public const int None = 0;
    }

    public enum ShowBase
    {
        B1,
        Always,
        Black,
        Color,
        Radio,
        Radius
    }

    public enum PaintPosition
    {
        Right
    }

    /// <summary>The control library's helpers the screens call.</summary>
    public static class Common
    {
        /// <summary>Runs the loading work off the UI thread.</summary>
        public static void AsynchronousLoadControl(Action action)
        {
            System.Threading.Tasks.Task.Factory.StartNew(action);
        }

        /// <summary>Hands data to an action on the control's UI thread.</summary>
        public static void SyncInvoke<T>(Control control, T data, Action<T> action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action, data);
            }
            else
            {
                action(data);
            }
        }

        /// <summary>The colour with each channel shifted by the given amounts (kept within 0..255).</summary>
        public static Color GetColorIncreased(Color color, int r, int g, int b)
        {
            Func<int, int> clamp = v => Math.Max(0, Math.Min(255, v));
            return Color.FromArgb(color.A, clamp(color.R + r), clamp(color.G + g), clamp(color.B + b));
        }
    }

    /// <summary>The controls' drawing: the image (shrunk to fit MaxImageSize when one is given), then the text.</summary>
    internal static class Painter
    {
        public static void Paint(Graphics g, Control control, string text, Color foreColor, ContentAlignment textAlign, Image image, ContentAlignment imageAlign, Point maxImageSize)
        {
            var padding = control.Padding;
            var area = new Rectangle(padding.Left, padding.Top, control.ClientSize.Width - padding.Horizontal, control.ClientSize.Height - padding.Vertical);
            if (image != null)
            {
                var size = image.Size;
                if (maxImageSize.X > 0 && maxImageSize.Y > 0)
                {
                    float scale = Math.Min(1f, Math.Min((float)maxImageSize.X / size.Width, (float)maxImageSize.Y / size.Height));
                    size = new Size((int)(size.Width * scale), (int)(size.Height * scale));
                }
                int x = area.X + Offset(Horizontal(imageAlign), area.Width - size.Width);
                int y = area.Y + Offset(Vertical(imageAlign), area.Height - size.Height);
                g.DrawImage(image, new Rectangle(x, y, size.Width, size.Height));
            }
            if (!string.IsNullOrEmpty(text))
            {
                using (var brush = new SolidBrush(foreColor))
                using (var format = new StringFormat { Alignment = Horizontal(textAlign), LineAlignment = Vertical(textAlign) })
                {
                    g.DrawString(text, control.Font, brush, area, format);
                }
            }
        }

        private static StringAlignment Horizontal(ContentAlignment align)
        {
            return ((int)align & 0x111) != 0 ? StringAlignment.Near : ((int)align & 0x444) != 0 ? StringAlignment.Far : StringAlignment.Center;
        }

        private static StringAlignment Vertical(ContentAlignment align)
        {
            return (int)align < 0x10 ? StringAlignment.Near : (int)align >= 0x100 ? StringAlignment.Far : StringAlignment.Center;
        }

        private static int Offset(StringAlignment alignment, int room)
        {
            return alignment == StringAlignment.Near ? 0 : alignment == StringAlignment.Center ? room / 2 : room;
        }
    }

    public class BaseControl : Control
    {
        public float BorderBottom { get; set; }
        public Color BorderColor { get; set; }
        public Color BorderColor2 { get; set; }
        public float BorderLeft { get; set; }
        public float BorderRight { get; set; }
        public float BorderTop { get; set; }
        public Image Image { get; set; }
        public bool IsInnerBorder { get; set; }
        public Point MaxImageSize { get; set; }
        public int ShowTextWith { get; set; }
    }

    public class PanelX : Panel
    {
        public bool AutoBorderColor { get; set; }
        public Color BaseColor { get; set; }
        public Color BorderColor { get; set; }
        public Color BorderColor2 { get; set; }
        public Color SecondBorderColor { get; set; }
        public float BorderBottom { get; set; }
        public float BorderLeft { get; set; }
        public float BorderRight { get; set; }
        public float BorderTop { get; set; }
        public Image Image { get; set; }
        public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleCenter;
        public bool IsInnerBorder { get; set; }
        public Point MaxImageSize { get; set; }
        public int Opacity { get; set; }
        public int Radius { get; set; }
        public int ShowTextWith { get; set; }
        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleCenter;

        /// <summary>A new text (such as a count badge's) is drawn at once.</summary>
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Painter.Paint(e.Graphics, this, Text, ForeColor, TextAlign, Image, ImageAlign, MaxImageSize);
        }
    }

    public class Container : PanelX
    {
        public long Flag { get; set; }
        public Color? HalfFaceColor { get; set; }
        public int HalfFaceWidth { get; set; }
        public int ImageOffset { get; set; }
    }

    public class Repeater : PanelX
    {
        /// <summary>Sets one of the control's internal state bits (such as Visible) without its side effects.</summary>
        protected void SetControlState(ControlState state, bool value)
        {
            typeof(Control).GetMethod("SetState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(this, new object[] { (int)state, value });
        }

        private Func<Control> createItem;

        /// <summary>
        /// Builds the repeater's first item with createItem (later items are built the same way as data
        /// needs them) on the control's thread, then runs bound.
        /// </summary>
        public void SyncPreBind(Func<Control> createItem, Action bound)
        {
            this.createItem = createItem;
            Action build = () =>
            {
                if (Controls.Count == 0 && createItem != null)
                {
                    Controls.Add(createItem());
                }
                bound?.Invoke();
            };
            if (InvokeRequired)
            {
                Invoke(build);
            }
            else
            {
                build();
            }
        }

        /// <summary>
        /// Shows one item per data entry, filled by fill (items are added with the item builder of
        /// SyncPreBind as needed); items beyond the data are hidden.
        /// </summary>
        public void Bind<T>(System.Collections.Generic.IEnumerable<T> data, Action<Control, T> fill)
        {
            int index = 0;
            if (data != null)
            {
                foreach (T entry in data)
                {
                    if (index >= Controls.Count)
                    {
                        if (createItem == null)
                        {
                            break;
                        }
                        Controls.Add(createItem());
                    }
                    Control item = Controls[index];
                    fill?.Invoke(item, entry);
                    item.Visible = true;
                    index++;
                }
            }
            for (int i = index; i < Controls.Count; i++)
            {
                Controls[i].Visible = false;
            }
            DataSource = data;
        }

        public object BaseItem { get; set; }
        public object DataSource { get; set; }
        public bool IsMouseChangeFace { get; set; }
        public int PageSize { get; set; }
        public int RowCount { get; set; }
    }

    public class RepeaterItem : PanelX
    {
        public bool GradientBorder { get; set; }
        public long Flag { get; set; }
        public int ImageOffset { get; set; }
        public int Lx { get; set; }
        public int Ly { get; set; }
        public bool Round { get; set; }
    }

    public class PushButton : Control
    {
        public Color BorderColor { get; set; }
        public bool Bordered { get; set; }
        public string CheckText { get; set; }
        public Color FirstGradualColor { get; set; }
        public Color SecondGradualColor { get; set; }
        public Color GeneralColor { get; set; }
        public long Flag { get; set; }
        public GradualMethod GradualAlign { get; set; }
        public bool Gradualed { get; set; }
        public int HalfFaceWidth { get; set; }
        public bool HalfFace { get; set; }
        public Color HalfFaceColor { get; set; }
        public bool KeepClick { get; set; }
        public bool AutoTelescopic { get; set; }
        public Color HeadLineColor { get; set; }
        public bool HeadLined { get; set; }
        public Image Image { get; set; }
        public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleCenter;
        public int ImageOffset { get; set; }
        public bool IsEnableColor { get; set; }
        public Color KeepForeColor { get; set; }
        public string KeepMessage { get; set; }
        public Point MaxImageSize { get; set; }
        public Color? OverColor { get; set; }
        public int Radius { get; set; }
        public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleCenter;
        public TextDirections TextDirection { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Painter.Paint(e.Graphics, this, Text, ForeColor, TextAlign, Image, ImageAlign, MaxImageSize);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }

    /// <summary>A round check mark: a click checks it; a change of Checked raises CheckedChanged.</summary>
    public class RoundButton : Control
    {
        private bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    Invalidate();
                    OnCheckedChanged(EventArgs.Empty);
                }
            }
        }

        public Color CheckedColor { get; set; }
        public Color CheckedForeColor { get; set; }
        public long Flag { get; set; }
        public Image Image { get; set; }

        public event EventHandler CheckedChanged;

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = true;
            base.OnClick(e);
        }

        /// <summary>Checked, the button is a disc of CheckedColor with its text in CheckedForeColor.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Checked)
            {
                using (var brush = new SolidBrush(CheckedColor))
                {
                    e.Graphics.FillEllipse(brush, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
            }
            Painter.Paint(e.Graphics, this, Text, Checked ? CheckedForeColor : ForeColor, ContentAlignment.MiddleCenter, Image, ContentAlignment.MiddleCenter, Point.Empty);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }

    public class ToggleButton : Control
    {
        private bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    Invalidate();
                    CheckedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public Color OffBaseColor { get; set; }
        public Image OffImage { get; set; }
        public string OffText { get; set; }
        public Color OnBaseColor { get; set; }
        public Image OnImage { get; set; }
        public string OnText { get; set; }
        public int Radius { get; set; }
        public Color TextBaseColor { get; set; }

        public event EventHandler CheckedChanged;

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }

        /// <summary>The on text and image when checked, the off ones when not.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Painter.Paint(e.Graphics, this, Checked ? OnText : OffText, ForeColor, ContentAlignment.MiddleCenter, Checked ? OnImage : OffImage, ContentAlignment.MiddleLeft, Point.Empty);
        }
    }

    public class GoBackButton : Control
    {
        /// <summary>The forms' designers give the button a transparent background.</summary>
        public GoBackButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        public Color ColorBase { get; set; }
        public Color ColorBaseStroke { get; set; }
        public Color ColorOn { get; set; }
        public Color ColorOnStroke { get; set; }
        public Color ColorPress { get; set; }
        public Color ColorPressStroke { get; set; }
        public int FadingSpeed { get; set; }
        public long Flag { get; set; }
        public Image Image { get; set; }
        public Point MaxImageSize { get; set; }
        public Point MenuPos { get; set; }
        public ShowBase ShowBase { get; set; }
        public string Title { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Painter.Paint(e.Graphics, this, Text, ForeColor, ContentAlignment.MiddleCenter, Image, ContentAlignment.MiddleCenter, MaxImageSize);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }

    public class SearchBar : Control
    {
        public int BorderWidth { get; set; }
        public int HandleHorzWidth { get; set; }
    }

    public class Triangle : Control
    {
        public Color BaseColor { get; set; }
        public Color? HoverBackgroundColor { get; set; }
        public bool IsFill { get; set; }
        public int PenWidth { get; set; }
        public PaintPosition VertexPos { get; set; }
    }

    /// <summary>A text box showing a grey hint (WaterText) while it is empty.</summary>
    public class WatermakTextBox : TextBox
    {
        public bool DisablePaste { get; set; }
        public long Flag { get; set; }
        public Color WaterColor { get; set; }
        public string WaterText { get; set; }
    }

    /// <summary>
    /// A rich text box the ticket templates fill: RichText is the template as RTF; a field #{name} stands
    /// in it with the name's non-ASCII characters as RTF hex escapes of the Chinese code page (HexParam),
    /// and ReplaceText puts a value in place of every such field.
    /// </summary>
    public class RichTextBoxExtended : UserControl
    {
        public string RichText { get; set; }

        /// <summary>The field #{name} as it stands in the RTF text.</summary>
        public string HexParam(string name)
        {
            return "#{" + ToRtf(name) + "}";
        }

        /// <summary>Replaces the field #{name} with the value in RichText.</summary>
        public void ReplaceText(string name, string value)
        {
            if (RichText != null)
            {
                RichText = RichText.Replace(HexParam(name), ToRtf(value ?? string.Empty));
            }
        }

        private static string ToRtf(string text)
        {
            var result = new System.Text.StringBuilder();
            var encoding = System.Text.Encoding.GetEncoding(936);
            foreach (char c in text)
            {
                if (c < 0x80)
                {
                    result.Append(c);
                }
                else
                {
                    foreach (byte b in encoding.GetBytes(c.ToString()))
                    {
                        result.Append("\\'").Append(b.ToString("x2"));
                    }
                }
            }
            return result.ToString();
        }
    }
}
