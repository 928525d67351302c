/*
 * Carries one sold ticket line for a customer, together with that customer's number, name and
 * telephone and a next consumption time. It is a serializable data object with no behavior.
 * Identifiers are longs, apart from userId, which is an int. Prices, quantity, discounts, total
 * amount and profit are all decimals, and isCustomerDiscount is an int, not a bool.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 消费提醒模型类
    /// </summary>
    [Serializable]
    public class NeedRemindCycleProductItem
    {
        /// <summary>
        /// 客户号（座号）
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// 客户姓名（大写）
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 客户电话
        /// </summary>
        public string customerTel { get; set; }
        public long id { get; set; }
        public int userId { get; set; }
        public long ticketUid { get; set; }
        public long ticketItemId { get; set; }
        public long customerUid { get; set; }
        public DateTime datetime { get; set; }
        public long productUid { get; set; }
        public string name { get; set; }
        public decimal buyPrice { get; set; }
        public decimal sellPrice { get; set; }
        public decimal customerPrice { get; set; }
        public decimal quantity { get; set; }
        public decimal discount { get; set; }
        public decimal customerDiscount { get; set; }
        public int isCustomerDiscount { get; set; }
        public decimal totalAmount { get; set; }
        public decimal totalProfit { get; set; }
        /// <summary>
        /// 下次消费时间
        /// </summary>
        public DateTime nextConsumptionTime { get; set; }
    }
}
