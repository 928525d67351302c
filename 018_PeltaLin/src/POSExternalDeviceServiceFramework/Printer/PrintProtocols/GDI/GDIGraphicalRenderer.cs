/*
 * Draws lines, rectangles and ellipses for graphical template cells, each parsing a border width
 * string and a colour into a GDI+ pen.
 */
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
    class GDIGraphicalRenderer
    {
        public static void DrawLine(Graphics graphics, RecF recf,string borderWidthStr,string colorString)
        {
            float borderWidth;
            // Strips "pt" and parses the rest; anything unparsable means 1. The width is then
            // scaled by 0.3525, so "2pt" becomes a 0.705-unit pen. A null string throws on
            // Replace.
            if(!float.TryParse(borderWidthStr.Replace("pt", ""),out borderWidth))
            {
                borderWidth = 1;
            }
            Pen pen = new Pen(ColorTranslator.FromHtml(colorString), (float)(borderWidth * 0.3525));
            // Shifting y down by half the pen width puts the stroke's top edge on recf.y instead
            // of centring the stroke there; the line ignores recf.height.
            float y = recf.y + (pen.Width / 2);
            graphics.DrawLine(pen, recf.x, y, recf.x + recf.width, y);
        }

        public static void DrawRectangle(Graphics graphics, RecF recf, string borderWidthStr, string colorString)
        {
            float borderWidth;
            if (!float.TryParse(borderWidthStr.Replace("pt", ""), out borderWidth))
            {
                borderWidth = 1;
            }

            Pen pen = new Pen(ColorTranslator.FromHtml(colorString), (float)(borderWidth * 0.3525));
            pen.Alignment = PenAlignment.Inset;    //边框与边线对齐
            graphics.DrawRectangle(pen, recf.x, recf.y, recf.width, recf.height);
        }
        public static void DrawCircle(Graphics graphics, RecF recf, string borderWidthStr, string colorString)
        {
            float borderWidth;
            if (!float.TryParse(borderWidthStr.Replace("pt", ""), out borderWidth))
            {
                borderWidth = 1;
            }
            Pen pen = new Pen(ColorTranslator.FromHtml(colorString), (float)(borderWidth * 0.3525));
            pen.Alignment = PenAlignment.Inset;    //边框与边线对齐
            // DrawEllipse fits the ellipse to the rectangle, so equal width and height give a
            // circle.
            graphics.DrawEllipse(pen, recf.x, recf.y, recf.width, recf.height);
        }
    }
}
