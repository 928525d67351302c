/*
 * Renders a PeltalinPrintDocument's rows of template cells onto a GDI+ Graphics by dispatching
 * each cell on its content type to the text, image or graphical renderers. DrawGraphics places
 * cells at their own rectangles shifted by the margins and can rotate most of them.
 * DrawTicketGraphics stacks rows downward and writes the resulting height back into the document.
 * Each cell is drawn into a copy of its rectangle made by CopyRecF, because GetTransDeg rewrites
 * the rectangle it is given. GetTransDeg also changes the Graphics transform, which DrawGraphics
 * must reset after the cell.
 */
using System;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PeltaLin.Infrastructure.Barcode;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
    public abstract class GDICommand
    {
        public static void DrawGraphics(Graphics graphics, PeltalinPrintDocument peltalinPrintDocument, float marginLeft = 0, float marginTop = 0)
        {
            // dx and dy are the far page edges including margins; GetTransDeg translates to them
            // before rotating so that rotated content lands back on the page.
            float dx = (float)peltalinPrintDocument.PageWidth + marginLeft;
            float dy = (float)peltalinPrintDocument.PageHeight + marginTop;
            foreach (TemplateRow singleRow in peltalinPrintDocument.Rows)
            {
                foreach (ITemplateCell templateCell in singleRow.Cells)
                {
                    int transDeg = 0;
                    RecF recf = null;
                    // Each case casts with as and uses the result unchecked, so a cell's
                    // ContentType must match its concrete class. Image cells are never rotated,
                    // and content types without a case draw nothing.
                    switch (templateCell.ContentType)
                    {
                        case ContentType.Text:
                            TextCell textCell = templateCell as TextCell;
                            // The cell's font family falls back to the document's, and the size is
                            // taken in the Graphics page unit.
                            Font font = new Font(textCell.FontFamily??peltalinPrintDocument.FontFamily, textCell.FontSize, textCell.FontStyle, graphics.PageUnit);
                            recf = CopyRecF(textCell.RecF, marginLeft, marginTop);
							transDeg = GetTransDeg(graphics, dx, dy, textCell.Transform, recf);

                            GDITextRenderer.DrawText(graphics, textCell.Text, font, recf, textCell.Align, textCell.ColorString);
                            break;
                        case ContentType.Image:
                            ImageCell imageCell = templateCell as ImageCell;
                            recf = CopyRecF(imageCell.RecF, marginLeft, marginTop);
                            GDIImageRenderer.DrawImg(graphics, imageCell.ImageData, recf);
                            break;
                        case ContentType.Barcode:
                            BarcodeCell barcodeCell = templateCell as BarcodeCell;
                            Font font2 = new Font(barcodeCell.textFontFamily, barcodeCell.textFontSize, barcodeCell.textFontStyle, graphics.PageUnit);
                            recf = CopyRecF(barcodeCell.RecF, marginLeft, marginTop);
							transDeg = GetTransDeg(graphics, dx, dy, barcodeCell.Transform, recf);

                            // EAN13 goes to its own renderer; every other barcode type goes
                            // through the generic barcode image.
                            if (barcodeCell.BarcodeType == BarcodeType.EAN13)
                            {
                                GDIImageRenderer.DrawEAN13BarcodeImage(graphics, barcodeCell.Content, font2, recf, barcodeCell.UseFixedWidth, barcodeCell.Align, barcodeCell.ColorString);
                            }
                            else
                            {
                                GDIImageRenderer.DrawBarcodeImg(graphics, barcodeCell.Content, font2, recf, barcodeCell.UseFixedWidth, barcodeCell.Align, barcodeCell.ColorString);
                            }
                            break;
                        case ContentType.QRCCode:
                            QRCodeCell qrcodeCell = templateCell as QRCodeCell;
                            recf = CopyRecF(qrcodeCell.RecF, marginLeft, marginTop);
							transDeg = GetTransDeg(graphics, dx, dy, qrcodeCell.Transform, recf);
                            GDIImageRenderer.DrawImg(graphics, qrcodeCell.ImageData, recf);
                            break;
                        case ContentType.Line:
                            LineCell lineCell = templateCell as LineCell;
                            recf = CopyRecF(lineCell.RecF, marginLeft, marginTop);
							transDeg = GetTransDeg(graphics, dx, dy, lineCell.Transform, recf);
                            GDIGraphicalRenderer.DrawLine(graphics, recf, lineCell.BorderWidth, lineCell.ColorString);
                            break;
                        case ContentType.Rectangle:
                            GraphicalCell rectgulars = templateCell as GraphicalCell;
                            recf = CopyRecF(rectgulars.RecF, marginLeft, marginTop);
							transDeg = GetTransDeg(graphics, dx, dy, rectgulars.Transform, recf);
                            GDIGraphicalRenderer.DrawRectangle(graphics, recf, rectgulars.BorderWidth, rectgulars.ColorString);
                            break;
                        case ContentType.Circle:
                            GraphicalCell circle = templateCell as GraphicalCell;
							recf = CopyRecF(circle.RecF, marginLeft, marginTop);
							transDeg = GetTransDeg(graphics, dx, dy, circle.Transform, recf);
                            GDIGraphicalRenderer.DrawCircle(graphics, recf, circle.BorderWidth, circle.ColorString);
                            break;
                    }
					// GetTransDeg alters the transform only for a positive angle. ResetTransform
					// returns to identity, so any transform the caller set on graphics before this
					// call is lost after the first rotated cell.
					if (transDeg > 0)
					{
						graphics.ResetTransform();
					}
                }
            }
        }


        /// <summary>
        /// Lays rows out top to bottom: dy accumulates half of each row's last text-cell height
        /// (truncated), and after the loop PageHeight becomes dy plus 10. For example, two rows
        /// whose last text cells are 30 and 25 high give dy = 15 + 12 = 27 and PageHeight 37. A row
        /// with no text cell adds nothing.
        /// </summary>
        public static void DrawTicketGraphics(Graphics graphics, PeltalinPrintDocument peltalinPrintDocument)
        {
            int dy = 0;
            foreach (TemplateRow singleRow in peltalinPrintDocument.Rows)
            {
                int tmpheight = 0;
                int tmpusedwidth = 0;

                foreach (ITemplateCell templateCell in singleRow.Cells)
                {
                    RecF recf = null;
                    switch (templateCell.ContentType)
                    {
                        case ContentType.Text:
                            TextCell textCell = templateCell as TextCell;
                            Font font = new Font(textCell.FontFamily ?? peltalinPrintDocument.FontFamily, textCell.FontSize, textCell.FontStyle, graphics.PageUnit);
                            tmpheight = textCell.HeightInLabel;
                            recf = new RecF()
                            {
                                x = textCell.XInLabel + tmpusedwidth,
                                y = textCell.YInLabel + dy,
                                height = textCell.HeightInLabel,
                                width = textCell.WidthInLabel
                            };
                            GDITextRenderer.DrawText(graphics, textCell.Text, font, recf, textCell.Align, textCell.ColorString);
                            // The next text cell in the row is shifted right by half of this
                            // cell's width, not by a running total. With widths 100 then 60, the
                            // second cell is shifted by 50 and a third by 30.
                            tmpusedwidth = (int)(textCell.WidthInLabel * 0.5);
                            break;
                        case ContentType.Image:
                            ImageCell imageCell = templateCell as ImageCell;
                            // Image and barcode cells draw into a copy of their own rectangle.
                            recf = CopyRecF(imageCell.RecF, 0, 0);
                            GDIImageRenderer.DrawImg(graphics, imageCell.ImageData, recf);
                            break;
                        case ContentType.Barcode:
                            BarcodeCell barcodeCell = templateCell as BarcodeCell;
                            Font font2 = new Font(barcodeCell.textFontFamily, barcodeCell.textFontSize, barcodeCell.textFontStyle, graphics.PageUnit);
                            // Barcodes here always use the generic renderer, EAN13 included, and
                            // neither images nor barcodes are shifted by dy.
                            recf = CopyRecF(barcodeCell.RecF, 0, 0);
                            GDIImageRenderer.DrawBarcodeImg(graphics, barcodeCell.Content, font2, recf, barcodeCell.UseFixedWidth, barcodeCell.Align, barcodeCell.ColorString);
                            break;
                    }
                }

                dy += (int)(tmpheight * 0.5);
            }
            peltalinPrintDocument.PageHeight = dy + 10;
        }

        /// <summary>
        /// 获取旋转角度，并根据需要调整图纸的旋转和坐标转换
        /// </summary>
        private static int GetTransDeg(Graphics graphics, float dx, float dy,string transform,RecF recf)
        {
            // Parses a transform such as "rotate(90deg)" into degrees normalised to 0..359, so
            // "rotate(-90deg)" gives -90 and then 270. A null, empty or unparsable string, or a
            // fractional value such as "rotate(45.5deg)", leaves 0 and nothing changes.
            int transDeg = 0;
            if (!string.IsNullOrEmpty(transform))
            {
                if (int.TryParse(transform.Replace("rotate(", "").Replace("deg)", ""), out transDeg))
                {
                    transDeg %= 360;
                    if (transDeg < 0)
                    {
                        transDeg += 360;
                    }
                }
            }
            if (transDeg > 0)
            {
                // For 90, 180 and 270, the translation and the rewritten recf cancel out, so the
                // rectangle's top-left lands at its original page position and the content turns
                // clockwise about it. For example, with dx 100 and a rect at (20,30), case 90
                // gives recf (30,80); rotating that by 90 gives (-80,30), and adding (100,0)
                // returns (20,30).
                switch (transDeg)
                {
                    case 90:
                        graphics.TranslateTransform(dx, 0);
						float tmpSwap = dx - recf.x;
                        recf.x = recf.y;
                        recf.y = tmpSwap;
                        break;
                    case 180:
                        graphics.TranslateTransform(dx, dy);
                        recf.y = dy - recf.y;
                        recf.x = dx - recf.x;
                        break;
                    case 270:
                        graphics.TranslateTransform(0, dy);
                        tmpSwap = recf.x;
                        recf.x = dy - recf.y;
                        recf.y = tmpSwap;
                        break;
                }
                // Other positive angles, such as 45, get the rotation alone, with no translation
                // and recf left as passed.
                graphics.RotateTransform(transDeg);
            }
            return transDeg;
        }


        /// <summary>
        /// 拷贝RecF，并根据maring调整在纸张页面中的位置
        /// </summary>
        private static RecF CopyRecF(RecF copyRecF, float marginLeft, float marginTop)
        {
            RecF recF = new RecF()
            {
                x = copyRecF.x,
                y = copyRecF.y,
                width = copyRecF.width,
                height = copyRecF.height,
                graphicsUnit = copyRecF.graphicsUnit
            };
            // The margins are added only to the copy, so the cell's own RecF stays unchanged for
            // later draws.
            recF.x += marginLeft;
            recF.y += marginTop;
            return recF;
        }
    }
}
