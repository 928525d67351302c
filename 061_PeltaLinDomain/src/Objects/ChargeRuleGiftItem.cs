/*
 * Holds one gift attached to a charge rule and renders it as display text. Create fills it from a
 * DataRow, and most columns become nullable properties. giftToString and rewardCycleToString each
 * append one part of the text to a shared StringBuilder: giftToString writes the gift itself,
 * chosen by GiftType, and rewardCycleToString writes the return schedule, built from RewardType,
 * RewardTimes and RewardCycle. ToString, ToName and ToRemark combine these two parts in different
 * ways. giftToString looks up card-package, coupon and pass names through repositories fetched
 * from ObjectsContainer on every call, while giftToStringNew takes lists the caller has loaded and
 * matches them by uid in memory.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 充值赠送的实体类
    /// </summary>
    [Serializable]
    public class ChargeRuleGiftItem
    {
        /// <summary>
        /// Create reads this, UserId and ChargeRuleUid with 0 as the default, so these three are
        /// never null, unlike the gift columns below.
        /// </summary>
        public long UId { get; set; }

        public long UserId { get; set; }

        public long ChargeRuleUid { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal? GiftAmount { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal? GiftPoint { get; set; }
        /// <summary>
        /// 赠送的优惠劵
        /// </summary>
        public long? GiftCouponUid { get; set; }
        /// <summary>
        /// 赠送类型
        /// 0：通用赠送金额，1：赠送卡包，2：赠送积分，3：赠送优惠券, 4:卡券大礼包, 5:赠送通票
        /// </summary>
        public int? GiftType { get; set; }
        /// <summary>
        /// 返还类型 1:天 2:周 3:月
        /// </summary>
        public int? RewardType { get; set; }
        /// <summary>
        /// 返还循环间隔
        /// </summary>
        public int? RewardCycle { get; set; }
        /// <summary>
        /// 返还次数
        /// </summary>
        public int? RewardTimes { get; set; }
        /// <summary>
        /// 赠送卡包：卡包规则编号
        /// </summary>
        public long? GiftShoppingCardRuleUid { get; set; }
        /// <summary>
        /// 赠送通票集合
        /// </summary>
        public long? GiftPassProductUid { get; set; }
        /// <summary>
        /// 赠送金额比例
        /// </summary>
        public decimal? GiftAmountRate { get; set; }
        /// <summary>
        /// 赠送积分比例
        /// </summary>
        public decimal? GiftPointRate { get; set; }
        /// <summary>
        /// Appends the gift part chosen by GiftType. Type 4, a null GiftType or any other value
        /// appends nothing. Type 0 reads GiftAmount.Value, so a null amount throws
        /// InvalidOperationException. For types 1, 3 and 5, a null reference uid appends nothing.
        /// Each call runs its own repository query, so rendering many items this way costs one
        /// lookup per item.
        /// </summary>
        private void giftToString(StringBuilder sbRuleMsg)
        {
            switch (GiftType)
            {
                //赠送金额
                case 0:
                    sbRuleMsg.Append("赠送");
                    sbRuleMsg.Append(AppConvert.ToMoney(GiftAmount.Value, false));
                    sbRuleMsg.Append("通用余额");
                    break;

                //赠送卡包
                case 1:
                    if (GiftShoppingCardRuleUid != null)
                    {
                        //得到卡包
                        var shoppingCardRuleRep = ObjectsContainer.GetObject<IShoppingCardRuleRepository>();
                        // A rule that is not found leaves the name empty, and GiftAmount
                        // must be non-null here as well.
                        var shoppingCardRule = shoppingCardRuleRep.GetShoppingCardRuleByUId((long)GiftShoppingCardRuleUid);
                        sbRuleMsg.Append(shoppingCardRule?.Name);
                        sbRuleMsg.Append("(");
                        sbRuleMsg.Append(AppConvert.ToMoney(GiftAmount.Value, false));
                        sbRuleMsg.Append(")");
                    }
                    break;

                //赠送积分
                case 2:
                    // GiftPoint is nullable and goes through Append(object), so a null point count
                    // appends nothing and only the unit text remains.
                    sbRuleMsg.Append((GiftPoint));
                    sbRuleMsg.Append("积分");
                    break;

                //赠送优惠券
                case 3:
                    if (GiftCouponUid != null)
                    {
                        ICouponRepository couponRepository = ObjectsContainer.GetObject<ICouponRepository>();
                        var counpon = couponRepository.GetPromotionCouponByUid((long)GiftCouponUid);
                        // A coupon uid that no longer resolves still gets the generic coupon
                        // label, rather than empty text.
                        if (counpon == null)
                        {
                            sbRuleMsg.Append("优惠券");
                            break;
                        }
                        sbRuleMsg.Append("优惠券[");
                        sbRuleMsg.Append(counpon.Name);
                        sbRuleMsg.Append("]");
                    }
                    break;

                //赠送通票
                case 5:
                    if (GiftPassProductUid != null)
                    {
                        IPassProductRepository passProductRepository = ObjectsContainer.GetObject<IPassProductRepository>();
                        var passProduct = passProductRepository.GetPassProductByUId((long)GiftPassProductUid);
                        // Unlike the coupon case, a pass product that is not found appends nothing
                        // at all.
                        if (passProduct != null)
                        {
                            sbRuleMsg.Append(passProduct.Description);
                            sbRuleMsg.Append("(");
                            sbRuleMsg.Append(AppConvert.ToMoney(passProduct.Price, false));
                            sbRuleMsg.Append(")");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the same kind of gift text as giftToString, but from lists the caller loads once,
        /// so a batch of items needs no query per item. Null lists or unmatched uids leave the name
        /// empty instead of throwing, and null amounts print as 0. Coupon and pass lines also show
        /// RewardTimes as a count, and type 4 gets a fixed label that giftToString lacks.
        /// </summary>
        public void giftToStringNew(StringBuilder sbRuleMsg, List<ShoppingCardRule> shoppingCardRules, List<PromotionCoupon> promotionCoupons, List<PassProduct> passProducts)
        {
            switch (GiftType)
            {
                //赠送金额
                case 0:
                    sbRuleMsg.Append("赠送金额：" + AppConvert.ToMoney(GiftAmount ?? 0, false));
                    break;

                //赠送卡包
                case 1:
                    // A null GiftShoppingCardRuleUid searches for Uid 0, so it matches only a rule
                    // whose Uid is 0.
                    ShoppingCardRule shoppingCardRule = shoppingCardRules?.FirstOrDefault(o => o.Uid == (GiftShoppingCardRuleUid ?? 0));
                    sbRuleMsg.Append(shoppingCardRule?.Name + "：" + AppConvert.ToMoney(GiftAmount ?? 0, false));
                    break;
                //赠送积分
                case 2:
                    sbRuleMsg.Append("会员积分：" + GiftPoint + "积分");
                    break;

                //赠送优惠券
                case 3:
                    PromotionCoupon coupon = promotionCoupons != null ? promotionCoupons.FirstOrDefault(o => o.Uid == (GiftCouponUid ?? 0)) : null;
                    sbRuleMsg.Append("优惠券：" + coupon?.Name + " * " + RewardTimes);
                    break;
                case 4:
                    sbRuleMsg.Append("卡券大礼包");
                    break;

                //赠送通票
                case 5:
                    // Here the comparison uses the nullable uid directly, so a null
                    // GiftPassProductUid matches no product.
                    PassProduct passProduct = passProducts != null ? passProducts.FirstOrDefault(o => o.Uid == GiftPassProductUid) : null;
                    sbRuleMsg.Append(passProduct?.Description + " * " + RewardTimes);
                    break;
            }
        }
        /// <summary>
        /// The columns read with GetNullableValue map to nullable properties, so each rendering
        /// method has to guard against null or default the value it reads.
        /// </summary>
        internal static ChargeRuleGiftItem Create(DataRow row)
        {
            return new ChargeRuleGiftItem()
            {
                UId = row.GetValue<Int64>("uid", 0L),
                UserId = row.GetValue<Int64>("userId", 0L),
                ChargeRuleUid = row.GetValue<Int64>("chargeRuleUid", 0L),
                GiftAmount = row.GetNullableValue<decimal>("giftAmount"),
                GiftPoint = row.GetNullableValue<decimal>("giftPoint"),
                GiftCouponUid = row.GetNullableValue<Int64>("giftCouponUid"),
                GiftType = row.GetNullableValue<int>("giftType"),
                RewardType = row.GetNullableValue<int>("rewardType"),
                RewardCycle = row.GetNullableValue<int>("rewardCycle"),
                RewardTimes = row.GetNullableValue<int>("rewardTimes"),
                GiftShoppingCardRuleUid = row.GetNullableValue<Int64>("giftShoppingCardRuleUid"),
                GiftPassProductUid = row.GetNullableValue<Int64>("giftPassProductUid"),
                GiftAmountRate = row.GetNullableValue<decimal>("giftAmountRate"),
                GiftPointRate = row.GetNullableValue<decimal>("giftPointRate"),
            };
        }

        /// <summary>
        /// Appends the return schedule. RewardType sets the unit: 1 is day, 2 is week and 3 is
        /// month, and any other value gives an empty unit. The count clause is skipped for coupon
        /// gifts (type 3), and pass gifts (type 5) show a quantity instead of a return period. The
        /// interval clause is added separately from the count clause. Example: GiftType 0,
        /// RewardType 3, RewardTimes 6 and RewardCycle 1 give 按6月返还，间隔1月.
        /// </summary>
        private void rewardCycleToString(StringBuilder sbRuleMsg)
        {
            var cycle = "";
            switch (RewardType)
            {
                case 1:
                    cycle = "天";
                    break;

                case 2:
                    cycle = "周";
                    break;

                case 3:
                    cycle = "月";
                    break;
            }

            if (RewardTimes != null && RewardTimes > 0 && GiftType != 3)
            {
                if (GiftType == 5)
                {
                    sbRuleMsg.Append("赠送数量：");
                    sbRuleMsg.Append(RewardTimes);
                    sbRuleMsg.Append("张");
                }
                else
                {
                    sbRuleMsg.Append("按");
                    sbRuleMsg.Append(RewardTimes);
                    sbRuleMsg.Append(cycle);
                    sbRuleMsg.Append("返还");
                }
            }

            if (RewardCycle != null && RewardCycle > 0)
            {
                sbRuleMsg.Append("，间隔");
                sbRuleMsg.Append(RewardCycle.Value);
                sbRuleMsg.Append(cycle);
            }
        }

        /// <summary>
        /// The comma is added even when either part is empty, so an item with nothing to show
        /// renders as a lone comma.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sbRuleMsg = new StringBuilder();
            this.giftToString(sbRuleMsg);
            sbRuleMsg.Append(",");
            this.rewardCycleToString(sbRuleMsg);
            return sbRuleMsg.ToString();
        }

        /// <summary>
        /// Gift part only, with the same null rules as giftToString.
        /// </summary>
        public string ToName()
        {
            StringBuilder sbRuleMsg = new StringBuilder();
            this.giftToString(sbRuleMsg);
            return sbRuleMsg.ToString();
        }

        /// <summary>
        /// Schedule part only; it can be empty when no count or interval is set.
        /// </summary>
        public string ToRemark()
        {
            StringBuilder sbRuleMsg = new StringBuilder();
            this.rewardCycleToString(sbRuleMsg);
            return sbRuleMsg.ToString();
        }

        /// <summary>
        /// Returns the value column. Types 0 and 1 give the formatted GiftAmount, and a null amount
        /// throws. Type 3 gives the RewardTimes count followed by 张, and a null RewardTimes yields
        /// just 张. Every other type returns an empty string.
        /// </summary>
        public string ToPrice()
        {
            string strPrice = string.Empty;
            switch (GiftType)
            {
                case 0:
                case 1:
                    strPrice = AppConvert.ToMoney(GiftAmount.Value, false);
                    break;

                case 3:
                    return string.Format("{0}张", RewardTimes);
            }
            return strPrice;
        }
    }
}
