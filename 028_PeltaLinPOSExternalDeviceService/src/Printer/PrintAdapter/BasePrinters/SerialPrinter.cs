/*
 * Sends a task's bytes to the one serial port named by DeviceId at BaudRate, using
 * SerialPrinterHelper.WriteData for the port I/O. Subclasses render the task into bytes through
 * GetPrintData. Print reports success whenever the write completes without throwing. Otherwise it
 * logs, returns false and puts the exception message in msg.
 */
using System;
using System.IO.Ports;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class SerialPrinter
        : BasePrinter, IPrintAdapter
    {
        public string DeviceId { get; protected internal set; }

        /// <summary>
        /// Defaults to 9600, the rate that AutoSerialParallelPrinter leaves out of its adapter id.
        /// </summary>
        public int BaudRate { get; protected internal set; } = 9600;

        public SerialPrinter(PrintAdapterType adapterType)
            : base(adapterType)
        {
        }

        public override string GetPrintAdapterId()
        {
            return this.GetType().Name + "@" + DeviceId;
        }

        /// <summary>
        /// Only checks that a port name is set. Whether the port exists or responds is first found
        /// out when Print opens it.
        /// </summary>
        public bool Premise(PrintAction printAction)
        {
            if (string.IsNullOrEmpty(DeviceId))
            {
                return false;
            }
            return true;
        }

        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            msg = string.Empty;
            try
            {
                var data = GetPrintData(printTask);
                SerialPrinterHelper.WriteData(DeviceId, BaudRate, data);
                // No acknowledgement is read back, so true means the bytes were written within the
                // write timeout, not that a ticket came out.
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("串口设备（{0}）打印出现异常：{1}", DeviceId, ex.Message), ex);
                msg = ex.Message;
                return false;
            }
        }

        protected abstract byte[] GetPrintData(PrintTask printTask);
    }
}
