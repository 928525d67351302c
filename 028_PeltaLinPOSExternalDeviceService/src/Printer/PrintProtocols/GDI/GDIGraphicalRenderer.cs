/*
 * Draws a line, rectangle or ellipse with GDI+ in a RecF region. Each method strips "pt" from the
 * border width text and falls back to 1 if it still will not parse. It then builds a pen from an
 * HTML colour string, with the width multiplied by 0.3525, so "2pt" gives a 0.705-wide pen.
 */
using System;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using System.Drawing;
using PeltaLin.Infrastructure.Media;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI
{
	class GDIGraphicalRenderer
	{
		public static void DrawLine(Graphics graphics, RecF recf, string borderWidthStr, string colorString)
		{
			string realBorderWidthStr = borderWidthStr.Replace("pt", "");
			float fBorderWidth;
			// float.TryParse uses the current culture, so a width such as "1,5" parses differently
			// by locale.
			if (!float.TryParse(realBorderWidthStr, out fBorderWidth))
			{
				fBorderWidth=1;
			}
			Pen p = new Pen(System.Drawing.ColorTranslator.FromHtml(colorString), (float)(fBorderWidth*0.3525));

            // 需要对纵坐标进行偏移，以确保画线时线能正好出现在需要的位置。
            float y = recf.y + p.Width / 2f;

			// With y shifted down by half the pen width, the stroke's upper edge meets recf.y; a
			// 0.705-wide pen is centred 0.3525 below it.
			graphics.DrawLine(p,
			                  recf.x, y,
			                  recf.x + recf.width, y	);

		}
		
		
		public static void DrawRectangle(Graphics graphics, RecF recf, string borderWidthStr, string colorString)
		{
			string realBorderWidthStr = borderWidthStr.Replace("pt", "");
			
			float fBorderWidth;
			if (!float.TryParse(realBorderWidthStr, out fBorderWidth))
			{
				fBorderWidth=1;
			}
			
			Pen p = new Pen(System.Drawing.ColorTranslator.FromHtml(colorString), (float)(fBorderWidth*0.3525));
			// Inset keeps the whole stroke inside the given bounds, so a thicker border does not
			// enlarge the drawn rectangle.
			p.Alignment = PenAlignment.Inset;
			graphics.DrawRectangle(p, recf.x, recf.y, recf.width, recf.height);
		}

		public static void DrawCircle(Graphics graphics, RecF recf, string borderWidthStr, string colorString)
		{
			string realBorderWidthStr = borderWidthStr.Replace("pt", "");
			float fBorderWidth;
			if (!float.TryParse(realBorderWidthStr, out fBorderWidth))
			{
				fBorderWidth=1;
			}
			Pen p = new Pen(System.Drawing.ColorTranslator.FromHtml(colorString), (float)(fBorderWidth*0.3525));
			// Inset here likewise keeps the ellipse stroke within recf.
			p.Alignment = PenAlignment.Inset;
			graphics.DrawEllipse(p, recf.x, recf.y, recf.width, recf.height);

		}

	}
}
