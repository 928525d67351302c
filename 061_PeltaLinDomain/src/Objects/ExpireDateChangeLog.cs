/*
 * Describes one change to the expiry date of a customer's pass product. It carries the original
 * and new expiry dates, purchase details, and the cashier and time of the change as public
 * auto-properties with no logic.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    ///次卡修改流水
    /// </summary>
    [Serializable]
    public class ExpireDateChangeLog
    {
        /// <summary>
        /// Nullable, like orignExpireDate, so either side of a change can be left without a date.
        /// </summary>
        public DateTime? afterChangeExpireDate { get; set; }
        /// <summary>
        /// availableTimes and buyAvailableTimes are separate counts; nothing here keeps one at or
        /// below the other.
        /// </summary>
        public int availableTimes { get; set; }
        public int buyAvailableTimes { get; set; }
        public decimal buyPrice { get; set; }
        public DateTime? buyDate { get; set; }
        public long changeCashierUid { get; set; }
        public DateTime? changeDate { get; set; }
        public long changeUid { get; set; }
        public long customerPassProductId { get; set; }
        public long customerPassProductUid { get; set; }
        public long customerUid { get; set; }
        public DateTime? expireDate { get; set; }
        public long id { get; set; }
        public DateTime? orignExpireDate { get; set; }
        public long passProductCreateUserId { get; set; }
        public string passProductName { get; set; }
        public long passProductUid { get; set; }
        public long passproductUserId { get; set; }
        public long userId { get; set; }
    }
}
