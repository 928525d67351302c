/*
 * Carries the outcome of one KDS send attempt to the task's execute callback. The send task builds
 * it after each attempt with the start time, the resulting status, the task, the queue task that
 * ran it and the queue's execution args. The message is held as a StringBuilder and becomes a
 * string only when Message is first read.
 */
using System;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// 代表KDS打印队列执行的参数
    /// </summary>
    public class KdsExecuteEventArgs : EventArgs
    {
        KdsExecuteStatus status;
        /// <summary>
        /// Kept as a builder so the sender can pass its text unconverted; Message converts it once
        /// and caches the result in message.
        /// </summary>
        StringBuilder messageBuilder;
        string message;

        KdsTask task;
        BaseTask sendingTask;
        TaskExecuteArgs executingArgs;

        DateTime beginTime;

        internal KdsExecuteEventArgs(DateTime beginTime, KdsExecuteStatus status, StringBuilder messageBuilder, KdsTask task, BaseTask sendingTask, TaskExecuteArgs executingArgs)
        {
            this.beginTime = beginTime;
            this.status = status;
            this.messageBuilder = messageBuilder;
            this.task = task;
            this.sendingTask = sendingTask;
            this.executingArgs = executingArgs;
        }

        /// <summary>
        /// 代表线程执行任务开始的时间
        /// </summary>
        public DateTime BeginTime { get { return beginTime; } }

        /// <summary>
        /// 打印任务执行的结果
        /// </summary>
        public KdsExecuteStatus Status { get { return status; } }

        /// <summary>
        /// 打印执行的任务
        /// </summary>
        public KdsTask Task { get { return task; } }

        /// <summary>
        /// 打印任务执行的队列
        /// </summary>
        public BaseTask SendingTask { get { return sendingTask; } }

        /// <summary>
        /// 打印任务的选项
        /// </summary>
        public TaskExecuteArgs ExecutingArgs { get { return executingArgs; } }

        /// <summary>
        /// 打印任务执行的结果信息
        /// </summary>
        public string Message {
            get
            {
                // Converts lazily and caches the string. If the builder is null, Message returns
                // null. Anything appended to the builder after the first read does not appear in
                // Message.
                if (message == null && messageBuilder != null)
                    message = messageBuilder.ToString();
                return message;
            }
        }
    }
}
