/*
 * Holds one card item as a serializable set of auto-properties with no behavior. Its cardUid and
 * cardRuleUid mirror names on the card type, but nothing here enforces a match.
 */
using System;
namespace PeltaLin.Domain.Objects {
    [Serializable]
    public class CustomerPirvilegeCardItem {
        public DateTime avaliableEndTime { get; set; }
        public DateTime avaliableStartTime { get; set; }
        public long cardRuleItemId { get; set; }
        public long cardRuleUid { get; set; }
        public long cardRuleUserId { get; set; }
        public long cardUid { get; set; }
        public long customerUserId { get; set; }
        /// <summary>
        /// An int, not a bool, so any integer is accepted.
        /// </summary>
        public int enable { get; set; }
        public int id { get; set; }
        public long targetRuleUid { get; set; }
        public long targetRuleUserId { get; set; }
        public int type { get; set; }
        public long uid { get; set; }
    }
}
