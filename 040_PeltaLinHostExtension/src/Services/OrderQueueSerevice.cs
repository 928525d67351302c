/*
 * Tracks in memory, through a lazily created singleton, which device is currently submitting an
 * order for each table status, and keeps the last known row version per table status. The queue
 * holds one OrderItem per TableStatusUid and drops items older than ten minutes whenever one is
 * added. The history list holds one row-version record per TableStatusUid and has no expiry.
 * IsExistItem runs the queue check and then the row-version check, and a row-version conflict also
 * returns a RefreshCallBack telling the caller to reload that table.
 */
using Newtonsoft.Json;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Services
{
    public class OrderQueueService
    {
        private static OrderQueueService current;
        public static OrderQueueService Current
        {
            get
            {
                if (current == null)
                {
                    current = new OrderQueueService();
                }
                return current;
            }
        }
        private List<OrderItem> orderItems { get; set; }
        private List<OrderItem> historyItems { get; set; }
        /// <summary>
        /// checkLock guards orderItems and checkHistoryLock guards historyItems; IsExistItem holds
        /// checkLock while CheckOrder takes checkHistoryLock, so code taking both should take them
        /// in that order.
        /// </summary>
        private static readonly object checkLock = new object();
        private static readonly object checkHistoryLock = new object();

        public OrderQueueService()
        {
            orderItems = new List<OrderItem>();
            historyItems = new List<OrderItem>();
        }

        public void AddItem(OrderItem orderItem)
        {
            if (orderItem == null)
                return;
            lock (checkLock)
            {
                if (this.orderItems == null)
                    this.orderItems = new List<OrderItem>();
                else
                {
                    // Age is counted from OrderItem.AddDateTime, which is set at construction and
                    // not reset here, so an item created eleven minutes ago is dropped on the next
                    // add.
                    this.orderItems.RemoveAll(T => (DateTime.Now - T.AddDateTime).TotalMinutes > 10);
                }
                // Replaces any earlier item for the same table status, which keeps one entry per
                // table status.
                var current = this.orderItems.FirstOrDefault(T => T.TableStatusUid == orderItem.TableStatusUid);
                if (current != null)
                    this.orderItems.Remove(current);
                this.orderItems.Add(orderItem);
            }
        }

        public void RemoveItem(OrderItem orderItem)
        {
            if (orderItem == null)
                return;
            lock (checkLock)
            {
                // OrderItem does not override Equals, so Contains and Remove match only this exact
                // instance; RemoveAll below matches by TableStatusUid instead.
                if (this.orderItems != null && this.orderItems.Contains(orderItem))
                    this.orderItems.Remove(orderItem);
            }
        }

        public void RemoveAll(OrderItem orderItem)
        {
            if (orderItem == null)
                return;
            lock (checkLock)
            {
                if (this.orderItems != null)
                    this.orderItems.RemoveAll(T => T.TableStatusUid == orderItem.TableStatusUid);
            }
        }

        public bool IsExistItem(OrderItem orderItem, out string msg, out RefreshCallBack refreshCallBack)
        {
            msg = "";
            refreshCallBack = null;
            lock (checkLock)
            {
                // A queue conflict returns at once with no refresh callback. The row-version check
                // runs only after the queue lets a non-null item through, and by then CheckQueue
                // has already queued it.
                if (CheckQueue(orderItem, out msg))
                    return true;
                if (CheckOrder(orderItem, out msg))
                {
                    refreshCallBack = new RefreshCallBack()
                    {
                        IsNeedRefreshData = true,
                        TableUid = orderItem.TableUid
                    };
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With an entry for the table status from the same device, the item is refused only when
        /// the queued entry is a self-service order, and otherwise it replaces that entry. An entry
        /// from a different device always refuses the item, with an empty message when it is the
        /// same self-service order number. With no entry, the item is queued and allowed, so device
        /// D2 submitting while D1's dine-in item is queued gets the other-device message.
        /// </summary>
        private bool CheckQueue(OrderItem orderItem, out string msg)
        {
            msg = "";
            if (orderItem == null)
                return false;
            // A null queue is treated as empty: AddItem creates it and the item is allowed.
            if (orderItems == null)
            {
                this.AddItem(orderItem);
                return false;
            }
            // C# lock is re-entrant for the holding thread, so taking checkLock here, and again
            // inside AddItem, while IsExistItem already holds it does not block.
            lock (checkLock)
            {
                var current = this.orderItems.FirstOrDefault(T => T.TableStatusUid == orderItem.TableStatusUid);
                if (current != null)
                {
                    if (current.DeviceId == orderItem.DeviceId)
                    {
                        if (current.IsSelfServiceOrder)
                        {
                            msg = "当前桌台正在挂入自助单，请确认后重新下单！";
                            return true;
                        }
                        else
                        {
                            this.AddItem(orderItem);
                            return false;
                        }
                    }
                    else
                    {
                        if (current.IsSelfServiceOrder && current.OrderNo == orderItem.OrderNo)
                        {
                            return true;
                        }
                        else
                        {
                            msg = "其它设备正在操作当前桌台，请确认！";
                            return true;
                        }
                    }
                }
                else
                {
                    this.AddItem(orderItem);
                    return false;
                }
            }
        }

        /// <summary>
        /// Uses RowVersion to detect that another device changed the table status data after the
        /// caller read it. A history entry from the same device always passes. A history entry from
        /// another device with a different version is refreshed from the stored table status and
        /// compared again. With history A, incoming B and stored B, the history becomes B and the
        /// item passes; with stored A it is refused. Without a history entry, the incoming version
        /// is compared directly with the stored record, and a missing record passes.
        /// </summary>
        private bool CheckOrder(OrderItem orderItem, out string msg)
        {
            msg = "";
            if (orderItem == null)
                return false;
            //修改表单主数据应是在移动端的操作，此时怎会出现RowVersion是空的,会出现在自助单，这里兼容自助单，不进行判断
            if (string.IsNullOrEmpty(orderItem.RowVersion))
                return false;
            lock (checkHistoryLock)
            {
                TableStatusService tableStatusService = new TableStatusService();
                if (historyItems != null && historyItems.Count > 0)
                {
                    var current = this.historyItems.FirstOrDefault(T => T.TableStatusUid == orderItem.TableStatusUid);
                    if (current != null)
                    {
                        if (current.DeviceId == orderItem.DeviceId)
                            return false;
                        if (current.RowVersion != orderItem.RowVersion)
                        {
                            TableStatus queryItem = tableStatusService.GetTableStatusByUid(orderItem.TableStatusUid);
                            // The stored version is copied into the history entry, so later checks
                            // compare against the newest version seen.
                            if (queryItem != null && queryItem.RowVersion != current.RowVersion)
                                current.RowVersion = queryItem.RowVersion;
                            if (current.RowVersion != orderItem.RowVersion)
                            {
                                msg = "其它设备已修改此桌台数据，请确认！";
                                return true;
                            }
                            return false;
                        }
                        return false;
                    }
                }
                var result = tableStatusService.GetTableStatusByUid(orderItem.TableStatusUid);
                if (result != null && orderItem.RowVersion != result.RowVersion)
                {
                    msg = "其它设备已修改当前桌台数据，请确认！";
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Records the row version a table status was left at. Items with no table status uid or no
        /// row version are ignored, and a new record replaces the old one for the same table
        /// status.
        /// </summary>
        public void AddHistroyItem(OrderItem orderItem)
        {
            if (orderItem == null || orderItem.TableStatusUid == 0 || string.IsNullOrEmpty(orderItem.RowVersion))
                return;
            lock (checkHistoryLock)
            {
                if (this.historyItems == null)
                    this.historyItems = new List<OrderItem>();
                var current = this.historyItems.FirstOrDefault(T => T.TableStatusUid == orderItem.TableStatusUid);
                if (current != null)
                    this.historyItems.Remove(current);
                this.historyItems.Add(orderItem);
            }
        }

        public void RemoveHistoryItem(OrderItem orderItem)
        {
            if (orderItem == null || orderItem.TableStatusUid == 0)
                return;
            lock (checkHistoryLock)
            {
                if (this.historyItems == null)
                    this.historyItems = new List<OrderItem>();
                this.historyItems.RemoveAll(T => T.TableStatusUid == orderItem.TableStatusUid);
            }
        }

        /// <summary>
        /// Only updates an existing history entry: a table status with no entry does not get one,
        /// and an empty version is ignored.
        /// </summary>
        public void UpdateHistroyItemRowVersion(long tableStatusUid, string rowVersion)
        {
            if (string.IsNullOrEmpty(rowVersion))
                return;
            if (this.historyItems == null)
                this.historyItems = new List<OrderItem>();
            lock (checkHistoryLock)
            {
                var current = this.historyItems.FirstOrDefault(T => T.TableStatusUid == tableStatusUid);
                if (current != null)
                    current.RowVersion = rowVersion;
            }
        }
    }

    /// <summary>
    /// One order submission for a table status; AddDateTime defaults to construction time and is
    /// what the queue's ten-minute purge reads.
    /// </summary>
    public class OrderItem
    {
        public OrderItem()
        {
            this.AddDateTime = DateTime.Now;
        }
        public long TableStatusUid { get; set; }
        public string OrderNo { get; set; }
        public PendingOrderSourceType OrderType { get; set; }
        public string DeviceId { get; set; }
        public DateTime AddDateTime { get; set; }
        public long UserId { get; set; }
        public string RowVersion { get; set; }
        public long TableUid { get; set; }
        public bool IsAuto { get; set; }
        /// <summary>
        /// True for SelfServiceOrder and SelfServicePrePayOrder, the entries that CheckQueue
        /// refuses to let the same device overwrite.
        /// </summary>
        public bool IsSelfServiceOrder { get { return OrderType == PendingOrderSourceType.SelfServiceOrder || OrderType == PendingOrderSourceType.SelfServicePrePayOrder; } }
    }
}
