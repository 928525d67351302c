/*
 * Hands out per-user order numbers that restart each day, serialized by one lock. The first number
 * for a user is seeded from the value pendingOrderService.GetMaxOrderNo returns, and later numbers
 * come from an in-memory counter.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Persistence;
using System.Collections.Concurrent;
using PeltaLin.HostExtension.Communication.Entity;

using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Common;
using System.Data.Common;
using PeltaLin.HostExtension.DataServices;

namespace PeltaLin.HostExtension.Services
{
    public class OrderNoService
    {
        class OrderNoObj
        {
            public int MaxOrderNo { get; set; }
            public DateTime CreateDateTime { get; set; }
            public OrderNoObj(int maxOrderNo, DateTime createDateTime)
            {
                this.MaxOrderNo = maxOrderNo;
                this.CreateDateTime = createDateTime;
            }
        }

        private static OrderNoService instance;

        static OrderNoService()
        {
            instance = new OrderNoService();
        }

        private readonly Object orderNoServiceLock = new Object();

        private OrderNoService()
        {

        }


        public static OrderNoService Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Cache keyed by userId. Each entry holds the last number given and the date it belongs
        /// to.
        /// </summary>
        private Dictionary<int, OrderNoObj> OrderNoDict = new Dictionary<int, OrderNoObj>();

        private PendingOrderService pendingOrderService = new PendingOrderService();

        public int CreateOrderNo(ISQLExecutor conn, int userId, DateTime createDateTime)
        {
            lock (orderNoServiceLock)
            {
                OrderNoObj value;
                if (OrderNoDict.TryGetValue(userId, out value))
                {
                    // Only the date part is compared. Any other date, earlier or later, resets the
                    // counter to 1 without querying the database again.
                    if (value.CreateDateTime.Date == createDateTime.Date)
                    {
                        value.MaxOrderNo += 1;
                    }
                    else
                    {
                        value.CreateDateTime = createDateTime;
                        value.MaxOrderNo = 1;
                    }
                }
                else
                {
                    // If GetMaxOrderNo returns 5, this call returns 6, the next call on the same
                    // date returns 7, and the first call on another date returns 1. The query runs
                    // inside the lock, so other users wait for it.
                    var maxOrderNo = pendingOrderService.GetMaxOrderNo(conn, userId, createDateTime);
                    value = new OrderNoObj(maxOrderNo, createDateTime);
                    value.MaxOrderNo += 1;
                    OrderNoDict[userId] = value;
                }
                return value.MaxOrderNo;
            }
        }
    }
}
