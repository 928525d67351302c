/*
 * Base RFID adapter: Print sizes the label, lets a subclass draw the content in StartPrint, and
 * then prints the label through RFIDPrintProtocols.Current.SDK. Premise requires only a non-empty
 * PrinterName. The adapter id joins the full type name and PrinterName. Exceptions are caught,
 * logged and reported through msg instead of being thrown.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Drawing.Printing;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// RFID打印机-通用实现
    /// </summary>
    public class RfidPrinter : BasePrinter, IPrintAdapter
    {
        /// <summary>
        /// 初始化打印机
        /// </summary>
        /// <param name="adapterType"></param>
        public RfidPrinter(PrintAdapterType adapterType) : base(adapterType)
        {
        }

        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrinterName { get; protected internal set; }

        /// <summary>
        /// 进行打印条件检查
        /// </summary>
        /// <param name="printAction"></param>
        /// <returns></returns>
        public virtual bool Premise(PrintAction printAction)
        {
            // A null or empty name fails the check.
            if (String.IsNullOrEmpty(this.PrinterName))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 打印内容
        /// </summary>
        /// <param name="queue"></param>
        /// <param name="printTask"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            try
            {
                // msg has to be assigned on every path, and the catch block overwrites it with the
                // exception message.
                msg = "";
                var pageInfo = new PaperSize("", 100, 100);
                float width= 0.0f;
                float height= 0.0f;
                // With a single document, its page size is the label size.
                if (printTask.PrintDocument != null)
                {
					var document = printTask.PrintDocument;
					width = (float)document.PageWidth;
					height = (float)document.PageHeight;
				}
				else if (printTask.PrintDocuments != null && printTask.PrintDocuments.Count() > 0)
				{
					var document = printTask.PrintDocuments.FirstOrDefault();
					var paddingWithGraphicsUnit = document.MarginWithGraphicsUnit;
					// With several documents, the label size comes from the first document only.
					// Example: marginLeft 5, PageWidth 40, columnNum 2 and columnSpace 2 give a
					// width of 5 + 40 + (2 + 40) × 1 = 87. A rowNum of 0 leaves the height at
					// marginTop + PageHeight.
					width = paddingWithGraphicsUnit.marginLeft + (float)document.PageWidth;
					height = paddingWithGraphicsUnit.marginTop + (float)document.PageHeight;
					if (paddingWithGraphicsUnit.columnNum > 0)
						width += (paddingWithGraphicsUnit.columnSpace + (float)document.PageWidth) * (paddingWithGraphicsUnit.columnNum - 1);
					if (paddingWithGraphicsUnit.rowNum > 0)
						height += (paddingWithGraphicsUnit.rowSpace + (float)document.PageHeight)* (paddingWithGraphicsUnit.rowNum - 1);
				}
				// The order matters: the header is set before StartPrint draws cells, and
				// PrintLabel runs after all drawing. With no documents, the label is still set up
				// as 0 x 0 and printed.
				RFIDPrintProtocols.Current.SDK.InitLabelHeader(height, width);
				StartPrint(printTask);
                RFIDPrintProtocols.Current.SDK.PrintLabel();
                // True means only that no exception escaped. Per-cell drawing errors are logged
                // and swallowed inside RFIDCommand, so they never reach this catch.
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("Rfid打印失败！", ex);
                return false;
            }
        }

        /// <summary>
        /// 按要求组装好打印数据
        /// </summary>
        protected virtual void StartPrint(PrintTask printTask) { }

        /// <summary>
        /// 获取打印适配器Id
        /// </summary>
        /// <returns></returns>
        public override string GetPrintAdapterId()
            => GetType().FullName + PrinterName;
    }
}
