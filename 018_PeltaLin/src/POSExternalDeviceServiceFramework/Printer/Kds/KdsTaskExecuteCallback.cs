namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// 任务列表回调
    /// </summary>
    /// <param name="args"></param>
    public delegate void KdsTaskExecuteCallback(KdsExecuteEventArgs args);
}
