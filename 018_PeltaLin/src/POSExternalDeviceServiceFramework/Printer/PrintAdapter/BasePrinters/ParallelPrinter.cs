/*
 * Base for printers on a parallel port addressed by a system device name. Premise accepts work
 * only when that name was found among the machine's parallel ports. Print writes the bytes the
 * subclass builds in GetPrintData to the device in one call. If anything throws, it logs the
 * exception and returns false with the exception message in msg.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class ParallelPrinter : BasePrinter, IPrintAdapter
    {
        /// <summary>
        ///  并口设备配置的计算机系统设备的标识符。
        /// </summary>
        public string DeviceId { get; protected internal set; }

        protected abstract byte[] GetPrintData(PrintTask printTask);

        public ParallelPrinter(PrintAdapterType adapterType) : base(adapterType)
        {
        }

        /// <summary>
        /// The identifier is the short type name and the device name joined by "@".
        /// </summary>
        public override string GetPrintAdapterId()
        {
            return this.GetType().Name + "@" + this.DeviceId;
        }

        /// <summary>
        /// Checks only that the port is listed. Whether it can be opened is checked later, inside
        /// WriteData.
        /// </summary>
        public bool Premise(PrintAction printAction)
        {
            if (string.IsNullOrEmpty(this.DeviceId)) return false;
            return ParallelPrinterHelper.ContainsDevice(this.DeviceId);
        }

        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            bool r = false;
            msg = string.Empty;
            try
            {
                var printData = this.GetPrintData(printTask);
                r = ParallelPrinterHelper.WriteData(this.DeviceId, printData);
            }
            catch(Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(string.Format("并口设备（{0}）打印出现异常：{1}", this.DeviceId, ex.Message), ex);
                msg = ex.Message;
            }
            return r;
        }
    }
}
