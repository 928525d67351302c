/*
 * Holds one card record as a serializable set of public auto-properties with no logic. Its items
 * list carries the per-item records defined alongside, and nothing here keeps the two consistent.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects {
    [Serializable]
    public class CustomerPirvilegeCard {
        public int id { get; set; }
        /// <summary>
        /// Unset DateTime properties keep DateTime.MinValue, so a missing time reads as that value.
        /// </summary>
        public DateTime activeTime { get; set; }
        public DateTime avaliableEndTime { get; set; }
        public DateTime avaliableStartTime { get; set; }
        public decimal buyPrice { get; set; }
        public long cardRuleUid { get; set; }
        public long cardRuleUserId { get; set; }
        public long cashierUid { get; set; }
        public DateTime createTime { get; set; }
        public long createUserId { get; set; }
        public long customerUid { get; set; }
        public long customerUserId { get; set; }
        /// <summary>
        /// Not initialized, so this stays null until assigned and must be checked before iterating.
        /// </summary>
        public List<CustomerPirvilegeCardItem> items { get; set; }
        public string number { get; set; }
        public decimal originalPrice { get; set; }
        public string sourceFrom { get; set; }
        public int status { get; set; }
        public DateTime sysUpdateTime { get; set; }
        public long uid { get; set; }
    }
}
