/*
 * A network label printer adapter that turns a print task into TSPL label commands and returns
 * them as protocol objects for the base NetPrinter to send. Raw bytes are wrapped in a single
 * GeneralCommand. The private overload returns a fresh array, or an empty one for null or empty
 * input.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters
{
    /// <summary>
    /// 网口条码打印机适配器
    /// </summary>
    public class NetBarcodePrinter : NetPrinter
    {
        /// <summary>
        /// 初始化网口条码打印机适配器
        /// </summary>
        public NetBarcodePrinter()
            : base(PrintAdapterType.NetBarcodePrinter)
        {
        }

        /// <summary>
        /// 构造打印数据
        /// </summary>
        /// <param name="printData">打印数据</param>
        /// <returns>Socket客户端输入流数据</returns>
        public override IPrintProtocol[] BuildPrintData(byte[] printData)
        {
            // Raw bytes are sent as one command with no TSPL conversion.
            return BuildPrintData(new[] {new GeneralCommand(printData)
            });
        }

        /// <summary>
        /// 构造打印数据
        /// </summary>
        /// <param name="printTask">打印任务</param>
        /// <returns>Socket客户端输入流数据</returns>
        public override IPrintProtocol[] BuildPrintData(PrintTask printTask)
        {
            // Only PrintDocument is converted; a task that carries only PrintDocuments is not
            // handled here.
            var printData = LabelCommand.ConvetToLabelCommand(printTask.PrintDocument, Settings);
            return BuildPrintData(printData);
        }

        /// <summary>
        /// 构造打印数据
        /// </summary>
        /// <param name="printData">打印数据</param>
        /// <returns>Socket客户端输入流数据</returns>
        private IPrintProtocol[] BuildPrintData(params IPrintProtocol[] printData)
        {
            // Null or empty input yields an empty array rather than null, so callers can iterate
            // without a null check.
            if (printData == null || printData.Length == 0)
            {
                return new IPrintProtocol[0];
            }
            // Copies into a new array so the result does not share storage with the caller's
            // array.
            List<IPrintProtocol> bytes = new List<IPrintProtocol>();
            bytes.AddRange(printData);
            return bytes.ToArray();
        }
    }
}
