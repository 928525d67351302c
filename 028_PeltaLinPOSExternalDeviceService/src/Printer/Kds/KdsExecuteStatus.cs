namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// KDS任务执行的结果状态
    /// </summary>
    public enum KdsExecuteStatus
    {
        /// <summary>
        /// 未知
        /// </summary>
        None = 0,
        /// <summary>
        /// 成功
        /// </summary>
        Success = 1,
        /// <summary>
        /// 失败，重试
        /// </summary>
        FailAndRetry = 2,
        /// <summary>
        /// 失败，执行完
        /// </summary>
        FailAndFinished = 3
    }
}
