/*
 * Holds an order number, how many times it has been retried and the wait before its next attempt.
 */
namespace PosTouch.ProductOrder
{
    using System;

    public class ProductOrderRetryItem
    {
        public string OrderNO { get; set; }

        public int RetryTimes { get; set; }

        public TimeSpan NextInterval { get; set; }
    }
}
