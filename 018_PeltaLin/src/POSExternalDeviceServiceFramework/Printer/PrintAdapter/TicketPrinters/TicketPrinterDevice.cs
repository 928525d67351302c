namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters
{
    /// <summary>
    /// General (0) is the default when no specific ticket-printer model is set.
    /// </summary>
    public enum TicketPrinterDevice
    {
        General = 0,
        HPRT = 1,
        XPrinter = 2,
        /// <summary>
        /// 打印服务（主机转发）
        /// </summary>
        PrintService = 3,
        /// <summary>
        /// 电脑USB打印机
        /// </summary>
        USB_PC = 4,
        /// <summary>
        /// 移动设备USB打印机
        /// </summary>
        UsbMobile = 5,
        // The store's kitchen printers by their device type (061's PrintDataProvider): 0 summary/cash, 2 kitchen, 3 collation (wt-i38c).
        SummaryCash,
        KitchenPrint,
        Collation
    }
}
