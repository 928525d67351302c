/*
 * Holds one piece of text with its alignment and font settings and derives its footprint on a
 * label from the font size mode. Normal characters measure 24 wide by 25 high; the wide modes
 * double the width and the tall modes double the height.
 */
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells
{
    public class TextCell : ITemplateCell
    {
        public int RowCount { get; set; } = 1;

        public TextCell(string text)
        {
            Text = text;
            FontSizeMode = FontSizeMode.Normal;
        }

        public CellAlign Align { get; set; }

        public ContentType ContentType
        {
            get { return ContentType.Text; }
        }

        public string Text { get; private set; }

        public FontSizeMode FontSizeMode { get; set; }

        public float FontSize { get; set; }

        public int XInLabel { get; set; }

        public int YInLabel { get; set; }

        /// <summary>
        /// The font height is multiplied by RowCount, so DoubleTall text over 2 rows gives 50 × 2 =
        /// 100.
        /// </summary>
        public int HeightInLabel
        {
            get { return FontHeightInLabel * RowCount; }
        }

        public int FontHeightInLabel
        {
            get
            {
                switch (FontSizeMode)
                {
                    case FontSizeMode.DoubleTall:
                    case FontSizeMode.DoubleTallWide:
                        return 50;
                }
                return 25;
            }
        }

        public int FontWidthInLabel
        {
            get
            {
                switch (FontSizeMode)
                {
                    case FontSizeMode.DoubleWide:
                    case FontSizeMode.DoubleTallWide:
                        return 48;
                }
                return 24;
            }
        }

        /// <summary>
        /// The width is the character count times the font width, so "ABC" in DoubleWide gives 3 ×
        /// 48 = 144; Text must not be null here.
        /// </summary>
        public int WidthInLabel
        {
            get { return Text.Length * FontWidthInLabel; }
        }

        public FontFamily FontFamily { get; set; }

        public FontStyle FontStyle { get; set; }

        public RecF RecF { get; set; }
    }
}
