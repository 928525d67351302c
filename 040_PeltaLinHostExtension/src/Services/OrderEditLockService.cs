/*
 * Keeps a process-wide, in-memory list of order edit locks behind a lazily created singleton, and
 * every list change and lookup runs under one static lock object. AddItem stores at most one lock
 * per TableStatusUid, stamps it with the current time and purges entries older than ten minutes on
 * each add. RemoveItem drops a table status's lock. The two CheckItem overloads look a lock up
 * either by table status and pending order together, or by table uid alone.
 */
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Services
{
    public class OrderEditLockService
    {
        private static OrderEditLockService current;
        public static OrderEditLockService Current
        {
            get
            {
                if (current == null)
                {
                    current = new OrderEditLockService();
                }
                return current;
            }
        }
        private List<OrderEditLock> orderEditLockItems { get; set; }

        private static readonly object checkLock = new object();

        public void AddItem(OrderEditLock orderEditLockItem)
        {
            // Locks with a zero pending order uid or table status uid are ignored, and RemoveItem
            // applies the same rule.
            if (orderEditLockItem == null || orderEditLockItem.PendingOrderUid == 0 || orderEditLockItem.TableStatusUid == 0)
                return;
            lock (checkLock)
            {
                if (this.orderEditLockItems == null)
                    this.orderEditLockItems = new List<OrderEditLock>();
                else
                {
                    // Expired entries are purged only here, so a lock added eleven minutes ago is
                    // still found by CheckItem if no AddItem has run since.
                    orderEditLockItems.RemoveAll(T => (DateTime.Now - T.AddDateTime).TotalMinutes > 10);
                }
                var current = this.orderEditLockItems.FirstOrDefault(T => T.TableStatusUid == orderEditLockItem.TableStatusUid);
                if (current != null)
                    this.orderEditLockItems.Remove(current);
                // The time is stamped here, so re-adding a lock for the same table status restarts
                // its ten-minute lifetime.
                orderEditLockItem.AddDateTime = DateTime.Now;
                this.orderEditLockItems.Add(orderEditLockItem);
            }
        }

        public void RemoveItem(OrderEditLock orderEditLockItem)
        {
            if (orderEditLockItem == null || orderEditLockItem.PendingOrderUid == 0 || orderEditLockItem.TableStatusUid == 0)
                return;
            lock (checkLock)
            {
                if (this.orderEditLockItems != null
                    && this.orderEditLockItems.Any(T => T.TableStatusUid == orderEditLockItem.TableStatusUid))
                    this.orderEditLockItems.RemoveAll(T => T.TableStatusUid == orderEditLockItem.TableStatusUid);
            }
        }

        public bool CheckItem(long tableStatusUid, long pendingOrderUid, out OrderEditLock orderEditLock)
        {
            orderEditLock = null;
            bool flag = false;
            // Before the first AddItem the list is null, and both overloads then report no lock
            // without taking the lock object.
            if ((pendingOrderUid == 0) || (tableStatusUid == 0) || this.orderEditLockItems == null)
                return flag;
            else
            {
                lock (checkLock)
                {
                    orderEditLock = this.orderEditLockItems.FirstOrDefault(T => T.TableStatusUid == tableStatusUid && T.PendingOrderUid == pendingOrderUid);
                    flag = orderEditLock != null;
                    return flag;
                }
            }
        }

        public bool CheckItem(long tableUid, out OrderEditLock orderEditLock)
        {
            orderEditLock = null;
            bool flag = false;
            if (tableUid == 0 || this.orderEditLockItems == null)
                return flag;
            else
            {
                lock (checkLock)
                {
                    orderEditLock = this.orderEditLockItems.FirstOrDefault(T => T.TableUid == tableUid);
                    flag = orderEditLock != null;
                    return flag;
                }
            }
        }
    }
}
