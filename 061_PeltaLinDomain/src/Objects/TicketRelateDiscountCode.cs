using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Discount code data attached to a ticket; printTime is kept as a formatted string, not a
    /// DateTime.
    /// </summary>
    [Serializable]
    public class TicketRelateDiscountCode
    {
        /// <summary>
        /// 总价
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 打印时间 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public string printTime { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string unitName { get; set; }
        /// <summary>
        /// 折扣比率
        /// </summary>
        public decimal discountRate { get; set; }
        /// <summary>
        /// 额外
        /// </summary>
        public string extra { get; set; }
    }
}
