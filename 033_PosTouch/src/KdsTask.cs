/*
 * Sends one kitchen ticket to a display device at the ticket's address as a queued task and
 * records each attempt. The first run saves a KdsHistory row. History is kept in a field, so when
 * the same task object runs again its TryCounter carries over and decides both the retry delay and
 * when retries stop. Each run also fills the ticket's KdsLog, which is saved only when a user
 * setting allows it and content was sent as bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using System.Data;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Print;
using PeltaLin.Domain.Repositories;


namespace PosTouch
{
    internal class KdsTask : BaseTask
    {
        private KitchenTicket ticket;        
        const int DelayTicks = 15 * 1000;
        const int DelayTicks2 = 30 * 1000;
        private CommonProperty properties;
        private KdsHistory history;

        public KdsTask(KitchenTicket ticket, CommonProperty properties)
        {
            this.ticket = ticket;
            this.properties = properties;
        }

        /// <summary>
        /// Returns DelayTicks2 when TryCounter is above 3, or when history is still null because an
        /// exception happened before the first save.
        /// </summary>
        private int GetDelayTicks() 
        {
            if (history == null || history.TryCounter > 3)
                return DelayTicks2;
            return DelayTicks;
        }

        protected override void Execute(TaskExecuteArgs args)
        {
            try
            {
                var ticket = this.ticket;  //Print Kitchen Ticket
                // Only the first content entry is sent; Value holds raw bytes, and Text is used
                // when Value is null.
                var c = ticket.Contents[0];
                var repo = ObjectsContainer.GetObject<IKdsHistoryRepository>();

                //先保存KDS发送历史记录（发送失败后重试的，不需要再保存历史记录）
                if (history == null)
                {
                    var e = new KdsHistory();
                    e.Id = Guid.NewGuid().ToString("N");
                    e.OrderSn = properties.OrderSN;
                    e.Description = properties.Description;
                    e.DeviceId = properties.DeviceId;
                    e.DeviceName = properties.DeviceName;
                    e.DeviceAddress = ticket.Address;
                    e.TableInfo = properties.TableInfo;
                    e.ProductInfo = properties.ProductInfo;
                    e.CashierInfo = properties.CashierInfo;
                    // Byte content is stored as text using the system default encoding; otherwise
                    // the plain text is stored.
                    e.Content = c.Value != null ? Encoding.Default.GetString(c.Value) : c.Text;
                    e.Status = KdsSendState.Waiting;
                    e.TryCounter = 0;
                    e.ErrorMessage = string.Empty;
                    e.CreateTime = DateTime.Now;
                    e.UpdateTime = DateTime.Now;
                    repo.SaveHistory(e);
                    history = e;   //第一次，旧的 e 就不再用了，下次只更新 history
                }

                // The constructor overload is chosen by whether the content is bytes or text.
                var printer = c.Value == null
                    ? new P.NetPrinter(ticket.Address, "", c.Text)
                    : new P.NetPrinter(ticket.Address, c.Value);

                var logtxt = new StringBuilder();
                logtxt.Append("【执行厨打】IP:");
                logtxt.Append(ticket.Address);
                logtxt.Append("；内容:");
                logtxt.Append(c.Text ?? "KDS");
                
                // Created only on the first run, so BeginTime marks the first attempt while
                // SentTime is refreshed on every run.
                if (ticket.KdsLog == null)
                {
                    ticket.KdsLog = new KdsLog();
                    ticket.KdsLog.BeginTime = DateTime.Now;
                }

                ticket.KdsLog.SentTime = DateTime.Now;
                ticket.KdsLog.KdsIp = ticket.Address;
                if (c.Value != null)
                {
                    ticket.KdsLog.KdsContent = Encoding.Default.GetString(c.Value);
                }
                ticket.KdsLog.State = 0;

                string error;
                if (printer.Print(null, true, out error))
                {
                    ticket.KdsLog.State = 1;
                    GlobalProperty.ShowQueueToBePrinted?.Invoke(0);
                    ObjectsContainer.GetObject<IAppLogRepository>().AddInfo(EventId.PrintKitchenTicket, EventId.PrintKitchenTicket.ToString(), logtxt.ToString(), LogLevel.Info);
                    history.Status = KdsSendState.Success;
                    history.AddMessage("发送成功。");
                }
                else
                {
                    ticket.KdsLog.State = 0;
                    // The counter is incremented before the comparison. Failures 1 to 3 wait
                    // DelayTicks and failures 4 to 7 wait DelayTicks2. The eighth failure calls
                    // SetFail without a delay and stops retrying.
                    if (++history.TryCounter > 7) //已经尝试7次，停止尝试，放到待重试打印列表
                    {
                        logtxt.Append("；已经重试" + history.TryCounter + "次仍无法发送，转入待重试打印队列！");
                        // Reports the queue size counting this task as well.
                        GlobalProperty.ShowQueueToBePrinted?.Invoke(args.Queue.AvailableTaskCount + 1);
                        args.SetFail("重试7次仍无法发送，不再重试");
                    }
                    else
                    {
                        logtxt.Append("；重试第");
                        logtxt.Append(history.TryCounter);
                        logtxt.Append("次");
                        args.SetFail(string.Format("重试第{0}次失败。", history.TryCounter), GetDelayTicks());
                    }
                    ObjectsContainer.GetObject<IAppLogRepository>().AddInfo(EventId.PrintKitchenTicket, EventId.PrintKitchenTicket.ToString(), logtxt.ToString(), LogLevel.Error);
                    history.Status = KdsSendState.Retry;
                    history.AddMessage(error);
                }

                // Runs after both outcomes, so the stored Status and messages reflect the latest
                // attempt.
                history.UpdateTime = DateTime.Now;
                repo.UpdateHistoryStatus(history);

                /* 保存 KDS 发送记录 */
                var mKdsLogRepo = ObjectsContainer.GetObject<IKdsLogRepository>();                
                ticket.KdsLog.EndTime = DateTime.Now;

                // Saved only when user config 182 equals "1" and KdsContent is set, which this
                // method does only for byte content.
                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(182, "1"))
                {
                    if (!string.IsNullOrEmpty(ticket.KdsLog.KdsContent))
                    {
                        mKdsLogRepo.SaveKdsLog(ticket.KdsLog);
                    }
                }

            }
            catch (Exception exception)
            {
                // 如果出现异常，会导致线程退出，导致电脑后续所有任务都无法打印出来
                var logMsg = "发送KDS时，出现未处理的异常";
                LoggerFactory.GetLogger().ErrorAsync(logMsg, exception);
                // This path leaves TryCounter unchanged and always asks for a delayed retry.
                args.SetFail(logMsg, GetDelayTicks());
            }
        }

        protected override string GetQueueId()
        {
            // Built from the device address, so tasks for the same address share one queue id.
            return "KDS:" + ticket.Address;
        }

        protected override string GetTaskDesc()
        {
            return "KDS任务";
        }
    }
}
