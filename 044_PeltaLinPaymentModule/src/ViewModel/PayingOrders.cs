/*
 * Keeps one process-wide set of order serial numbers that are being paid. Callers register an
 * order when payment starts, test it with IsPayingOrder, and unregister it afterwards. All three
 * methods lock the same object around the one shared HashSet, so concurrent callers see a
 * consistent set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.ViewModel
{
    /// <summary>
    /// 正在付款的订单(全局)
    /// </summary>
    internal static class PayingOrders
    {
        /// <summary>
        /// 注册正在支付的订单
        /// </summary>
        public static void RegisterPayingOrder(string orderSn)
        {
            // Null or empty serial numbers are never added, so IsPayingOrder always returns false
            // for them.
            if (string.IsNullOrEmpty(orderSn)) return;

            lock (_lockObj)
            {
                if (_orderSnInfos.Contains(orderSn)) return;
                _orderSnInfos.Add(orderSn);
            }
        }

        /// <summary>
        /// 取消正在支付的订单
        /// </summary>
        public static void UnregisterPayingOrder(string orderSn)
        {
            lock (_lockObj)
            {
                if (_orderSnInfos.Contains(orderSn))
                {
                    _orderSnInfos.Remove(orderSn);
                }
            }
        }

        /// <summary>
        /// 正在支付的订单
        /// </summary>
        public static bool IsPayingOrder(string orderSn)
        {
            lock (_lockObj)
            {
                return _orderSnInfos.Contains(orderSn);
            }
        }

        private static readonly object _lockObj = new object();

        private static readonly HashSet<string> _orderSnInfos = new HashSet<string>();
    }
}
