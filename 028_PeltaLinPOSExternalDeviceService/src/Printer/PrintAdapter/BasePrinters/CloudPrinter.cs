/*
 * Base for printers reached through a cloud service. Subclasses implement OnPrint, and Print turns
 * any exception it throws into a logged error, a false result and msg set to the exception
 * message. Premise always returns true, so readiness is not checked before Print.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// 云端打印机。
    /// </summary>
    public abstract class CloudPrinter
        : BasePrinter, IPrintAdapter
    {
        protected abstract bool OnPrint(IPrintTaskQueue queue, PrintTask printTask, out string msg);

        public CloudPrinter()
                : base(POSExternalDeviceServiceFramework.Printer.PrintAdapterType.CloudPrinter)
        {
        }

        public bool Premise(PrintAction printAction)
        {
            return true;
        }

        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            try
            {
                return OnPrint(queue, printTask, out msg);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("飞鹅打印机打印错误：" + ex.Message, ex);
                msg = ex.Message;
                return false;
            }
        }
    }
}
