/*
 * Sends bytes built by a subclass to a serial port. Premise requires the port to exist on the
 * machine. Print passes the GetPrintData result to a helper that opens the port at 9600 baud with
 * 8 data bits, no parity and one stop bit, writes the bytes and closes the port.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class SerialPortPrinter : BasePrinter, IPrintAdapter
    {
        protected abstract Byte[] GetPrintData(PrintTask printTask);
        public SerialPortPrinter(PrintAdapterType adapterType)
            : base(adapterType)
        {
        }

        public String Port { get; private set; }
        public virtual Boolean Premise(PrintAction printAction)
        {
            // The port list is read from the system on each call, and the name must match exactly.
            if (String.IsNullOrEmpty(this.Port) || !SerialPort.GetPortNames().Contains(this.Port))
            {
                return false;
            }
            return true;
        }

        public virtual bool Print(IPrintTaskQueue queue, PrintTask printTask, out String msg)
        {
            msg = "";
            var data = this.GetPrintData(printTask);
            if (data == null)
            {
                // Null data fails the task with an empty message.
                return false;
            }
            return SerialPortPrinterHelper.SendBytesToPrinter(this.Port, data);
        }

        public override string GetPrintAdapterId()
        {
            return GetType().FullName + this.Port;
        }
    }

    internal class SerialPortPrinterHelper 
    {
        public static bool SendBytesToPrinter(String port, Byte[] bytes)
        {
            try
            {                
                // Any failure, including a busy or missing port or a write that exceeds the 2000
                // ms timeout, becomes false with no message or log entry.
                using (var serialPort = new SerialPort(port, 9600, Parity.None, 8, StopBits.One))
                {
                    serialPort.WriteTimeout = 2000;
                    serialPort.Open();
                    serialPort.Encoding = Encoding.Default;
                    serialPort.Write(bytes, 0, bytes.Length);
                    serialPort.Close();
                }
                return true;
            }
            catch (Exception)
            {                
                return false;
            }
        }
    }
}
