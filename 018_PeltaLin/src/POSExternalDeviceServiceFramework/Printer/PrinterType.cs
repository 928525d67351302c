namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印机类型
    /// </summary>
    public enum PrinterType
    {
        /// <summary>
        /// 网口打印机
        /// </summary>
        NetPrinter = 0,

        /// <summary>
        /// USB打印机
        /// </summary>
        RawPrinter = 1,

        /// <summary>
        /// 串口打印机
        /// </summary>
        SerialPortPrinter = 2,

        /// <summary>
        /// 标签打印机
        /// </summary>
        TPLPrinter = 3,

        /// <summary>
        /// Usb打印机
        /// </summary>
        UsbPrinter = 4,

        /// <summary>
        /// Xps打印机 支持打印时间比较长的行为，需要调整时间
        /// </summary>
        XpsPrinter = 5,

        /// <summary>
        /// GDI打印机
        /// </summary>
        GDIPrinter = 6,

        /// <summary>
        /// RFID打印机
        /// </summary>
        RFIDPrinter = 7
    }
}
