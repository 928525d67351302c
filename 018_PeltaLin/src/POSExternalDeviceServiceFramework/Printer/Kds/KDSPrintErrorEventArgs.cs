namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// KDS打印失败事件参数
    /// </summary>
    public class KDSPrintErrorEventArgs
    {
        /// <summary>
        /// 打印记录
        /// </summary>
        public KdsHistory History { get; set; }
    }

    /// <summary>
    /// KDS打印成功事件参数
    /// </summary>
    public class KDSPrintSuccessEventArgs
    {
        /// <summary>
        /// 打印记录
        /// </summary>
        public KdsHistory History { get; set; }
    }

}
