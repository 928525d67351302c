/*
 * Holds one top-up rule's settings and turns them into display text. ToString builds the full
 * description in order: the top-up target (the general balance, or a shopping card looked up by
 * uid), the threshold amount, then the gift part from giftToString and the return schedule from
 * rewardToString. ToText, GetGiftInfo, ToRuleName and ToRemark reuse parts of the same logic for
 * shorter labels. The builders look up cards, coupons and pass products through static managers,
 * while giftToStringNew resolves them from lists the caller passes in. Builders append to a
 * StringBuilder the caller supplies, so the order of calls sets the order of the text.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PosTouch
{
    /// <summary>充值规则</summary>
    [Serializable]
    public class ChargeRule
    {
        public long Uid { get; set; }

        public long UserId { get; set; }

        public long CustomerCategoryUid { get; set; }

        /// <summary>
        /// The threshold shown after "满" in ToString and ToRuleName. ToRuleName leaves it out when
        /// it is zero or negative.
        /// </summary>
        public decimal RequireAmount { get; set; }

        /// <summary>
        /// 0 targets the general balance and 1 a shopping card resolved through
        /// ChargeShoppingCardRuleUid. Any other value adds no target text.
        /// </summary>
        public int ChargeType { get; set; }

        public long ChargeShoppingCardRuleUid { get; set; }

        /// <summary>
        /// In ToText a zero value drops the whole gift segment, even for gift types that do not use
        /// an amount.
        /// </summary>
        public decimal GiftAmount { get; set; }

        /// <summary>
        /// Selects the gift branch: 0 amount, 1 shopping card, 2 points, 3 coupon, 4
        /// card-and-coupon bundle, 5 pass product. Any other value appends no gift text.
        /// </summary>
        public int GiftType { get; set; }

        public long GiftShoppingCardRuleUid { get; set; }

        public long GiftPassProductUid { get; set; }

        public DateTime? ExpiredDate { get; set; }

        public int Enable { get; set; }

        /// <summary>
        /// Sets the time unit in rewardToString: 1 day, 2 week, 3 month. Any other value leaves the
        /// unit empty.
        /// </summary>
        public int RewardType { get; set; }

        /// <summary>
        /// For gift types 3 and 5 this is an item count. For other types it is the number of units
        /// over which the gift is returned.
        /// </summary>
        public int? RewardTimes { get; set; }

        /// <summary>
        /// The interval between returns, expressed in the same unit as RewardType.
        /// </summary>
        public int? RewardCycle { get; set; }

        public decimal? GiftPoint { get; set; }

        public long? GiftCouponUid { get; set; }

        public string RuleName { get; set; }

        public int? RuleUseTimesForOneCustomer { get; set; }

        public int? AllowCustomGiftValue { get; set; }

        public decimal? RequireAmountRate { get; set; }

        public int? RuleType { get; set; }

        public decimal? GiftAmountRate { get; set; }

        public decimal? GiftPointRate { get; set; }

        public DateTime? StartDate { get; set; }

        public string Paymethods { get; set; }

        public string CronExpression { get; set; }

        public int? usageLimitType { get; set; }

        public int? usageLimitDuration { get; set; }

        public decimal? usageLimitRequireAmount { get; set; }

        public decimal? usageLimitGiftAmount { get; set; }

        /// <summary>
        /// 根据赠送类型,拼接赠送信息.
        /// </summary>
        public void giftToString(StringBuilder sbRuleMsg)
        {
            switch (this.GiftType)
            {
                case 0:
                    sbRuleMsg.Append(AppConvert.ToMoney(this.GiftAmount, false));
                    break;
                case 1:
                    ShoppingCardRule shoppingCardRuleByUid = ShoppingCardRuleManager.GetShoppingCardRuleByUId(this.GiftShoppingCardRuleUid);
                    sbRuleMsg.Append("价值");
                    sbRuleMsg.Append(AppConvert.ToMoney(this.GiftAmount, false));
                    sbRuleMsg.Append("[");
                    sbRuleMsg.Append(shoppingCardRuleByUid.Name);
                    sbRuleMsg.Append("]");
                    break;
                case 2:
                    sbRuleMsg.Append(this.GiftPoint);
                    sbRuleMsg.Append("积分");
                    break;
                case 3:
                    long? giftCouponUid = this.GiftCouponUid;
                    // This is true only when GiftCouponUid has a value above zero. A null uid
                    // gives GetValueOrDefault 0, which falls through to the plain coupon label.
                    if ((giftCouponUid.GetValueOrDefault() <= 0L ? 0 : (giftCouponUid.HasValue ? 1 : 0)) != 0)
                    {
                        giftCouponUid = this.GiftCouponUid;
                        PromotionCoupon couponByUid = PromotionCouponManager.GetPromotionCouponByUid(giftCouponUid.Value);
                        if (couponByUid == null)
                        {
                            sbRuleMsg.Append("优惠券");
                            break;
                        }
                        sbRuleMsg.Append("优惠券[");
                        sbRuleMsg.Append(couponByUid.Name);
                        sbRuleMsg.Append("] X ");
                        // A missing RewardTimes is shown as 1. For example, a coupon named A with
                        // a null RewardTimes yields "优惠券[A] X 1张".
                        sbRuleMsg.Append(this.RewardTimes.GetValueOrDefault(1));
                        sbRuleMsg.Append("张");
                        break;
                    }
                    sbRuleMsg.Append("优惠券");
                    break;
                case 4:
                    sbRuleMsg.Append("卡券大礼包");
                    break;
                case 5:
                    PassProduct passProductByUid = PassProductManager.GetPassProductByUId(this.GiftPassProductUid);
                    // If the pass product is not found, nothing is appended, so the text ends
                    // right after whatever the caller wrote before.
                    if (passProductByUid == null)
                        break;
                    sbRuleMsg.Append("价值");
                    sbRuleMsg.Append(AppConvert.ToMoney(passProductByUid.Price, false));
                    sbRuleMsg.Append("[");
                    sbRuleMsg.Append(passProductByUid.Description);
                    sbRuleMsg.Append("]");
                    break;
            }
        }

        /// <summary>
        /// Resolves names from the lists the caller passes instead of from the managers, and
        /// prefixes each part with a label. A failed match leaves the name empty because of the ?.
        /// operators. The caller must pass a non-null shoppingCardRules whenever GiftType is 1,
        /// since that list is searched without a null check.
        /// </summary>
        public void giftToStringNew(StringBuilder sbRuleMsg, List<ShoppingCardRule> shoppingCardRules, List<PromotionCoupon> promotionCoupons, List<PassProduct> passProducts)
        {
            switch (this.GiftType)
            {
                case 0:
                    sbRuleMsg.Append("赠送金额：" + AppConvert.ToMoney(this.GiftAmount, false));
                    break;
                case 1:
                    ShoppingCardRule shoppingCardRule = shoppingCardRules.FirstOrDefault((ShoppingCardRule o) => o.Uid == this.GiftShoppingCardRuleUid);
                    sbRuleMsg.Append((shoppingCardRule?.Name) + "：" + AppConvert.ToMoney(this.GiftAmount, false));
                    break;
                case 2:
                    sbRuleMsg.Append("会员积分：" + this.GiftPoint + "积分");
                    break;
                case 3:
                    // A null GiftCouponUid is compared as 0, so it only matches a coupon whose Uid
                    // is 0.
                    PromotionCoupon promotionCoupon = promotionCoupons?.FirstOrDefault((PromotionCoupon o) => o.Uid == (this.GiftCouponUid ?? 0));
                    // A null RewardTimes concatenates as an empty string, giving text such as
                    // "优惠券：A * ".
                    sbRuleMsg.Append("优惠券：" + promotionCoupon?.Name + " * " + this.RewardTimes);
                    break;
                case 4:
                    sbRuleMsg.Append("卡券大礼包");
                    break;
                case 5:
                    PassProduct passProduct = passProducts?.FirstOrDefault((PassProduct o) => o.Uid == this.GiftPassProductUid);
                    sbRuleMsg.Append(passProduct?.Description + " * " + this.RewardTimes);
                    break;
            }
        }

        /// <summary>
        /// 根据返还周期.拼接返还信息.
        /// </summary>
        public void rewardToString(StringBuilder sbRuleMsg)
        {
            // Stays empty when RewardType is outside 1–3, so the return text then has no unit
            // after the number.
            string str = "";
            switch (this.RewardType)
            {
                case 1:
                    str = "天";
                    break;
                case 2:
                    str = "周";
                    break;
                case 3:
                    str = "月";
                    break;
            }
            int? rewardTimes = this.RewardTimes;
            // Only positive counts are written. Null or zero adds nothing here.
            if (rewardTimes.HasValue && rewardTimes.Value > 0)
            {
                // Types 3 and 5 report an item count in "张". Other types describe a return over N
                // units. For example, RewardType 3, RewardTimes 6 and RewardCycle 1 give
                // "，按6月返还，间隔1月".
                if (this.GiftType == 3 || this.GiftType == 5)
                {
                    sbRuleMsg.Append("，赠送数量：");
                    sbRuleMsg.Append((object)this.RewardTimes);
                    sbRuleMsg.Append("张");
                }
                else
                {
                    sbRuleMsg.Append("，按");
                    sbRuleMsg.Append((object)this.RewardTimes);
                    sbRuleMsg.Append(str);
                    sbRuleMsg.Append("返还");
                }
            }
            // Checked separately from RewardTimes, so an interval can appear without a count. It
            // reuses the same unit.
            int? rewardCycle = this.RewardCycle;
            if (rewardCycle.HasValue && rewardCycle.Value > 0)
            {
                sbRuleMsg.Append("，间隔");
                sbRuleMsg.Append(rewardCycle.Value);
                sbRuleMsg.Append(str);
            }
        }

        /// <summary>
        /// 拼接规则信息.
        /// </summary>
        public override string ToString()
        {
            // Example: ChargeType 0, RequireAmount 100, GiftType 2, GiftPoint 50 and no reward
            // counts give "充值到[通用余额]满", then the formatted 100, then "，获赠50积分".
            StringBuilder sbRuleMsg = new StringBuilder();
            sbRuleMsg.Append("充值到");
            if (this.ChargeType == 0)
            {
                sbRuleMsg.Append("[通用余额]");
            }
            else if (this.ChargeType == 1)
            {
                ShoppingCardRule shoppingCardRuleByUid = ShoppingCardRuleManager.GetShoppingCardRuleByUId(this.ChargeShoppingCardRuleUid);
                sbRuleMsg.Append("[");
                sbRuleMsg.Append(shoppingCardRuleByUid.Name);
                sbRuleMsg.Append("]");
            }
            sbRuleMsg.Append("满");
            sbRuleMsg.Append(AppConvert.ToMoney(this.RequireAmount, false));
            sbRuleMsg.Append("，");
            sbRuleMsg.Append("获赠");
            // The gift text must come before the reward text, because the reward parts start with
            // "，" and read as trailing clauses.
            this.giftToString(sbRuleMsg);
            this.rewardToString(sbRuleMsg);
            return sbRuleMsg.ToString();
        }

        /// <summary>
        /// 拼接规则信息.
        /// </summary>
        public string ToText()
        {
            // Compact label: the formatted threshold, the card name when ChargeType is 1, then "赠"
            // with gift detail for types 0, 1 and 5 only. For types 2–4 with a nonzero GiftAmount,
            // just "赠" is written.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(AppConvert.ToMoney(this.RequireAmount, false));
            if (this.ChargeType == 1)
            {
                ShoppingCardRule shoppingCardRuleByUid = ShoppingCardRuleManager.GetShoppingCardRuleByUId(this.ChargeShoppingCardRuleUid);
                stringBuilder.Append("[");
                stringBuilder.Append(shoppingCardRuleByUid.Name);
                stringBuilder.Append("]");
            }
            if (this.GiftAmount != 0M)
            {
                stringBuilder.Append("赠");
                if (this.GiftType == 0)
                    stringBuilder.Append(AppConvert.ToMoney(this.GiftAmount, false));
                else if (this.GiftType == 1)
                {
                    ShoppingCardRule shoppingCardRuleByUid = ShoppingCardRuleManager.GetShoppingCardRuleByUId(this.GiftShoppingCardRuleUid);
                    stringBuilder.Append("[");
                    stringBuilder.Append(shoppingCardRuleByUid.Name);
                    stringBuilder.Append("]");
                }
                else if (this.GiftType == 5)
                {
                    PassProduct passProductByUid = PassProductManager.GetPassProductByUId(this.GiftPassProductUid);
                    if (passProductByUid != null)
                    {
                        stringBuilder.Append("[");
                        stringBuilder.Append(passProductByUid.Description);
                        stringBuilder.Append("]");
                    }
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// 拼接规则信息.
        /// </summary>
        public string GetGiftInfo()
        {
            // Gift part only, with the prefix "赠送" in place of ToString's target and threshold.
            StringBuilder sbRuleMsg = new StringBuilder();
            sbRuleMsg.Append("赠送");
            this.giftToString(sbRuleMsg);
            return sbRuleMsg.ToString();
        }

        /// <summary>
        /// Example: ChargeType 0 with RequireAmount 0 gives just "充值通用余额". With a positive amount,
        /// "(满" plus the formatted amount plus ")" is added.
        /// </summary>
        public string ToRuleName()
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (this.ChargeType == 0)
                stringBuilder.Append("充值通用余额");
            else if (this.ChargeType == 1)
            {
                ShoppingCardRule shoppingCardRuleByUid = ShoppingCardRuleManager.GetShoppingCardRuleByUId(this.ChargeShoppingCardRuleUid);
                stringBuilder.Append(shoppingCardRuleByUid.Name);
            }
            if (this.RequireAmount > 0M)
            {
                stringBuilder.Append("(满");
                stringBuilder.Append(AppConvert.ToMoney(this.RequireAmount, false));
                stringBuilder.Append(")");
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns only the return-schedule text, which starts with "，" when it is not empty. When
        /// RewardTimes and RewardCycle add nothing, defaultV is returned instead.
        /// </summary>
        public string ToRemark(string defaultV = "")
        {
            StringBuilder sbRuleMsg = new StringBuilder();
            this.rewardToString(sbRuleMsg);
            if (sbRuleMsg.Length == 0)
                sbRuleMsg.Append(defaultV);
            return sbRuleMsg.ToString();
        }
    }
}
