/*
 * Draws a parsed print document through the calls of RFIDPrintProtocols.Current.SDK by walking
 * every row and every cell, sending text, image, barcode and RFID cells to the matching call.
 * Before drawing, positions are copied and shifted by the page margins, and rotation strings are
 * reduced to quarter turns. Long text is broken into lines by inserting a marker string and
 * splitting on it. Each cell is drawn inside its own try/catch, so a failing cell is logged and
 * the remaining cells still print.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
    public class RFIDCommand
    {

        /// <summary>
        /// 调用标签绘制方法绘内容
        /// </summary>
        /// <param name="peltalinPrintDocument"></param>
        public static void PrintConent(PeltalinPrintDocument peltalinPrintDocument, float marginLeft = 0, float marginTop = 0)
        {
            // Both values are reset for every cell, so nothing from the previous cell carries into
            // a branch that does not set them.
            RecF recf_offset;
            int ang;
            foreach (var row in peltalinPrintDocument.Rows)
            {
                foreach (var cell in row.Cells)
                {
                    ang = 0;
                    recf_offset = null;
                    // Content types without a case here are skipped without logging.
                    switch (cell.ContentType)
                    {
                        case ContentType.Text:
                            try
                            {
                                var textCell = cell as TextCell;
                                // The cell's own font family is used when set, otherwise the
                                // document-wide family.
                                Font font = new Font(textCell.FontFamily ?? peltalinPrintDocument.FontFamily, textCell.FontSize, textCell.FontStyle);
                                recf_offset = CopyRecF(textCell.RecF, marginLeft, marginTop);
                                ang = GetTransDeg(textCell.Transform);

                                string preInsertText = textCell.Text;
                                // The break width is counted in byte units: the rectangle width
                                // divided by the font size, then doubled, because Insert counts a
                                // character above 255 as two and any other as one. For width 100
                                // and size 10 this gives 20, so about 20 single-byte or 10
                                // double-byte characters fit on a line.
                                string postInsertText = Insert(preInsertText, recf_offset.width / font.Size * 2, "!@#", true);
                                if (postInsertText.Contains("!@#"))
                                {
                                    // Lines are printed one font size apart and printing stops
                                    // once the remaining height goes negative. The check comes
                                    // after each print, so with height 30 and size 12 three lines
                                    // print, leaving 18, 6 and then -6.
                                    float height = recf_offset.height;
                                    string[] strs = postInsertText.Split(new string[] { "!@#" }, StringSplitOptions.None);
                                    recf_offset.height = textCell.FontSize;
                                    foreach (string s in strs)
                                    {
                                        RFIDPrintProtocols.Current.SDK.PrintText(s, font, recf_offset, textCell.Align, textCell.ColorString, ang);
                                        recf_offset.y += textCell.FontSize;
                                        height -= textCell.FontSize;
                                        if (height < 0) break;
                                    }
                                }
                                else
                                {
                                    // Text that needs no break is printed as a single line in a
                                    // box one font size tall.
                                    recf_offset.height = textCell.FontSize;
                                    RFIDPrintProtocols.Current.SDK.PrintText(preInsertText, font, recf_offset, textCell.Align, textCell.ColorString, ang);
                                }
                            }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Text失败！{0}", ex.Message);
                            }

                            break;
                        case ContentType.Image:
                            try
                            {
                                var img = cell as ImageCell;
                                recf_offset = CopyRecF(img.RecF, marginLeft, marginTop);
                                RFIDPrintProtocols.Current.SDK.PrintImage(img.ImageData, img.imagePath, recf_offset);
                            }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Image失败！{0}", ex.Message);
                            }
                            break;
                        case ContentType.Barcode:
                            try
                            {
                                var barcodeCell = cell as BarcodeCell;
                                Font font = new Font(barcodeCell.textFontFamily, barcodeCell.textFontSize, barcodeCell.textFontStyle);
                                recf_offset = CopyRecF(barcodeCell.RecF, marginLeft, marginTop);
                                ang = GetTransDeg(barcodeCell.Transform);
                                // The barcode's font comes from the cell's own text font settings,
                                // not from the document's family.
                                RFIDPrintProtocols.Current.SDK.PrintBarcode(barcodeCell, font, recf_offset, ang);
                            }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Barcode失败！{0}", ex.Message);
                            }
                            break;
                        case ContentType.Rfid:
                            try
                            {
                                var rfidCell = cell as RFIDCell;
                                // RFID cells are passed whole and carry no rectangle here, so no
                                // margin shift or rotation applies to them.
                                RFIDPrintProtocols.Current.SDK.PrintRFIDText(rfidCell);
                            }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid发送Rfid失败！{0}", ex.Message);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 获取旋转角度
        /// </summary>
        /// <param name="transform"></param>
        /// <returns></returns>
        static int GetTransDeg(string transform)
        {
            // Expects a value such as rotate(-90deg). Stripping the wrapper leaves -90, % 360
            // keeps it at -90, and the sign fix turns it into 270, so the method returns 3. Angles
            // between quarter turns round down, so 45 gives 0. A missing or unparseable value also
            // gives 0, because TryParse writes 0 on failure.
            int ang = 0;
            if (!string.IsNullOrEmpty(transform) && int.TryParse(transform.Replace("rotate(", "").Replace("deg)", ""), out ang))
            {
                ang = ang % 360;
                if (ang < 0)
                {
                    ang += 360;
                }
            }

            //  0 不旋转
            //  1 顺时针旋转90°
            //  2 顺时针旋转180°
            //  3 顺时针旋转270°
            return ang / 90;
        }
        /// <summary>
        /// 复制区域
        /// </summary>
        /// <param name="copyRecF"></param>
        /// <param name="marginLeft"></param>
        /// <param name="marginTop"></param>
        /// <returns></returns>
        static RecF CopyRecF(RecF copyRecF, float marginLeft, float marginTop)
        {
            // Returns a new rectangle so the text branch can change its y and height per line
            // without altering the cell's stored RecF.
            return new RecF
            {
                x = copyRecF.x + marginLeft,
                y = copyRecF.y + marginTop,
                width = copyRecF.width,
                height = copyRecF.height,
                graphicsUnit = copyRecF.graphicsUnit
            };
        }



        internal static string Insert(String text, float length, String value, Boolean loop = false)
        {
            if (text == null) return "";
            if (string.IsNullOrEmpty(text)) return text;
            string result = text;
            // The early exit measures bytes in the system default encoding. The loop below uses
            // its own count: two units for a character above 255 and one for any other.
            int totleLength = Encoding.Default.GetByteCount(text);
            if (totleLength <= length) return text;
            totleLength = text.Length;
            int addedLength = 0;    // 已添加长度
            int prepareAddLength = 0; // 待添加长度
            int insertNum = 0;
            for (int i = 0; i < totleLength; i++)
            {
                if (text[i] > 255)
                {
                    prepareAddLength += 2;
                }
                else
                {
                    prepareAddLength += 1;
                }
                // Worked example with length 4 on abcdefghij: the first marker goes after d when
                // the count reaches 4, and addedLength becomes 5. The next threshold is therefore
                // 9, so the second marker goes after i, giving abcd!@#efghi!@#j.
                if (prepareAddLength >= length + addedLength)
                {
                    // i indexes the original text, so the position is shifted right by the marker
                    // length times the number of markers already inserted. Without loop, only the
                    // first break is made.
                    result = result.Insert(i + 1 + (value.Length * insertNum++), value);
                    if (!loop)
                    {
                        break;
                    }
                    addedLength = prepareAddLength + 1;
                }
            }
            return result;
        }
    }
}
