namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// 自定义打印机类型
    /// </summary>
    internal enum CustomPrinterType
    {
        /// <summary>
        /// Eldeto is the only custom printer type. None means the ordinary handling is used.
        /// </summary>
        None = 0,
        Eldeto = 1
    }
}
