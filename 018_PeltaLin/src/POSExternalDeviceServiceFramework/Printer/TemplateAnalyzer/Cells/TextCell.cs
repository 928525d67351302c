/*
 * Text item of a print template that holds font and layout settings and does the width arithmetic
 * for character-based printing. FontSizeMode drives fixed label metrics: 25 or 50 units tall and
 * 24 to 72 wide per character. It also sets a per-character column multiplier. CalcSize and
 * CheckSplit count an ASCII character as one column and any other character as two, each times
 * that multiplier. CheckSplit cuts the text at a column limit or a newline and moves the rest,
 * with the same style, into a new cell. Calling CheckSplit again on each returned surplus cell
 * breaks a long text into row-sized pieces.
 */
using System.Drawing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    using System.Drawing;

    public class TextCell : ITemplateCell
    {
        /// <summary>
        /// Point size used when the cell is drawn with a font; 12 unless set.
        /// </summary>
        public float FontSize { get; set; } = 12f;

        /// <summary>
        /// Number of rows the cell spans; HeightInLabel multiplies the font height by it.
        /// </summary>
        public int RowCount { get; set; } = 1;

        public TextCell(string text)
        {
            this.Text = text;
            this.FontSizeMode = FontSizeMode.Normal;
        }

        public CellAlign Align { get; set; }

        public ContentType ContentType
        {
            get { return ContentType.Text; }
        }

        public string Text { get; private set; }

        public FontSizeMode FontSizeMode { get; set; }

        public int XInLabel { get; set; }
        public int YInLabel { get; set; }
        /// <summary>
        /// Example: DoubleTall with RowCount 2 gives 50 * 2 = 100.
        /// </summary>
        public int HeightInLabel
        {
            get
            {
                return this.FontHeightInLabel * this.RowCount;
            }
        }

        /// <summary>
        /// Only DoubleTall and DoubleTallWide report 50; SuperLarge and DoubleWide stay at 25 like
        /// Normal.
        /// </summary>
        public int FontHeightInLabel
        {
            get
            {
                FontSizeMode mode = this.FontSizeMode;
                if (mode == FontSizeMode.DoubleTall
                    || mode == FontSizeMode.DoubleTallWide)
                {
                    return 50;
                }

                return 25;
            }
        }

        public int FontWidthInLabel
        {
            get
            {
                switch (this.FontSizeMode)
                {
                    case FontSizeMode.Normal:
                        return 24;
                    case FontSizeMode.DoubleTall:
                        return 24;
                    case FontSizeMode.DoubleTallWide:
                        return 48;
                    case FontSizeMode.SuperLarge:
                        return 72;
                    case FontSizeMode.DoubleWide:
                        return 48;
                    default:
                        return 24;
                }
            }
        }

        /// <summary>
        /// Counts every character at the same width, ASCII or not. For example, "AB" in DoubleWide
        /// gives 2 * 48 = 96.
        /// </summary>
        public int WidthInLabel
        {
            get
            {
                return this.Text.Length * this.FontWidthInLabel;
            }
        }

        /// <summary>
        /// Column multiplier applied per ASCII character; a non-ASCII character takes twice this.
        /// </summary>
        public int FontWidthOfChar
        {
            get
            {
                switch (this.FontSizeMode)
                {
                    case FontSizeMode.Normal:
                        return 1;
                    case FontSizeMode.DoubleTall:
                        return 1;
                    case FontSizeMode.DoubleTallWide:
                        return 2;
                    case FontSizeMode.SuperLarge:
                        return 3;
                    case FontSizeMode.DoubleWide:
                        return 2;
                    default:
                        return 1;
                }
            }
        }

        public System.Drawing.FontFamily FontFamily { get; set; }

        public System.Drawing.FontStyle FontStyle
        {
            get;
            set;
        }

        public RecF RecF { get; set; }

        public string ColorString { get; set; }
        public string Transform { get; set; }

        /// <summary>
        /// Copies every style and position setting but not Text. RecF is a class, so both cells
        /// then share one RecF object.
        /// </summary>
        private void AssignStyleTo(TextCell cell)
        {
            cell.Align = this.Align;
            cell.FontSizeMode = this.FontSizeMode;
            cell.FontSize = this.FontSize;
            cell.XInLabel = this.XInLabel;
            cell.YInLabel = this.YInLabel;
            cell.RowCount = this.RowCount;
            cell.FontFamily = this.FontFamily;
            cell.FontStyle = this.FontStyle;
            cell.RecF = this.RecF;
            cell.ColorString = this.ColorString;
            cell.Transform = this.Transform;
            cell.IsBlod = this.IsBlod;
        }

        /// <summary>
        /// Sums columns per character. Example: "Ab中" gives 1 + 1 + 2 = 4 in Normal and 8 in
        /// DoubleWide. A newline anywhere makes the result -2, whatever came before it.
        /// </summary>
        public int CalcSize()
        {
            int fw = this.FontWidthOfChar;
            int fw2 = fw * 2;

            int w = 0;
            for (int i = 0; i < this.Text.Length; i++)
            {
                char c = this.Text[i];
                if (c == '\n')
                {
                    w = -2;
                    break;
                }
                // Characters below 0x80 (ASCII) take one unit of fw; all others take two.
                w += c < 0x80 ? fw : fw2;
            }
            return w;
        }

        /// <summary>
        /// Returns false when the whole text fits and has no newline, leaving the text unchanged.
        /// On true, this cell keeps the head and surplusCell gets the tail. Example: "abcde" in
        /// Normal with availableWidth 3 splits at i = 3 into "abc" and "de", with usedWidth 3.
        /// </summary>
        public bool CheckSplit(bool oneCharAtLeast, int availableWidth,
                               out int usedWidth, out TextCell surplusCell)
        {
            usedWidth = 0;
            surplusCell = null;

            int fw = this.FontWidthOfChar;
            int fw2 = fw * 2;

            int width = 0;
            for (int i = 0; i < this.Text.Length; i++)
            {
                char c = this.Text[i];
                bool lnChar = c == '\n';
                // A newline adds no width; it only forces the split below.
                if (!lnChar)
                {
                    if (c < 0x80)
                    {
                        width += fw;
                    }
                    else
                        width += fw2;
                }

                // Splits on the first newline, or on the first character that pushes the running
                // width past availableWidth.
                if (lnChar || width > availableWidth)
                {
                    // With oneCharAtLeast, a first character that is already too wide is kept
                    // anyway, so repeated calls always make progress. Example: "中a" with
                    // availableWidth 1 splits into "中" and "a".
                    if (!lnChar && i == 0
                        && oneCharAtLeast)
                        i = 1;
                    // Split at position 0: a leading newline is dropped and the rest goes to the
                    // surplus. An overflowing first character without oneCharAtLeast moves the
                    // whole text over, leaving this cell empty.
                    if (i == 0)
                    {
                        if (lnChar)
                        {
                            if (1 < this.Text.Length)
                                surplusCell = new TextCell(this.Text.Substring(1));
                            else
                                surplusCell = new TextCell(string.Empty);
                        }
                        else
                            surplusCell = new TextCell(this.Text);
                        this.Text = string.Empty;
                    }
                    else
                    {
                        // A newline inside the text is dropped: the head ends before it and the
                        // tail starts after it, or is empty when the newline is last.
                        if (lnChar)
                        {
                            if (i + 1 < this.Text.Length)
                                surplusCell = new TextCell(this.Text.Substring(i + 1));
                            else
                                surplusCell = new TextCell(string.Empty);
                        }
                        else
                            surplusCell = new TextCell(this.Text.Substring(i));
                        // On overflow, the character at i that did not fit starts the surplus
                        // text.
                        this.Text = this.Text.Substring(0, i);
                    }
                    this.AssignStyleTo(surplusCell);

                    return true;
                }
                // Updated only after a character fits, so usedWidth never includes the character
                // that caused the overflow.
                usedWidth = width;
            }

            return false;
        }

        public bool IsBlod { get; set; }
    }
}
