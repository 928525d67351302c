/*
 * Draws a laid-out PeltalinPrintDocument onto a GDI+ Graphics. It walks the rows in order and,
 * within each row, the cells. Each cell goes to GDITextRenderer or GDIImageRenderer according to
 * its ContentType. Every cell already carries its own rectangle, so this code only adds the
 * marginLeft argument and the document's top margin.
 */
using System.Drawing;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
    public abstract class GDICommand
    {
        public static void DrawGraphics(Graphics graphics, PeltalinPrintDocument peltalinPrintDocument, float marginLeft = 0)
        {
            // When the document has no MarginWithGraphicsUnit, the top offset is 0.
            var marginTop = peltalinPrintDocument.MarginWithGraphicsUnit?.marginTop ?? 0;
            foreach (TemplateRow row in peltalinPrintDocument.Rows)
            {
                foreach (ITemplateCell cell in row.Cells)
                {
                    // Content types without a case here, such as QR code cells, draw nothing on
                    // this path.
                    switch (cell.ContentType)
                    {
                        case ContentType.Text:
                            var textCell = cell as TextCell;
                            // The font size is given in graphics.PageUnit, so it is read in the
                            // same unit as the cell rectangles.
                            var font = new Font(textCell.FontFamily, textCell.FontSize, textCell.FontStyle, graphics.PageUnit);
                            GDITextRenderer.DrawText(graphics, textCell.Text, font, textCell.RecF, textCell.Align, marginLeft, marginTop);
                            break;
                        case ContentType.Image:
                            var imgCell = cell as ImageCell;
                            GDIImageRenderer.DrawImg(graphics, imgCell.ImageData, imgCell.RecF, marginLeft, marginTop);
                            break;
                        case ContentType.Barcode:
                            var barCell = cell as BarcodeCell;
                            var barCodeFont = new Font(barCell.textFontFamily, barCell.textFontSize, barCell.textFontStyle, graphics.PageUnit);
                            GDIImageRenderer.DrawBarcodeImg(graphics, barCell.Content, barCodeFont, barCell.RecF, barCell.Align, marginLeft, marginTop);
                            break;
                    }
                }
            }
        }
    }
}
