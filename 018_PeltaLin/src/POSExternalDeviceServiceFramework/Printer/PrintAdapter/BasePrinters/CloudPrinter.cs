/*
 * Base for cloud printers that routes every print through the subclass's OnPrint and turns any
 * exception into a logged failure.
 */
using System;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class CloudPrinter : BasePrinter, IPrintAdapter
    {
        public CloudPrinter() : base(PrintAdapterType.CloudPrinter) { }

        public bool Premise(PrintAction printAction)
        {
            return true;
        }

        /// <summary>
        /// Exceptions from OnPrint are logged, returned in msg and reported as false rather than
        /// thrown to the caller.
        /// </summary>
        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            try
            {
                return OnPrint(queue, printTask, out msg);
            }
            catch (Exception ee)
            {
                LoggerFactory.GetLogger().ErrorAsync("飞鹅打印机打印错误：" + ee.Message, ee);
                msg = ee.Message;
                return false;
            }
        }

        protected abstract bool OnPrint(IPrintTaskQueue queue, PrintTask printTask, out string msg);
    }
}
