namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// Links one pending order item to a table status with a quantity, as used for merged tables.
    /// </summary>
    public class LorroDorInfo
    {
        /// <summary>
        /// 餐台状态uid
        /// </summary>
        public long TableStatusUid { get; set; }

        /// <summary>
        /// 挂单uid
        /// </summary>
        public long PendingOrderUid { get; set; }

        /// <summary>
        /// 挂单项uid
        /// </summary>
        public long PendingOrderItemUid { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Quantity { get; set; }
    }
}
