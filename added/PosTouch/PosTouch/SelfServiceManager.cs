using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects.SelfService;

namespace PosTouch
{
    /// <summary>
    /// The self-service orders (scanned at the table, not yet put on a table) the till keeps while it runs: the
    /// sync adds them, and putting one on a table (or clearing the table of its order) removes it by its order
    /// number, so the restaurant floor's self-order list shows only those still waiting.
    /// </summary>
    public static class SelfServiceManager
    {
        private static readonly object syncRoot = new object();
        private static readonly List<SelfServiceOrder> orders = new List<SelfServiceOrder>();

        /// <summary>
        /// Adds the orders (an order already held is replaced by the newer one).
        /// </summary>
        public static void Add(IEnumerable<SelfServiceOrder> selfServiceOrders)
        {
            if (selfServiceOrders == null)
            {
                return;
            }
            lock (syncRoot)
            {
                foreach (var order in selfServiceOrders.Where(o => o != null && !string.IsNullOrEmpty(o.orderNo)))
                {
                    orders.RemoveAll(o => o.orderNo == order.orderNo);
                    orders.Add(order);
                }
            }
        }

        /// <summary>
        /// Removes the order of the number (it was put on a table or its table was cleared).
        /// </summary>
        public static bool RemoveByOrderNo(string orderNo)
        {
            if (string.IsNullOrEmpty(orderNo))
            {
                return false;
            }
            lock (syncRoot)
            {
                return orders.RemoveAll(o => o.orderNo == orderNo.Trim()) > 0;
            }
        }

        /// <summary>
        /// The orders still waiting (a copy).
        /// </summary>
        public static List<SelfServiceOrder> GetSelfServiceOrder()
        {
            lock (syncRoot)
            {
                return orders.ToList();
            }
        }

        public static int GetSelfServiceOrderCount()
        {
            lock (syncRoot)
            {
                return orders.Count;
            }
        }
    }
}
