/*
 * Writes subclass-built bytes to a device path through SetupAPINativeMethods, accepting a task
 * only when that path appears among the TPL ports found on the machine.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    using PeltaLin.Infrastructure;
    using System;
    using System.Linq;

    public abstract class TPLPrinter : BasePrinter, IPrintAdapter
    {
        public TPLPrinter(PrintAdapterType adapterType) : base(adapterType)
        {
        }

        public override string GetPrintAdapterId()
        {
            // Joins the full type name and device path with no separator.
            return (base.GetType().FullName + this.DevicePath);
        }

        protected abstract byte[] GetPrintData(PrintTask printTask);

        public virtual bool Premise(PrintAction printAction)
        {
            if (string.IsNullOrEmpty(this.DevicePath))
            {
                return false;
            }
            // The port list is fetched on every call and compared exactly.
            if (!SetupAPINativeMethods.GetTplPorts().Contains<string>(this.DevicePath))
            {
                return false;
            }
            return true;
        }

        public virtual bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            byte[] buffer;
            msg = "";
            // A null buffer fails the task without contacting the device; msg stays empty either
            // way.
            if ((buffer = this.GetPrintData(printTask)) != null) 
            {
                return SetupAPINativeMethods.SendBytesToPrinter(this.DevicePath, buffer);
            }
            return false;
        }

        public string DevicePath { get; protected internal set; }
    }
}
