namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印队列
    /// </summary>
    public interface IPrintTaskQueue
    {
        /// <summary>
        /// 是否存在其他任务
        /// </summary>
        /// <param name="currentTask">当前任务</param>
        /// <returns></returns>
        bool HasOtherTask(PrintTask currentTask);
    }
}
