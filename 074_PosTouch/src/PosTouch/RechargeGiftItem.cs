/*
 * Holds one gift tied to a recharge rule and a recharge as a plain settable record, with no logic
 * of its own. It pairs the rule and recharge identifiers with gift fields for a cash amount, a
 * coupon, a pass product, a stored-value card and points, plus a gift type and reward counters.
 */
namespace PosTouch
{
    public class RechargeGiftItem
    {
       
        public long chargeRuleUid { get; set; }

        public int chargeRuleUserId { get; set; }

        public decimal giftAmount { get; set; }

        public long giftCouponUid { get; set; }

        public string giftCouponName { get; set; }

        public long giftPassProductUid { get; set; }

        public string giftPassProductName { get; set; }
        /// <summary>
        /// 赠送储值卡名称
        /// </summary>
        public string giftShoppingCardName { get; set; }
        /// <summary>
        /// 赠送储值卡规则
        /// </summary>
        public long giftShoppingCardRuleUid { get; set; }

        public int giftType { get; set; }

        public decimal giftPoint { get; set; }

        public int id { get; set; }

        public long rechargeUid { get; set; }

        public int rechargeUserId { get; set; }

        public int rewardCycle { get; set; }

        public int rewardTimes {get; set;}

    }
}
