namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// Values are implicit from 0, so inserting a member in the middle shifts every member after
    /// it.
    /// </summary>
    public enum PrinterType
    {
        /// <summary>
        /// 网络打印机
        /// </summary>
        NetPrinter,
        /// <summary>
        /// Raw打印机
        /// </summary>
        RawPrinter,
        /// <summary>
        /// USB/串口打印机
        /// </summary>
        SerialPortPrinter,
        /// <summary>
        /// 图片打印机
        /// </summary>
        TPLPrinter,
        /// <summary>
        /// 通过系统USB接口直接输出的打印机
        /// </summary>
        UsbPrinter
    }
}
