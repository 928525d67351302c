namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// USB打印回调
    /// </summary>
    public delegate void DoUsbPrintCallback(IUsePrintArgs args, object state);
}
