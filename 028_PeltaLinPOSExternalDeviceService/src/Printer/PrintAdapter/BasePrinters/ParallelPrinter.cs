/*
 * Sends a task's bytes to the one parallel-port device named by DeviceId. Subclasses render the
 * task into bytes through GetPrintData. Print hands those bytes to ParallelPrinterHelper.WriteData
 * and returns that call's result as its own.
 */
using System;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class ParallelPrinter
        : BasePrinter, IPrintAdapter
    {
        public ParallelPrinter(PrintAdapterType adapterType)
            : base(adapterType)
        {
        }

        /// <summary>
        /// Set by the owning code; AutoSerialParallelPrinter, for example, assigns the port name.
        /// It is used both in the adapter id and as the write target.
        /// </summary>
        public string DeviceId { get; protected internal set; }

        public override string GetPrintAdapterId()
        {
            // For example, a subclass named X on LPT1 gives "X@LPT1".
            return GetType().Name + "@" + DeviceId;
        }

        /// <summary>
        /// Not ready when no device is set. Otherwise readiness is whatever
        /// ParallelPrinterHelper.ContainsDevice returns for it.
        /// </summary>
        public bool Premise(PrintAction printAction)
        {
            if (string.IsNullOrEmpty(DeviceId))
            {
                return false;
            }
            else
            {
                return ParallelPrinterHelper.ContainsDevice(DeviceId);
            }
        }

        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            bool result = false;
            // msg stays empty when WriteData just returns false. Only an exception fills it.
            msg = string.Empty;
            try
            {
                byte[] data = GetPrintData(printTask);
                result = ParallelPrinterHelper.WriteData(DeviceId, data);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("并口设备（{0}）打印出现异常：{1}", DeviceId, ex.Message), ex);
                msg = ex.Message;
            }
            return result;
        }

        protected abstract byte[] GetPrintData(PrintTask printTask);
    }
}
