/*
 * Base class of the TSPL label commands, plus the converter from a PeltalinPrintDocument to an
 * ordered command list. ConvetToLabelCommand first emits setup commands (size, gap, density,
 * direction, speed, code page, beep, clear). It then walks rows top to bottom and cells in order,
 * tracking the current x and y in dots and the tallest cell in each row, and ends with PRINT.
 * SplitTextWrapEx splits text cells into lines, and CreateRowTexts turns each line into a TEXT
 * command. Each text cell gets its label position and line count written back onto it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public abstract class LabelCommand : IPrintProtocol
    {
        public const int line = 15;
        public const int left = 10;
        /// <summary>
        /// Each subclass returns the bytes of one command, and the converter keeps them in order.
        /// </summary>
        public abstract byte[] GetBytes();

        /// <summary>
        /// Splits text into lines that fit between x and rowDots, measured in units of fontWidth.
        /// An ASCII char (0–127) counts 0.5 and any other char counts 1. A new line starts before a
        /// char once less than 1 unit is left. Empty text gives an empty list. When under one unit
        /// is available, each char gets its own line.
        /// </summary>
        public static IEnumerable<string> SplitTextWrap(int x, int rowDots, int fontWidth, string text)
        {
            int totalSpaceArea = (rowDots - x) / fontWidth;
            var rowTexts = new List<string>();
            var tempStr = "";
            var count = 0F;
            foreach (var c in text)
            {
                if ((totalSpaceArea - count) < 1)//add quote 1 space reserved
                {
                    if (!string.IsNullOrEmpty(tempStr))
                        rowTexts.Add(tempStr);
                    count = 0;
                    tempStr = "";
                }

                if (c >= char.MinValue && c <= 127)
                    count += 0.5F;
                else
                    count += 1;
                tempStr += c.ToString();
            }
            if (!string.IsNullOrEmpty(tempStr))
                rowTexts.Add(tempStr);
            count = 0;
            tempStr = "";
            return rowTexts;
        }
        /// <summary>
        /// Splits text exactly as SplitTextWrap does, but pairs each line with its width in units.
        /// CreateRowTexts multiplies that width by the font width.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, float>> SplitTextWrapEx(int x, int rowDots, int fontWidth, string text)
        {
            int totalSpaceArea = (rowDots - x) / fontWidth;
            var rowTexts = new List<KeyValuePair<string, float>>();
            var tempStr = "";
            var count = 0F;
            foreach (var c in text)
            {
                // Example: x 0, rowDots 240 and fontWidth 24 give 10 units. Nineteen ASCII chars
                // reach 9.5 and the twentieth starts a new line, while ten CJK chars fill a line
                // exactly.
                if ((totalSpaceArea - count) < 1)//add quote 1 space reserved
                {
                    if (!string.IsNullOrEmpty(tempStr))
                        rowTexts.Add(new KeyValuePair<string, float>(tempStr, count));
                    count = 0;
                    tempStr = "";
                }

                if (c >= char.MinValue && c <= 127)
                    count += 0.5F;
                else
                    count += 1;
                tempStr += c.ToString();
            }
            if (!string.IsNullOrEmpty(tempStr))
                rowTexts.Add(new KeyValuePair<string, float>(tempStr, count));
            count = 0;
            tempStr = "";
            return rowTexts;
        }

        /// <summary>
        /// Adds one TEXT command per line. The first goes at the cell's own position, and each
        /// later line goes at pageMarginLeft, FontHeightInLabel lower than the one before. Stores
        /// the line count on the cell. lastRowWidth returns the final line's width in dots,
        /// truncated: 9.5 units × 24 gives 228. It is 0 when there are no lines.
        /// </summary>
        public static void CreateRowTexts(out int lastRowWidth, List<LabelCommand> printDatas, IEnumerable<KeyValuePair<string, float>> rowTexts, TextCell cell, int pageMarginLeft, string font, int rotation = 0, int xMultiplication = 1, int Ymultiplication = 1)
        {
            int _x = cell.XInLabel;
            int _y = cell.YInLabel;
            cell.RowCount = rowTexts.Count();
            lastRowWidth = 0;
            foreach (var rowText in rowTexts)
            {
                printDatas.Add(new LabelSetTextStyle(_x, _y, rowText.Key, font, rotation, xMultiplication, Ymultiplication));
                _y += cell.FontHeightInLabel;
                // Wrapped lines restart at the page margin, not at the cell's x.
                _x = pageMarginLeft;
                lastRowWidth = (int)(rowText.Value * cell.FontWidthInLabel);
            }
        }

        /// <summary>
        /// Only LabelDirection is taken from the settings. Every other setup command uses its class
        /// defaults, and PageWidth and PageHeight give the label size.
        /// </summary>
        public static LabelCommand[] ConvetToLabelCommand(PeltalinPrintDocument doc, PrintAdapterSettings settings)
        {
            var printDatas = new List<LabelCommand>();
            printDatas.Add(new LabelSetLabelSize(doc.PageWidth, doc.PageHeight));
            printDatas.Add(new LabelSetLabelGap());
            printDatas.Add(new LabelSetLabelDensity());
            printDatas.Add(new LabelSetLabelDirection(settings.LabelDirection));
            printDatas.Add(new LabelSetLabelSpeed());
            printDatas.Add(new LabelSetLabelCodePage());
            printDatas.Add(new LabelBeep());
            printDatas.Add(new LabelCLS());

            //列位置
            var xInlabel = 0;
            //行位置
            var yInLabel = 0;
            //行高度
            var rowHeight = 0;
            //行宽度
            var rowWidth8 = (int)doc.PageWidth * 8;
            var lastRowWidth = 0;

            yInLabel = doc.Margin.Top;
            foreach (TemplateRow row in doc.Rows)
            {
                // Adding the previous row's height before resetting it starts each row below the
                // tallest cell of the row above. The first row starts at the top margin.
                yInLabel += rowHeight;
                rowHeight = 0;
                // Each row begins again at the left margin.
                xInlabel = doc.Margin.Left;
                foreach (ITemplateCell cell in row.Cells)
                {
                    switch (cell.ContentType)
                    {
                        case ContentType.Text:
                            {
                                var textCell = cell as TextCell;
                                // The position is written onto the cell because CreateRowTexts
                                // reads the first line's place from it.
                                textCell.XInLabel = xInlabel;
                                textCell.YInLabel = yInLabel;
                                // The wrap limit is PageWidth × 8 dots, matching millimetres at 8
                                // dots per mm: 60 mm gives 480. Text is measured from the current
                                // x.
                                IEnumerable<KeyValuePair<string, float>> rowTextList = SplitTextWrapEx((int)xInlabel, rowWidth8, textCell.FontWidthInLabel, textCell.Text);

                                // Every mode uses font TSS24.BF2 with rotation 0. Only the X × Y
                                // multipliers differ: DoubleTall 1×2, DoubleWide 2×1,
                                // DoubleTallWide 2×2, and 1×1 otherwise.
                                switch (textCell.FontSizeMode)
                                {
                                    case FontSizeMode.DoubleTall:
                                        CreateRowTexts(out lastRowWidth, printDatas, rowTextList, textCell, doc.Margin.Left, "TSS24.BF2", 0, 1, 2);
                                        break;
                                    case FontSizeMode.DoubleTallWide:
                                        CreateRowTexts(out lastRowWidth, printDatas, rowTextList, textCell, doc.Margin.Left, "TSS24.BF2", 0, 2, 2);
                                        break;
                                    case FontSizeMode.DoubleWide:
                                        CreateRowTexts(out lastRowWidth, printDatas, rowTextList, textCell, doc.Margin.Left, "TSS24.BF2", 0, 2, 1);
                                        break;
                                    default:
                                        CreateRowTexts(out lastRowWidth, printDatas, rowTextList, textCell, doc.Margin.Left, "TSS24.BF2", 0, 1, 1);
                                        break;
                                }
                                // rowHeight keeps the tallest cell seen so far in the row, which
                                // sets where the next row begins.
                                if (rowHeight < textCell.HeightInLabel)
                                {
                                    rowHeight = textCell.HeightInLabel;
                                }
                                // After a wrap, the next cell is placed relative to the left
                                // margin. On one line it follows from the current x: x 100 plus a
                                // width of 228 puts the next cell at 328.
                                if (rowTextList.Count() > 1)
                                {
                                    xInlabel = doc.Margin.Left;
                                }
                                xInlabel += lastRowWidth;
                            }
                            break;
                        case ContentType.Barcode:
                            var barcodeCell = cell as BarcodeCell;
                            if (rowHeight < barcodeCell.Height)
                            {
                                rowHeight = (int)barcodeCell.Height;
                            }
                            // A barcode is placed at the current x with the cell's height, and the
                            // next cell on the row starts after the cell's width.
                            printDatas.Add(new LabelBarcode(yInLabel, barcodeCell.Content) { X = xInlabel, Height = (int)barcodeCell.Height });
                            xInlabel += (int)barcodeCell.Width;
                            break;
                        case ContentType.QRCCode:
                            // A QR cell becomes a BITMAP header plus its image data. x is not
                            // advanced, so a following cell on the row starts at the same x.
                            var qrCell = cell as QRCodeCell;
                            if (rowHeight < qrCell.Height)
                            {
                                rowHeight = (int)qrCell.Height;
                            }
                            printDatas.Add(new LabelImage(xInlabel, yInLabel, (int)qrCell.Width, (int)qrCell.Height, 0));
                            printDatas.Add(new LabelImageData((int)qrCell.Width, (int)qrCell.Height, qrCell.ImageData));
                            break;
                        case ContentType.Image:
                            var imageCell = cell as ImageCell;
                            // The bitmap's pixel size is used in dots, both for the row height and
                            // for the BITMAP size. Like a QR cell, an image does not move x.
                            if (rowHeight < imageCell.ImageData.Height)
                            {
                                rowHeight = imageCell.ImageData.Height;
                            }
                            printDatas.Add(new LabelImage(xInlabel, yInLabel, imageCell.ImageData.Width, imageCell.ImageData.Height, 0));
                            printDatas.Add(new LabelImageData(imageCell.ImageData.Width, imageCell.ImageData.Height, imageCell.ImageData));
                            break;
                    }
                }
            }

            // PRINT 1 closes the list, so all content commands come before it.
            printDatas.Add(new LabelPrint());

            return printDatas.ToArray();
        }
    }
}
