/*
 * Queues text for a POS monitoring overlay device and sends it over TCP. The public methods add
 * entries to infoQueue under syncState and start a background SendInfo task. The running flag, set
 * and cleared under the same lock, lets only one sender hold a connection at a time. A task that
 * finds the flag set logs and returns, leaving its entry for the active drain or for the restart
 * in SendInfo's finally block. Each drain opens a new connection to the IP and port in system
 * settings and writes each entry in the encoding named by the data-type setting. SendMessageTest
 * uses the same flag for a one-off synchronous send that reports its result through msg.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace PeltaLin.ExtDeviceModule.Serivce
{
    public class PosToMonitorService : IPosToMonitorService
    {
        /// <summary>
        /// True while a drain or a test send owns the device connection; it is only read or written
        /// inside a lock on syncState.
        /// </summary>
        private bool running = false;
        private readonly object syncState = new object();

        /// <summary>
        /// Pending texts, in arrival order; the public methods enqueue and TryGetInfoTask dequeues,
        /// both under syncState.
        /// </summary>
        private Queue<string> infoQueue = new Queue<string>();

        internal PosToMonitorService()
        {

        }

        private void SendInfo()
        {
            var ip = "";
            var port = "";
            var drained = false;
            try
            {
                // The check and the set happen in one lock, so two tasks cannot both pass this
                // point and open parallel connections.
                lock (this.syncState)
                {
                    if (this.running)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("thread【Pos监控叠加】正在发送数据至监控设备，无法执行此操作！！"));
                        return;
                    }

                    this.running = true;
                }

                var systemSettingRepository = Core.InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                ip = systemSettingRepository.GetValue(SystemSettingKey.PosToMonitorIp, "");
                port = systemSettingRepository.GetValue(SystemSettingKey.PosToMonitorPort, "");

                using (TcpClient tc = new TcpClient())
                {
                    // A non-numeric port returns without logging. The finally block clears the
                    // flag, but because drained is still false, queued entries wait for the next
                    // enqueue.
                    if (!int.TryParse(port, out int castPort))
                    {
                        return;
                    }
                    tc.Connect(ip, castPort);

                    if (!tc.Connected)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("【Pos监控叠加】连接主机失败，出现未知异常; ") + ip + ":" + port);
                        return;
                    }

                    var posToMonitorDataType = systemSettingRepository.GetValue(SystemSettingKey.PosToMonitorDataType, "");
                    using (NetworkStream networkStream = tc.GetStream())
                    {
                        // The loop runs until the queue is empty or a null or empty entry is
                        // dequeued. Entries enqueued during the loop are picked up by this same
                        // connection.
                        while (TryGetInfoTask(out var info))
                        {
                            SendToMonitorEx(networkStream, posToMonitorDataType, info);
                        }
                        // This is set only when the loop finishes without an exception. After a
                        // failed write, the remaining entries stay queued and no new task is
                        // started for them here.
                        drained = true;
                    }
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("【Pos监控叠加】发送数据失败，出现未知异常; ") + ip + ":" + port, e);
            }
            finally
            {
                // The flag is cleared on every exit path, including the early returns, so later
                // sends are not blocked. Entries queued after a completed drain, whose own task
                // found the flag still set, get a new send task.
                lock (this.syncState)
                {
                    this.running = false;
                    if (drained && this.infoQueue.Count > 0)
                    {
                        Task.Factory.StartNew(() => this.SendInfo());
                    }
                }
            }
        }

        /// <summary>
        /// The data type "0" selects Encoding.Default, "1" selects UTF-8 and "2" selects UTF-16
        /// little-endian (Encoding.Unicode). Any other value, such as the unset default "", leaves
        /// the array empty, so nothing is written, yet the entry has already been dequeued and is
        /// lost. Bytes are written raw, with no length prefix or terminator.
        /// </summary>
        private void SendToMonitorEx(NetworkStream networkStream, string posToMonitorDataType, string info)
        {
            byte[] msg = new byte[0];
            switch (posToMonitorDataType)
            {
                case "0":
                    msg = System.Text.Encoding.Default.GetBytes(info);
                    break;
                case "1":
                    msg = Encoding.UTF8.GetBytes(info);
                    break;
                case "2":
                    msg = System.Text.Encoding.Unicode.GetBytes(info);
                    break;
            }

            if (msg != null && msg.Length > 0)
            {
                networkStream.Write(msg, 0, msg.Length);
            }

        }

        /// <summary>
        /// Removes one entry under the lock. It returns false for an empty queue, and also for a
        /// null or empty entry, which is dropped and ends the current drain.
        /// </summary>
        private bool TryGetInfoTask(out string info)
        {
            info = "";
            lock (this.syncState)
            {
                if (this.infoQueue.Count > 0)
                {
                    info = this.infoQueue.Dequeue();
                    if (string.IsNullOrEmpty(info))
                    {
                        return false;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The text is queued as given. A null or empty text will stop the drain loop when it is
        /// reached.
        /// </summary>
        public void SendMessageToMonitor(string text)
        {
            lock (this.syncState)
            {
                this.infoQueue.Enqueue(text);
            }
            Task.Factory.StartNew(() => this.SendInfo());
        }

        /// <summary>
        /// Builds a three-line block (header with time and cashier, item identifier and name,
        /// price/quantity/subtotal) plus a separator. Nothing is queued unless the industry version
        /// is TJJ, the PosToLCDMonitorFlag setting equals "1" and ticketItem is not null.
        /// </summary>
        public void SendMessageToMonitor(SendInfoMonitorType infoMonitorType, V_TicketItem ticketItem)
        {
            //0110629特价机专有
            if (PosClientContext.IndustryVersion != IndustryVersion.TJJ)
            {
                return;
            }

            ISystemSettingRepository sysRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            //0110629若没有启用Pos监控叠加，则直接退出
            if (!sysRepo.EqualsValue(SystemSettingKey.PosToLCDMonitorFlag, "1"))
            {
                return;
            }

            if (ticketItem == null)
            {
                return;
            }

            var sb = new StringBuilder();
            switch (infoMonitorType)
            {
                case SendInfoMonitorType.AddProduct:
                    {
                        sb.AppendLine(string.Format(LocalizeExtensions.Localize("{0} {1} 添加商品"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Cashier.Current.Name));
                        // The identifier is the last weigh-log serial when the item has any;
                        // otherwise it is the product's fullBarcode, and otherwise empty.
                        sb.AppendLine(string.Format("{0} {1}", (ticketItem.tagWeighLogSns?.Count > 0 ? ticketItem.tagWeighLogSns.LastOrDefault() ?? "" : ticketItem.BelongProduct?.fullBarcode ?? ""), ticketItem.BelongProduct?.name ?? ""));
                        // The "0.###" format trims trailing zeros, so 1.5 prints as "1.5" and 2 as
                        // "2". The delete branch uses "F3", so the same values print as "1.500"
                        // and "2.000".
                        sb.AppendLine(string.Format(LocalizeExtensions.Localize("价格 {0} 数量 {1} 小计 {2}"), ticketItem.PromotionalPrice, ticketItem.Quantity.ToString("0.###"), ticketItem.Subtotal));
                    }
                    break;
                case SendInfoMonitorType.UpdateProduct:
                    {
                        sb.AppendLine(string.Format(LocalizeExtensions.Localize("{0} {1} 操作商品"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Cashier.Current.Name));
                        sb.AppendLine(string.Format("{0} {1}", (ticketItem.tagWeighLogSns?.Count > 0 ? ticketItem.tagWeighLogSns.LastOrDefault() ?? "" : ticketItem.BelongProduct?.fullBarcode ?? ""), ticketItem.BelongProduct?.name ?? ""));
                        sb.AppendLine(string.Format(LocalizeExtensions.Localize("价格 {0} 数量 {1} 小计 {2}"), ticketItem.PromotionalPrice, ticketItem.Quantity.ToString("0.###"), ticketItem.Subtotal));
                    }
                    break;
                case SendInfoMonitorType.DeleteProduct:
                    {
                        sb.AppendLine(string.Format(LocalizeExtensions.Localize("{0} {1} 删除商品"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Cashier.Current.Name));
                        sb.AppendLine(string.Format("{0} {1}", (ticketItem.tagWeighLogSns?.Count > 0 ? ticketItem.tagWeighLogSns.LastOrDefault() ?? "" : ticketItem.BelongProduct?.fullBarcode ?? ""), ticketItem.BelongProduct?.name ?? ""));
                        sb.AppendLine(string.Format(LocalizeExtensions.Localize("价格 {0} 数量 {1} 小计 {2}"), ticketItem.PromotionalPrice, ticketItem.Quantity.ToString("F3"), ticketItem.Subtotal));
                    }
                    break;
            }

            // Enum values with no case leave the builder empty, so nothing is queued and no task
            // starts.
            if (sb.Length == 0)
            {
                return;
            }

            sb.AppendLine("----------------------------------------");

            lock (this.syncState)
            {
                this.infoQueue.Enqueue(sb.ToString());
            }
            Task.Factory.StartNew(() => this.SendInfo());
        }

        /// <summary>
        /// Runs on the caller's thread and does not touch the queue. An empty msg means the bytes
        /// were written. Unlike SendInfo, its finally block starts no drain, so entries whose tasks
        /// were turned away during the test wait for the next enqueue.
        /// </summary>
        public void SendMessageTest(string testInfo, out string msg)
        {
            msg = "";
            lock (this.syncState)
            {
                // If a drain is running, the test is refused with a message instead of a log
                // entry.
                if (this.running)
                {
                    msg = LocalizeExtensions.Localize("正在发送数据至监控设备，无法执行此操作！");
                    return;
                }

                this.running = true;
            }

            var systemSettingRepository = Core.InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            var ip = systemSettingRepository.GetValue(SystemSettingKey.PosToMonitorIp, "");
            var port = systemSettingRepository.GetValue(SystemSettingKey.PosToMonitorPort, "");

            try
            {
                using (TcpClient tc = new TcpClient())
                {
                    // Each failure sets a user-facing msg rather than logging. The finally block
                    // still clears the flag on these returns.
                    if (!int.TryParse(port, out int castPort))
                    {
                        msg = LocalizeExtensions.Localize("端口设置有误，请检查");
                        return;
                    }
                    tc.Connect(ip, castPort);

                    if (!tc.Connected)
                    {
                        msg = LocalizeExtensions.Localize("连接失败，请检查ip与端口设置是否正确");
                        return;
                    }

                    var posToMonitorDataType = systemSettingRepository.GetValue(SystemSettingKey.PosToMonitorDataType, "");
                    using (NetworkStream networkStream = tc.GetStream())
                    {
                        SendToMonitorEx(networkStream, posToMonitorDataType, testInfo);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception text is shown to the user, and the full exception with the
                // endpoint goes to the log.
                msg = string.Format(LocalizeExtensions.Localize("连接失败，请检查\n{0}"), e.Message);
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("【Pos监控测试】发送数据失败，出现未知异常 ") + ip + ":" + port, e);
            }
            finally
            {
                lock (this.syncState)
                {
                    this.running = false;
                }
            }
        }
    }
}
