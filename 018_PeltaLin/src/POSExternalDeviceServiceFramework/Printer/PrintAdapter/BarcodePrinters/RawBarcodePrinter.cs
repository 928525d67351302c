/*
 * A RAW label printer adapter that converts a task's PrintDocument into TSPL label commands with
 * the adapter's Settings. It concatenates each command's bytes into the buffer that RawPrinter
 * sends.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters
{
    /// <summary>
    /// RAW条码打印机适配器
    /// </summary>
    public class RawBarcodePrinter : RawPrinter
    {
        /// <summary>
        /// 初始化RAW条码打印机适配器
        /// </summary>
        public RawBarcodePrinter()
            : base(PrintAdapterType.RawBarcodePrinter)
        {
        }

        /// <summary>
        /// 构造打印数据
        /// </summary>
        /// <param name="printTask">打印任务</param>
        /// <returns>打印数据</returns>
        protected override byte[] GetPrintData(PrintTask printTask)
        {
            // Only PrintDocument is used; PrintDocuments is ignored.
            var snapper = LabelCommand.ConvetToLabelCommand(printTask.PrintDocument, this.Settings);
            List<byte> redata = new List<byte>();
            // Commands are appended in order, so the byte stream follows the command sequence
            // exactly.
            foreach (var com in snapper)
            {
                byte[] databytes = com.GetBytes();
                redata.AddRange(databytes);
            }
            return redata.ToArray();
        }
    }
}
