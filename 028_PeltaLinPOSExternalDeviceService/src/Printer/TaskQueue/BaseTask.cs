namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue
{
    /// <summary>
    /// 任务列表中的任务基类
    /// </summary>
    public abstract class BaseTask
    {
        /// <summary>
        /// 取得FIFO队列的ID， 从GetQueueId返回的ID来查找对应的串行处理队列，不同ExecuteQueue或实例不同ID就不同
        /// </summary>
        protected internal abstract string GetQueueId();

        /// <summary>
        /// A text description of the task, kept separate from the queue ID that chooses the serial
        /// queue.
        /// </summary>
        protected internal abstract string GetTaskDesc();

        /// <summary>
        /// 执行队列
        /// </summary>
        protected internal abstract void Execute(TaskExecuteArgs args);
    }
}
