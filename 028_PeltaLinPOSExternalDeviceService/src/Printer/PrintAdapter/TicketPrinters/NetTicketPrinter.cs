/*
 * Network ticket printer that wraps the ESC/POS content of a task in fixed state and reset
 * commands. Both public BuildPrintData overloads end in the private params overload. That overload
 * returns an empty array when there is no content, and NetPrinter.Print then reports the protocol
 * as not prepared.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    public class NetTicketPrinter : NetPrinter, IPrintProtocoAdapter, IPrintAdapter
    {
        public NetTicketPrinter() : base(PrintAdapterType.NetTicketPrinter) { }

        public override IPrintProtocol[] BuildPrintData(byte[] printData)
        {
            // Raw bytes are sent as one GeneralCommand inside the same wrapping.
            return BuildPrintData(new IPrintProtocol[] { new GeneralCommand(printData) });
        }

        public override IPrintProtocol[] BuildPrintData(PrintTask printTask)
        {
            // The task's document is converted with the adapter Settings and the task's
            // RetryTimes.
            return BuildPrintData(EscPosCommand.ConvetToEscPosCommand(printTask.PrintDocument, Settings, printTask.RetryTimes));
        }

        private IPrintProtocol[] BuildPrintData(params IPrintProtocol[] printData)
        {
            if (printData == null || printData.Length == 0)
                return new IPrintProtocol[0];

            var printList = new List<IPrintProtocol>();

            printList.Add(new EscPosOpenOrCloseAutoReturnPrintState(0x00)); // 关闭自动返回
            printList.Add(new EscPosSendRealTimeStatus(2));                 // 打印机的状态
            printList.Add(new EscPosOpenOrCloseAutoReturnPrintState(0x00)); // 关闭自动返回
            printList.AddRange(printData);                      // 实际打印的内容

            // The state request comes after the content, so it is sent only once all content
            // commands have been written.
            printList.Add(new EscPosReturnState(1));                        // 请求打印机的状态
            printList.Add(new EscPosSelectCharacterSize(0x00));             // 初始化设置 设置文字大小为正常
            printList.Add(new EscPosSelectOrCancelBoldModel(0x00));         // 初始化设置 设置文字正常
            return printList.ToArray();
        }

        /// <summary>
        /// Sends the same real-time status query and text reset as BuildPrintData, but with no
        /// content and no auto-return commands.
        /// </summary>
        public override IPrintProtocol[] GetCheckPrinterStateCommand()
        {
            return new IPrintProtocol[]
            {
                new EscPosSendRealTimeStatus(2),             // 打印机的状态
                new EscPosSelectCharacterSize(0x00),             // 初始化设置 设置文字大小为正常
                new EscPosSelectOrCancelBoldModel(0x00)         // 初始化设置 设置文字正常
            };
        }
    }
}
