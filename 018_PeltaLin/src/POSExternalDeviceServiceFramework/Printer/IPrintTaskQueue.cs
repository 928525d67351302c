namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印任务队列
    /// </summary>
    public interface IPrintTaskQueue
    {
        /// <summary>
        /// 是否存在其他打印任务
        /// </summary>
        bool HasOtherTask(PrintTask currentTask);
    }
}
