/*
 * Walks every row and cell of a template document and forwards each cell to the matching method of
 * the shared RFID SDK. Text, image and barcode rectangles are shifted by the given margins. Each
 * cell is drawn in its own try/catch, so a failing cell is logged and the remaining cells still
 * print. Rotation strings are reduced to quarter turns before they are passed on.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System;
using System.Drawing;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols
{
	public class RFIDCommand
	{
		/// <summary>
		/// 打印
		/// </summary>
		/// <param name="peltalinPrintDocument"></param>
		/// <param name="marginLeft"></param>
		/// <param name="marginTop"></param>
		public static void PrintConent(TemplateAnalyzer.PeltalinPrintDocument peltalinPrintDocument, float marginLeft = 0.0f, float marginTop = 0.0f)
		{
			RecF tmpRF;
			int tmpDeg;

			foreach (var row in peltalinPrintDocument.Rows)
			{
				foreach (var cell in row.Cells)
				{
					// Both values are reset for each cell, so nothing carries over from the
					// previous cell.
					tmpDeg = 0;
					tmpRF = null;
					// Content types without a case here are skipped without any log entry.
					switch (cell.ContentType)
					{
						case ContentType.Text:
							try
							{
								var textCell = (cell as TextCell);
								// If the cell's font family is null, the document's font family is
								// used instead.
								var font = new Font(textCell.FontFamily ?? peltalinPrintDocument.FontFamily, textCell.FontSize, textCell.FontStyle);
								// The cell's own rectangle is copied rather than shifted, so the
								// template cell keeps its coordinates across repeated prints.
								tmpRF = CopyRecF(textCell.RecF, marginLeft, marginTop);
								tmpDeg = (GetTransDeg(textCell.Transform));
								RFIDPrintProtocols.Current.SDK.PrintText(textCell.Text, font, tmpRF, textCell.Align, textCell.ColorString, tmpDeg);
							}
							catch (Exception ex)
							{
								LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Text失败！{0}", ex.Message);
							}
							break;
						case ContentType.Image:
							try
							{
								var imgCell = (cell as ImageCell);

								tmpRF = CopyRecF(imgCell.RecF, marginLeft, marginTop);
								RFIDPrintProtocols.Current.SDK.PrintImage(imgCell.ImageData, imgCell.imagePath, tmpRF);
							}
							catch (Exception ex)
							{
								LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Image失败！{0}", ex.Message);
							}
							break;
						case ContentType.Barcode:
							try
							{
								var bcodeCell = (cell as BarcodeCell);
								var font = new Font(bcodeCell.textFontFamily, bcodeCell.textFontSize, bcodeCell.textFontStyle);
								tmpRF = CopyRecF(bcodeCell.RecF, marginLeft, marginTop);
								tmpDeg = (GetTransDeg(bcodeCell.Transform));
								RFIDPrintProtocols.Current.SDK.PrintBarcode(bcodeCell.Content, font, tmpRF, bcodeCell.Align, bcodeCell.ColorString, tmpDeg);
							}
							catch (Exception ex)
							{
								LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Barcode失败！{0}", ex.Message);
							}
							break;
						case ContentType.Rfid:
							try
							{
								var rfidCell = (cell as RFIDCell);
								// RFID cells are passed whole and get no margin offset.
								RFIDPrintProtocols.Current.SDK.PrintRFIDText(rfidCell);
							}
							catch (Exception ex)
							{
								LoggerFactory.GetLogger().ErrorFormatAsync("Rfid发送Rfid失败！{0}", ex.Message);
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// 转换旋转角度为90的倍数
		/// </summary>
		/// <param name="transform"></param>
		/// <returns></returns>
		private static int GetTransDeg(string transform)
		{
			// int.TryParse sets num to 0 on failure, so a missing or unparseable transform means
			// no rotation.
			int num = 0;
			if (!string.IsNullOrEmpty(transform) && int.TryParse(transform.Replace("rotate(", "").Replace("deg)", ""), out num))
			{
				// The angle is normalised to 0..359, and integer division then gives 0..3 quarter
				// turns. Example: "rotate(-90deg)" gives -90, then 270, then 3. "rotate(45deg)"
				// gives 0.
				num %= 360;
				if (num < 0)
				{
					num += 360;
				}
			}
			return num / 90;
		}

		/// <summary>
		/// 复制RectangleF
		/// </summary>
		/// <param name="copyRecF"></param>
		/// <param name="marginLeft"></param>
		/// <param name="marginTop"></param>
		/// <returns></returns>
		private static RecF CopyRecF(RecF copyRecF, float marginLeft, float marginTop)
		{
			// This builds a new instance. Width, height and unit are copied unchanged, and only x
			// and y are moved by the margins.
			RecF tmpRF = new RecF()
			{
				x = copyRecF.x,
				y = copyRecF.y,
				width = copyRecF.width,
				height = copyRecF.height,
				graphicsUnit = copyRecF.graphicsUnit
			};
			tmpRF.x += marginLeft;
			tmpRF.y += marginTop;
			return tmpRF;
		}
	}
}
