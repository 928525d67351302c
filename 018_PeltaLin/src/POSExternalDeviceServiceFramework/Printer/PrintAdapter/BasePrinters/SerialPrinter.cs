/*
 * Serial adapter whose baud rate defaults to 9600 and can be changed by subclasses. It writes
 * subclass-built bytes through SerialPrinterHelper.WriteData, logs any failure and returns the
 * error text in msg.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data.Log;
    using System;
    using System.IO.Ports;

    public abstract class SerialPrinter : BasePrinter, IPrintAdapter
    {
        public SerialPrinter(PrintAdapterType adapterType) : base(adapterType)
        {
            this.BaudRate = 9600;
        }

        public override string GetPrintAdapterId()
        {
            // Uses the short type name and an @ separator, unlike the other adapters here, which
            // use the full type name with no separator.
            return (base.GetType().Name + "@" + this.DeviceId);
        }

        protected abstract byte[] GetPrintData(PrintTask printTask);

        public bool Premise(PrintAction printAction)
        {
            // Only checks that a device id is set; the port is not checked against the ports
            // present.
            return !string.IsNullOrEmpty(this.DeviceId);
        }

        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            bool str;
            msg = string.Empty;
            try
            {
                // GetPrintData runs inside the try, so its exceptions, a null result (which fails
                // at data.Length) and port errors all end as false with the exception message.
                SerialPrinterHelper.WriteData(this.DeviceId, this.BaudRate, this.GetPrintData(printTask));
                str = true;
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("并口设备（{0}）打印出现异常：{1}", this.DeviceId, exception.Message), exception);
                msg = exception.Message;
                str = false;
            }
            return str;
        }

        public string DeviceId { get; protected internal set; }

        public int BaudRate { get; protected internal set; }
    }
}
