/*
 * Holds one refunded quantity of a pending order item, with the product, the user and timestamps,
 * and builds it from a query result row. Create reads each column by name through GetValue,
 * passing a default of the property's own type; default(DateTime) is DateTime.MinValue.
 */
using System;
using System.Data;

namespace PeltaLin.HostExtension.Objects
{
    public class PendingOrderRefundItem
    {
        public long Uid { get; set; }

        public int UserId { get; set; }

        /// <summary>
        /// 挂单uid
        /// </summary>
        public long PendingOrderUid { get; set; }

        /// <summary>
        /// 挂单项uid
        /// </summary>
        public long PendingOrderItemUid { get; set; }

        /// <summary>
        /// 商品uid
        /// </summary>
        public long ProductUid { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// 退菜数量
        /// </summary>
        public decimal RefundQuantity { get; set; }

        /// <summary>
        /// 退菜时间
        /// </summary>
        public DateTime RefundTime { get; set; }

        public DateTime CreatedDateTime { get; set; }
        public DateTime UpdatedDateTime { get; set; }

        /// <summary>
        /// Column names are camelCase (uid, userId, refundQuantity and so on) and must match the
        /// query's result columns; the typed defaults (0L, 0, 0M, (string)null) match each
        /// property's type, so changing a property type means changing its default too.
        /// </summary>
        public static PendingOrderRefundItem Create(DataRow row)
        {
            var m = new PendingOrderRefundItem
            {
                Uid = row.GetValue("uid", 0L),
                UserId = row.GetValue("userId", 0),
                PendingOrderUid = row.GetValue("pendingOrderUid", 0L),
                PendingOrderItemUid = row.GetValue("pendingOrderItemUid", 0L),
                ProductUid = row.GetValue("productUid", 0L),
                ProductName = row.GetValue("productName", (string)null),
                RefundQuantity = row.GetValue("refundQuantity", 0M),
                RefundTime = row.GetValue("refundTime", default(DateTime)),
                CreatedDateTime = row.GetValue("createdDateTime", default(DateTime)),
                UpdatedDateTime = row.GetValue("updatedDateTime", default(DateTime)),
            };
            return m;
        }
    }
}
