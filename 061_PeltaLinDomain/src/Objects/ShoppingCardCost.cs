/*
 * Records one shopping-card deduction on a ticket. For Newtonsoft JSON, ShoppingCardUId is written
 * as "uid" and Amount as "amount", while Id, TicketUId and CanUseAmount keep their property names.
 */
using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购物卡消费
    /// </summary>
    [Serializable]
    public class ShoppingCardCost
    {
        public long Id { get; set; }
        public long TicketUId { get; set; }
        /// <summary>
        /// 购物卡Uid
        /// </summary>
        [JsonProperty("uid")]
        public long ShoppingCardUId { get; set; }
        /// <summary>
        /// 扣除购物卡款项
        /// </summary>
        [JsonProperty("amount")]
        public decimal Amount { get; set; }
        /// <summary>
        /// 购物卡可用金额
        /// </summary>
        public decimal CanUseAmount { get; set; }
    }
}
