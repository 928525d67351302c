/*
 * A KDS job pairs shared order properties with a target address and text content. It also lazily
 * owns a KdsHistory record that tracks send state across retries. It is built either from fresh
 * properties, in which case the history is created on first use, or from a stored history, which
 * is reused as is. It provides helpers to save or update the history through the
 * IKdsHistoryRepository resolved from ObjectsContainer. KdsExecuteEventArgs carries one attempt's
 * result to the task's callback.
 */
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using System;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    /// <summary>
    /// KDS打印任务
    /// </summary>
    public class KdsTask
    {
        /// <summary>
        /// Stays null for tasks built from properties until CheckInitHistory runs.
        /// </summary>
        private KdsHistory history;
        private CommonProperty properties;
        private string address;
        private string content;
        private byte[] kdsContent;
        private KdsTaskExecuteCallback executecallback;

        /// <summary>
        /// The history is not created here. It waits until CheckInitHistory, so constructing a task
        /// has no repository side effect.
        /// </summary>
        public KdsTask(CommonProperty properties, string address, string content)
        {
            this.properties = properties;
            this.address = address;
            this.content = content;
        }

        /// <summary>
        /// Rebuilds the properties from a stored record and keeps that same record. The TryCounter,
        /// status and Id carry over, and CheckInitHistory will not create a second record.
        /// </summary>
        public KdsTask(KdsHistory h)
        {
            this.properties = new CommonProperty()
            {
                OrderSN = h.OrderSn,
                Description = h.Description,
                DeviceId = h.DeviceId,
                DeviceName = h.DeviceName,
                TableInfo = h.TableInfo,
                ProductInfo = h.ProductInfo,
                CashierInfo = h.CashierInfo,
            };
            this.address = h.DeviceAddress;
            this.content = h.Content;
            history = h;
        }

        public CommonProperty Properties { get { return properties; } }

        /// <summary>
        /// KDS IP地址
        /// </summary>
        public string Address
        {
            get { return address; }
        }

        /// <summary>
        /// 打印内容
        /// </summary>
        public string Content { get { return content; } }

        /// <summary>
        /// Kds内容
        /// </summary>
        public byte[] KdsContent
        {
            // The bytes are encoded with Encoding.Default once and cached. A null content yields
            // null on every access.
            get
            {
                if (kdsContent == null && content != null)
                {
                    kdsContent = Encoding.Default.GetBytes(content);
                }
                return kdsContent;
            }
        }

        /// <summary>
        /// 打印记录
        /// </summary>
        public KdsHistory History { get => history; }

        /// <summary>
        /// 执行回调
        /// </summary>
        public KdsTaskExecuteCallback ExecuteCallback { get => executecallback; set => executecallback = value; }

        /// <summary>
        /// Creates a history only when none exists, so repeated calls save at most one new record.
        /// </summary>
        public void CheckInitHistory()
        {
            if (this.history == null)
            {
                // The repository is resolved by type with no key on every call.
                var repository = ObjectsContainer.GetObject<IKdsHistoryRepository>();
                var history = new KdsHistory
                {
                    Id = Guid.NewGuid().ToString("N"),
                    OrderSn = this.properties.OrderSN,
                    Description = this.properties.Description,
                    DeviceId = this.properties.DeviceId,
                    DeviceName = this.properties.DeviceName,
                    DeviceAddress = this.address,
                    TableInfo = this.properties.TableInfo,
                    ProductInfo = this.properties.ProductInfo,
                    CashierInfo = this.properties.CashierInfo,
                    Content = this.content,
                    Status = KdsSendState.UnStarted,
                    TryCounter = 0,
                    ErrorMessage = string.Empty,
                    CreateTime = DateTime.Now,
                    UpdateTime = DateTime.Now,
                };
                // The record is saved before it is assigned, so if saving throws, history stays
                // null and a later call will try again.
                repository.SaveHistory(history);
                this.history = history;
            }
        }

        /// <summary>
        /// Writes the current history as is; it expects CheckInitHistory or the history constructor
        /// to have set it.
        /// </summary>
        public void SaveHistory()
        {
            var repository = ObjectsContainer.GetObject<IKdsHistoryRepository>();
            repository.SaveHistory(this.history);
        }

        /// <summary>
        /// Used by KdsSendTask after each completed attempt to persist the status, counter, message
        /// and update time.
        /// </summary>
        public void UpdateHistoryStatus()
        {
            var repository = ObjectsContainer.GetObject<IKdsHistoryRepository>();
            repository.UpdateHistoryStatus(this.history);
        }
    }

    /// <summary>
    /// KDS打印动作执行回调事件参数
    /// </summary>
    public class KdsExecuteEventArgs : EventArgs
    {
        /// <summary>
        /// State for one attempt, fixed at construction and exposed read-only.
        /// </summary>
        KdsExecuteStatus status;
        StringBuilder messageBuilder;
        string message;
        KdsTask task;
        BaseTask sendingTask;
        TaskExecuteArgs executingArgs;
        DateTime beginTime;

        /// <summary>
        /// Internal, so only framework code such as KdsSendTask raises these arguments.
        /// </summary>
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
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get { return beginTime; } }

        /// <summary>
        /// 执行状态
        /// </summary>
        public KdsExecuteStatus Status { get { return status; } }

        /// <summary>
        /// KDS任务
        /// </summary>
        public KdsTask Task { get { return task; } }

        /// <summary>
        /// 提交给Kds的任务
        /// </summary>
        public BaseTask SendingTask { get { return sendingTask; } }

        /// <summary>
        /// 执行参数
        /// </summary>
        public TaskExecuteArgs ExecutingArgs { get { return executingArgs; } }

        /// <summary>
        /// 异常消息
        /// </summary>
        public string Message
        {
            get
            {
                // The builder is turned into a string the first time Message is read and then
                // cached. Later appends to the builder are not reflected.
                if (message == null && messageBuilder != null)
                {
                    message = messageBuilder.ToString();
                }
                return message;
            }
        }
    }
}
