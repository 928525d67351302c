/*
 * Sends raw bytes to a locally installed printer by name. Subclasses produce the bytes in
 * GetPrintData, and Print hands them to RawPrinterHelper.SendBytesToPrinter, whose result becomes
 * Print's result.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class RawPrinter : BasePrinter, IPrintAdapter
    {

        public RawPrinter(PrintAdapterType adapterType) : base(adapterType)
        {
        }

        /// <summary>
        /// 获取打印机名称
        /// </summary>
        public string PrinterName { get; protected internal set; }
        /// <summary>
        /// The name must be set and must appear in RawPrinterHelper.PrinterNames, the same check
        /// GDIPrinter makes.
        /// </summary>
        public virtual bool Premise(PrintAction printAction)
        {
            //打印机名称为空退出
            if (string.IsNullOrEmpty(PrinterName))
            {
                return false;
            }

            //打印机不正常退出
            if (!RawPrinterHelper.PrinterNames.Contains(PrinterName))
            {
                return false;
            }

            return true;
        }

        public virtual bool Print(PrintTask printTask, out string msg)
        {
            msg = "";
            var bytes = GetPrintData(printTask);

            // A null byte array fails without contacting the printer; msg stays empty on every
            // path.
            if (bytes == null)
                return false;

            return RawPrinterHelper.SendBytesToPrinter(PrinterName, bytes);
        }

        protected abstract byte[] GetPrintData(PrintTask printTask);


        public string GetPrintAdapterId(PrintAction printAction)
        {
            return GetType().FullName + PrinterName;
        }
    }
}
