/*
 * Defines the base of the TSPL label commands, each of which renders itself as bytes, and converts
 * a parsed print document into an ordered command array. ConvetToLabelCommand emits the setup
 * commands, then lays rows out top to bottom and cells left to right in dots, and ends with a
 * print command. Within each row it tracks a running x and the tallest cell, whose height moves
 * the next row down. Text is wrapped by SplitTextWrapEx and expanded by CreateRowTexts into one
 * text command per line; CreateRowTexts also writes the row count back into the cell.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System;
using System.Collections.Generic;
using System.Linq;
using Cells = PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL
{
    public abstract class LabelCommand : IPrintProtocol
    {
        public const int line = 15; //行间距
        public const int left = 10; //左边距

        public abstract byte[] GetBytes();

        public static IEnumerable<string> SplitTextWrap(int x, int rowDots, int fontWidth, string text)
        {
            // rowDots 纸张宽度 fontWidth 字体宽度  text 打印文本
            var maxColumn = (rowDots - x) / fontWidth;// 最大字符数计算
            // maxColumn counts full-width columns, with ASCII characters taking half a column and
            // all others a full one. With x 10, rowDots 400 and fontWidth 24 it is 16, which gives
            // rows of 31 ASCII or 16 wide characters.
            var textList = new List<string>();
            var textRow = "";
            float curColumn = 0;
            float addinValue;
            foreach (char c in text)
            {
                // The check runs before a character is added, so a row closes once less than one
                // column is left. Empty rows are never added, and empty text yields an empty list.
                // When maxColumn is below one, every row holds a single character.
                if ((maxColumn - curColumn) < 1)// 超出最大字符数宽度，换行
                {
                    if (!string.IsNullOrEmpty(textRow))
                    {
                        textList.Add(textRow);
                    }
                    curColumn = 0;
                    textRow = "";
                }
                // 计算字符占用宽度
                if (c >= 0 && c <= 127)
                {
                    addinValue = 0.5f;
                }
                else
                {
                    addinValue = 1f;
                }
                curColumn += addinValue;
                textRow += c;
            }
            if (!string.IsNullOrEmpty(textRow))
            {
                textList.Add(textRow);
            }

            curColumn = 0;
            textRow = "";
            return textList;
        }

        /// <summary>
        /// 自动换行(含英文单词处理)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="rowDots"></param>
        /// <param name="fontWidth"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public static IEnumerable<KeyValuePair<string, float>> SplitTextWrapEx(int x, int rowDots, int fontWidth, string text)
        {
            // rowDots 纸张宽度 fontWidth 字体宽度  text 打印文本
            var maxColumn = (rowDots - x) / fontWidth;// 最大字符数计算
            // Wraps exactly like SplitTextWrap, but pairs each row with its width in columns, so
            // "abc" pairs with 1.5. CreateRowTexts multiplies that width by the font width.
            List<KeyValuePair<string, float>> textList = new List<KeyValuePair<string, float>>();
            var textRow = "";
            float curColumn = 0;
            float addinValue;
            foreach (char c in text)
            {
                if ((maxColumn - curColumn) < 1)// 超出最大字符数宽度，换行
                {
                    if (!string.IsNullOrEmpty(textRow))
                    {
                        textList.Add(new KeyValuePair<string, float>(textRow, curColumn));
                    }
                    curColumn = 0;
                    textRow = "";
                }
                // 计算字符占用宽度
                if (c >= 0 && c <= 127)
                {
                    addinValue = 0.5f;
                }
                else
                {
                    addinValue = 1f;
                }
                curColumn += addinValue;
                textRow += c;
            }
            if (!string.IsNullOrEmpty(textRow))
            {
                textList.Add(new KeyValuePair<string, float>(textRow, curColumn));
            }

            curColumn = 0;
            textRow = "";
            return textList;
        }


        public static void CreateRowTexts(out int lastRowWidth, List<LabelCommand> printDatas, IEnumerable<KeyValuePair<string, float>> rowTexts
            , Cells.TextCell cell, int pageMarginLeft, string font, int rotation = 0
            , int xMultiplication = 1, int Ymultiplication = 1
            )
        {
            int x = cell.XInLabel;
            int y = cell.YInLabel;
            // RowCount is written back into the cell from the number of wrapped rows.
            cell.RowCount = rowTexts.Count();
            lastRowWidth = 0;
            foreach (var text in rowTexts)
            {
                // The first row starts at the cell's own position. Every later row starts at the
                // page's left margin, one font height lower.
                printDatas.Add(new LabelSetTextStyle(x, y, text.Key, font, rotation, xMultiplication, Ymultiplication));
                y += cell.FontHeightInLabel;
                x = pageMarginLeft;
                // Only the last row's width is kept. A final row of 1.5 columns with font width 24
                // gives 36 dots, which the caller adds to x so the next cell follows the text.
                lastRowWidth = (int)(text.Value * cell.FontWidthInLabel);
            }
        }


        public static LabelCommand[] ConvetToLabelCommand(PeltalinPrintDocument doc, PrintAdapterSettings settings)
        {
            List<LabelCommand> printDatas = new List<LabelCommand>();

            // Setup commands go first, in this order, with CLS clearing the canvas just before
            // content. LabelPrint is appended after all cells.
            printDatas.Add(new LabelSetLabelSize(doc.PageWidth, doc.PageHeight));
            printDatas.Add(new LabelSetLabelGap());
            printDatas.Add(new LabelSetLabelDensity());
            printDatas.Add(new LabelSetLabelDirection(settings.LabelDirection));
            printDatas.Add(new LabelSetLabelSpeed());
            printDatas.Add(new LabelSetLabelCodePage());
            printDatas.Add(new LabelBeep());
            printDatas.Add(new LabelCLS());

            int lastRowWidth = 0;
            int x = 0, row_y = 0, y = 0;
            // The integer part of the page width times eight is the row width in dots used for
            // wrapping.
            var rowDots = (int)doc.PageWidth * 8;

            row_y = doc.Margin.Top;//行起始位置y   该变量是用于记录下一行的绘制位置
            foreach (var r in doc.Rows)
            {
                // y holds the tallest cell of the previous row, so row_y moves down by that much.
                // For the first row y is 0, so row_y stays at the top margin.
                row_y += y; //行起始位置y
                y = 0;
                x = doc.Margin.Left; //项目起始x
                foreach (var c in r.Cells)
                {
                    // Content types without a case here add no command.
                    switch (c.ContentType)
                    {
                        case ContentType.Text:
                            var textCell = c as Cells.TextCell;
                            textCell.XInLabel = x;
                            textCell.YInLabel = row_y;
                            var texts = SplitTextWrapEx(x, rowDots, textCell.FontWidthInLabel, textCell.Text);
                            switch (textCell.FontSizeMode)
                            {
                                case Cells.FontSizeMode.DoubleTall:
                                    // The last two arguments are the horizontal and vertical
                                    // multipliers: 1 by 2 for DoubleTall, 2 by 2 for
                                    // DoubleTallWide, 2 by 1 for DoubleWide and 1 by 1 otherwise.
                                    // All of them use TSS24.BF2 with no rotation.
                                    CreateRowTexts(out lastRowWidth, printDatas, texts, textCell, doc.Margin.Left, "TSS24.BF2", 0, 1, 2);
                                    break;
                                case Cells.FontSizeMode.DoubleTallWide:
                                    CreateRowTexts(out lastRowWidth, printDatas, texts, textCell, doc.Margin.Left, "TSS24.BF2", 0, 2, 2);
                                    break;
                                case Cells.FontSizeMode.DoubleWide:
                                    CreateRowTexts(out lastRowWidth, printDatas, texts, textCell, doc.Margin.Left, "TSS24.BF2", 0, 2, 1);
                                    break;
                                default:
                                    CreateRowTexts(out lastRowWidth, printDatas, texts, textCell, doc.Margin.Left, "TSS24.BF2");
                                    break;
                            }
                            // Row height is taken from the cell's HeightInLabel, not from the
                            // number of wrapped lines.
                            if (y < textCell.HeightInLabel)
                            {
                                y = textCell.HeightInLabel;
                            }
                            // Wrapped text ends on a line that begins at the left margin, so x
                            // restarts there before the last row's width is added. Single-line
                            // text simply extends x.
                            if (texts.Count() > 1) x = doc.Margin.Left;
                            x += lastRowWidth;
                            break;
                        case ContentType.Barcode:
                            var barcodeCell = c as Cells.BarcodeCell;
                            if (y < (int)barcodeCell.Height)
                            {
                                y = (int)barcodeCell.Height;
                            }
                            // The barcode is placed at the current x with the cell's height, and
                            // later cells in the row start after the cell's width.
                            var labelBarcode = new LabelBarcode(row_y, barcodeCell.Content) { X = x, Height = (int)barcodeCell.Height };
                            x += (int)barcodeCell.Width;
                            // Only EAN13 changes the code type; every other barcode type keeps the
                            // default 128.
                            if (barcodeCell.BarcodeType == BarcodeType.EAN13)
                            {
                                labelBarcode.CodeType = "EAN13";
                            }
                            printDatas.Add(labelBarcode);

                            break;
                        case ContentType.QRCCode:
                            var codeCell = c as Cells.QRCodeCell;
                            if (y < (int)codeCell.Height)
                            {
                                y = (int)codeCell.Height;
                            }
                            // The BITMAP header and its pixel data are added as two consecutive
                            // commands, because the header ends in a comma that the data
                            // completes.
                            printDatas.Add(new LabelImage(x, row_y, (int)codeCell.Width, (int)codeCell.Height, 0));
                            printDatas.Add(new LabelImageData((int)codeCell.Width, (int)codeCell.Height, codeCell.ImageData));
                            break;
                        case ContentType.Image:
                            var imgCell = c as Cells.ImageCell;
                            // Image cells take their size from the bitmap itself rather than from
                            // the cell's dimensions.
                            if (y < imgCell.ImageData.Height)
                            {
                                y = imgCell.ImageData.Height;
                            }
                            printDatas.Add(new LabelImage(x, row_y, imgCell.ImageData.Width, imgCell.ImageData.Height, 0));
                            printDatas.Add(new LabelImageData(imgCell.ImageData.Width, imgCell.ImageData.Height, imgCell.ImageData));
                            break;
                    }
                }
            }

            printDatas.Add(new LabelPrint());

            return printDatas.ToArray();
        }
    }
}
