/*
 * Implements the printer-information members of the reader explicitly, so they are reachable only
 * through IPrinterInfoProvider. The subclass's OnGetPrinterSize drives both the characters per
 * line and the millimetre width. It also exposes the trailing blank-line count, which is read from
 * system settings once and then cached in lastEmptyLine.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using System.Windows.Forms;

namespace PosTouch.Printer.PrintDataReader
{
	public abstract partial class TagTicketDataReader : ITextTemplatePrintDataProvider
	{
		#region 获取终端系统设置的pdf打印机信息
		string IPrinterInfoProvider.GetPrinterImagePath(string imageName)
		{
			var printerImage = PrinterImageManager.GetPrinterImage(imageName);
			// Returns null when no image is registered under that name.
			return printerImage?.imagePath;
		}

		int IPrinterInfoProvider.LineCharCount
		{
			get
			{
				// 58, 80 and 110 mm paper map to 32, 48 and 64 characters. A null or unmatched
				// size gives -1.
				var size = OnGetPrinterSize();
				if (size != null)
				{
					switch (size)
					{
						case PrintTemplateSize.Ticket58: return 32;
						case PrintTemplateSize.Ticket80: return 48;
						case PrintTemplateSize.Ticket110: return 64;
					}
				}
				return -1;
			}
		}

		int IPrinterInfoProvider.PrinterSize
		{
			get
			{
				// A null or unmatched size gives 0 instead of a width.
				var size = OnGetPrinterSize();
				if (size != null)
				{
					switch (size)
					{
						case PrintTemplateSize.Ticket58: return 58;
						case PrintTemplateSize.Ticket80: return 80;
						case PrintTemplateSize.Ticket110: return 110;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// 获取pdf 纸张规格
		/// </summary>
		/// <returns></returns>
		protected abstract PrintTemplateSize? OnGetPrinterSize();

		void IPrinterInfoProvider.CheckTemplate(object model, ref string template)
		{
			// Delegates to the virtual hook, which does nothing unless a subclass overrides it.
			OnCheckTemplate(model, ref template);
		}

		void IPrinterInfoProvider.ReportUsed()
		{
			// Adds one to the template-usage counter each time the framework reports use.
			DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.RK_TAG_PRINT_TEMPLATE_USED, 1);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// 末空行
		/// </summary>
		public int LastEmptyLine
		{
			get
			{
				if (lastEmptyLine == -1)
				{
					// Reads the setting with "0" as its default. A value that does not parse also
					// yields 0.
					if (int.TryParse(ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.PrintTemplateLineNumber, "0"), out var result))
					{
						lastEmptyLine = result;
					}
					else
					{
						lastEmptyLine = 0;
					}
				}

				return lastEmptyLine;
			}
		}

		protected virtual string GetTicketTypeName()
		{
			return null;
		}
		#endregion
	}
}
