using System.Collections.Generic;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;

namespace PosTouch.P
{
    /// <summary>
    /// 厨房单打印任务
    /// </summary>
    public class KicthenTicketPrintTask
    {
        /// <summary>
        /// 设备UId
        /// </summary>
        public long DeviceUid { get; set; }

        /// <summary>
        /// 打印何种厨房单
        /// </summary>
        public int PrintCopyIndex { get; set; }

        /// <summary>
        /// 本地打印机名称
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 云打印机名称
        /// </summary>
        public string CloudPrinterName { get; set; }

        /// <summary>
        /// 云打印机编码
        /// </summary>
        public string CloudPrinterSn { get; set; }

        /// <summary>
        /// 驱动虚拟打印机Name
        /// </summary>
        public string DrivePrintName { get; set; }

        /// <summary>
        /// 厨打打印的Data
        /// </summary>
        public List<KictchenTicketPrintModel> KictchenTicketPrintModels { get; set; }
    }
}
