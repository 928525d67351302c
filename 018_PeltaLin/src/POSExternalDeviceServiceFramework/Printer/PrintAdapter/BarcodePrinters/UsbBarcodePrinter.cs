/*
 * A USB label printer adapter that converts a task's PrintDocument into TSPL label commands with
 * the adapter's Settings. It concatenates the command bytes into the buffer that UsbPrinter sends
 * to the device path.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters
{
    /// <summary>
    /// USB条码打印机适配器
    /// </summary>
    public class UsbBarcodePrinter : UsbPrinter
    {
        /// <summary>
        /// 初始化USB条码打印机适配器
        /// </summary>
        public UsbBarcodePrinter()
            : base(PrintAdapterType.USBBarcodePrinter)
        {
        }

        /// <summary>
        /// 构造USB打印适配器的指令数据类型
        /// </summary>
        /// <param name="printTask">打印任务</param>
        /// <returns>指令数据</returns>
        protected override byte[] GetPrintData(PrintTask printTask)
        {
            // Only PrintDocument is converted; PrintDocuments is not used by this adapter.
            var snapper = LabelCommand.ConvetToLabelCommand(printTask.PrintDocument, this.Settings);
            List<byte> redata = new List<byte>();
            // Each command's bytes are appended in order to form one contiguous payload.
            foreach (var com in snapper)
            {
                byte[] databytes = com.GetBytes();
                redata.AddRange(databytes);
            }
            return redata.ToArray();
        }
    }
}
