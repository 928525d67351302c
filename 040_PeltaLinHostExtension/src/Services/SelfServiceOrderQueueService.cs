/*
 * Tracks in memory, through a lazily created singleton, which device is submitting each
 * self-service order, keyed by order number, so that a second device cannot submit the same one.
 * The list is seeded on construction from SelfServiceOrderHistoryService. Creating the singleton
 * also starts a background loop that prunes the stored history. IsExistItem registers unseen order
 * numbers and reports whether an existing entry blocks the caller.
 */
using PeltaLin.HostExtension.Objects;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PeltaLin.HostExtension.Services
{
    public class SelfServiceOrderQueueService
    {
        private static SelfServiceOrderQueueService current;
        public static SelfServiceOrderQueueService Current
        {
            get
            {
                if (current == null)
                {
                    current = new SelfServiceOrderQueueService();
                    // Started together with the first creation of the singleton, not on later
                    // accesses.
                    LoopTask();
                }

                return current;
            }
        }
        /// <summary>
        /// 因为先经过手机端扫码，生成自助单，新订单Uid只能在确认时才能得到
        /// 为了先内存操作，后持久化，这里将自助单单独做一个类
        /// </summary>
        private List<SelfServiceOrderHistory> orderItems { get; set; }
        private static readonly object checkLock = new object();

        public SelfServiceOrderQueueService()
        {
            SelfServiceOrderHistoryService s = new SelfServiceOrderHistoryService();
            orderItems = (s.GetSelfServiceOrders(4))?.ToList();
        }

        private static void LoopTask()
        {
            SelfServiceOrderHistoryService selfServiceOrderHistoryService = new SelfServiceOrderHistoryService();
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    //删除七天前的老数据
                    selfServiceOrderHistoryService.DeleteServiceOrderHistoryByDays(-7);
                    // Sleeps 3,600,000 ms, one hour, between cleanup passes; the loop has no exit,
                    // so the task runs for the life of the process.
                    System.Threading.Thread.Sleep(3600000);
                }
            });
        }

        public void AddItem(OrderItem orderItem)
        {
            if (orderItem == null)
                return;
            lock (checkLock)
            {
                if (this.orderItems == null)
                    this.orderItems = new List<SelfServiceOrderHistory>();
                // One entry per order number, so a repeat submission replaces the earlier entry.
                var current = this.orderItems.FirstOrDefault(T => T.OrderNo == orderItem.OrderNo);
                if (current != null)
                    this.orderItems.Remove(current);
                this.orderItems.Add(new SelfServiceOrderHistory(orderItem));
            }
        }

        public void RemoveItem(OrderItem orderItem)
        {
            if (orderItem == null)
                return;
            if (orderItems == null || orderItems.Count == 0)
                return;
            lock (checkLock)
            {
                this.orderItems.RemoveAll(T => T.OrderNo == orderItem.OrderNo);
            }
        }

        public bool IsExistItem(OrderItem orderItem, out string msg)
        {
            msg = "";
            if (orderItem == null)
                return false;
            lock (checkLock)
            {
                if (orderItems == null)
                    return false;
                var current = this.orderItems.FirstOrDefault(T => T.OrderNo == orderItem.OrderNo);
                if (current != null)
                {
                    // Compares the stored entry's DeviceName with the incoming DeviceId. On a
                    // match, an IsAuto submission is reported as existing with an empty message
                    // and a manual one passes. So with order N stored for D1, a manual retry from
                    // D1 returns false, while any submission from D2 returns true with the device
                    // message.
                    if (current.DeviceName == orderItem.DeviceId)
                    {
                        if (orderItem.IsAuto)
                        {
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        msg = $"已有其它设备正在挂入自助单，设备id为：{current.DeviceName}, 请确认！";
                        return true;
                    }
                }
                else
                {
                    this.AddItem(orderItem);
                    return false;
                }
            }
        }
    }
}
