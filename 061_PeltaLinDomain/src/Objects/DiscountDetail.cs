/*
 * Turns discount data into display text. GetDiscountTypeNameAsWeb maps a discount code to a label,
 * and the other three methods build text on top of that map. GetDiscountDetailAsWeb formats a
 * code-to-amount dictionary. GetTicketDiscountDetailString totals ticket-level discount details.
 * GetDiscountDetail first loads promotion rules through a repository from InstanceFactory. It then
 * groups item discounts by display name. The class is static and keeps no state between calls.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    public static class DiscountDetail
    {
        /// <summary>
        /// 获取折扣类型名称
        /// </summary>
        public static string GetDiscountTypeNameAsWeb(string discountType, string defaultName = null)
        {
            // Matching is exact and case-sensitive, so a null or lower-case code falls through to
            // the default branch.
            switch (discountType)
            {
                case "PROMOTION_GIFT":
                    return "促销-搭赠送出";
                case "PROMOTION_COMBO":
                    return "促销-套餐";
                case "PROMOTION_PRODUCT_DISCOUNT":
                    return "促销-打折与特价";
                case "PROMOTION_PRODUCT_HALF_PRICE":
                    return "促销-第二件打折";
                case "PROMOTION_GRADIENT_DISCOUNT":
                    return "促销-梯度";
                case "PROMOTION_PRODUCT_REDEMPTION":
                    return "促销-换购商品";
                case "PROMOTION_CASH_BACK":
                    return "促销-满额返现";
                case "ENTIRE_DISCOUNT":
                    return "整单折扣";
                case "CUSTOMER_DISCOUNT":
                    return "会员折扣、会员价";
                case "CUSTOMER_POINT_EXCHANGE_MONEY_DISCOUNT":
                    return "积分抵扣现金";
                case "CUSTOMER_POINT_EXCHANGE_PRODUCT_DISCOUNT":
                    return "积分兑换礼品";
                case "CUSTOMER_PASS_PRODUCT_DISCOUNT":
                    return "次卡优惠";
                case "SHOPPING_CARD_DISCOUNT":
                    return "购物卡折扣";
                case "PAYMENT_DISCOUNT":
                    return "支付折扣";
                case "ROUND_DISCOUNT":
                    return "抹零折扣";
                case "BATCH_PRICE_DISCOUNT":
                    return "批次价格折扣";
                // Both codes map to one label; GetDiscountDetail merges them into a single entry,
                // but GetDiscountDetailAsWeb lists them separately.
                case "MANUAL_DISCOUNT":
                case "ITEM_MANUAL_DISCOUNT":
                    return "单品折扣";
                case "DQTUIGUANCARD_DISCOUNT":
                    return "推广卡(0折0元收银的员工卡)";
                case "ITEM_MANUAL_GIFT":
                    return "单品赠送";
                case "ROUNDING":
                    return "抹零";
                case "FREE_DISCOUNT":
                    return "免单";
                case "PROMOTION_GROUP":
                    return "餐标优惠";
                case "STANDARD_MEI_TUAN_TAUN_GOU_COUPON":
                    return "美团团购券";
                default:
                    // An unknown code returns defaultName when it is non-empty, otherwise "其他";
                    // both callers in this class omit defaultName, so they always get "其他" for
                    // such codes.
                    if (!string.IsNullOrEmpty(defaultName)) return defaultName;
                    else return "其他";
            }
        }
        
        /// <summary>
        /// Example: {"ROUNDING": 0.5, "FREE_DISCOUNT": 0} yields "  折扣：抹零(0.5)", and a null, empty
        /// or all-non-positive dictionary yields "".
        /// </summary>
        public static string GetDiscountDetailAsWeb(Dictionary<string, decimal> dicDiscount)
        {
            string rt = "";
            if (dicDiscount != null && dicDiscount.Count > 0)
            {
                foreach (string key in dicDiscount.Keys)
                {
                    // Only positive amounts are shown; zero and negative entries are skipped.
                    if (dicDiscount[key] > 0)
                    {
                        // The "0.##" format drops trailing zeros, so 12.50 prints as "12.5" and
                        // 3.00 as "3".
                        rt += string.Format("{0}({1}),", GetDiscountTypeNameAsWeb(key), dicDiscount[key].ToString("0.##"));
                    }
                }
            }
            if (!string.IsNullOrEmpty(rt))
            {
                // Every appended entry ends with a comma, so this strips exactly the last
                // separator.
                if (rt.EndsWith(",")) rt = rt.Substring(0, rt.Length-1);
                rt = "  折扣：" + rt;
            }
            return rt;
        }

        /// <summary>
        /// 从小票上获取折扣详情
        /// </summary>
        public static string GetTicketDiscountDetailString(List<Ticket.TicketDiscountDetail> ticketDiscountDetails)
        {
            // A null list returns ""; an empty list also returns "" through the length check
            // below.
            if (ticketDiscountDetails == null)
                return string.Empty;

            StringBuilder sbDiscountDetail = new StringBuilder();

            decimal discountAmount = 0;
            decimal totalDiscountAmomunt = 0;
            foreach (var item in ticketDiscountDetails)
            {
                // A missing total counts as 0, but the entry is still listed as "name(0)".
                discountAmount = item.discountTotalAmount ?? 0;
                sbDiscountDetail.Append(item.activityName);
                sbDiscountDetail.Append(string.Format("({0:0.##}),", discountAmount));
                totalDiscountAmomunt += discountAmount;
            }

            if (sbDiscountDetail.Length > 0)
                return string.Format(" 折扣：{0:0.##} 其中：{1}".Localize(), totalDiscountAmomunt, sbDiscountDetail.ToString().Trim(new char[] { ',' }));
            return string.Empty;
        }

        /// <summary>
        /// 我的小票使用，正好对应Web 后台小票“折扣明细”
        /// </summary>
        public static string GetDiscountDetail(IEnumerable<TicketItem> items)
        {
            // A null sequence returns ""; items without discountDetails add nothing.
            if (items == null)
                return string.Empty;

            // 获取所有的discountRuleUid
            var discountUids = items.SelectMany(o => o.discountDetails?.Select(p => p.discountRuleUid) ?? Enumerable.Empty<long?>())
                                    .OfType<long>().ToList();

            // 通过Uids获取DB的PromotionRule
            var promotionInfo = InstanceFactory.Current.GetInstance<IPromotionRuleRepository>();
            // All rules are loaded in one call before the loop, so each discount's rule match
            // below is done in memory. The uid list may contain duplicates.
            var proRules = promotionInfo.GetPromotionRuleByIds(discountUids);

            // 通过discountType，discountRuleUid，获取名称后按名称放入字典
            Dictionary<string, decimal> pairs = new Dictionary<string, decimal>();
            string discountName = string.Empty;
            foreach (var item in items)
            {
                if (item.discountDetails != null && item.discountDetails.Count > 0)
                {
                    foreach (var discount in item.discountDetails)
                    {
                        discountName = string.Empty;
                        // 当DiscountType有值时，给到要添加的discountName
                        if (!string.IsNullOrEmpty(discount.discountType))
                        {
                            // The type label is the fallback name; a matching rule with a
                            // non-empty Name replaces it below.
                            discountName = GetDiscountTypeNameAsWeb(discount.discountType);
                        }

                        // DiscountRuleUid有值时，给到要添加的discountName
                        var proRule = proRules.FirstOrDefault(o => o.UId == discount.discountRuleUid);

                        // Uses the line total when set, otherwise the per-unit amount times
                        // item.Quantity, with null as 0; for example, per-unit 1.5 and Quantity 3
                        // give 4.5.
                        var discountAmount = discount.discountTotalAmount ?? (discount.discountAmount ?? 0m) * item.Quantity;

                        // 当DB的promotionRule有值时，给到要添加的discountName
                        if (proRule != null && !string.IsNullOrEmpty(proRule.Name))
                        {
                            discountName = proRule.Name;
                        }

                        // 按name分组，相同时将discountTotalAmount进行累加。当为null时不需添加
                        if (!string.IsNullOrEmpty(discountName))
                        {
                            // Amounts are summed by display name, so different codes or rules with
                            // one name become one entry; a discount with no type and no rule name
                            // is dropped, and zero or negative sums are kept.
                            if (pairs.ContainsKey(discountName))
                            {
                                pairs[discountName] += discountAmount;
                            }
                            else
                            {
                                pairs.Add(discountName, discountAmount);
                            }
                        }
                    }
                }
            }

            // 对字典进行添加SB
            var sb = new System.Text.StringBuilder();
            foreach (var pair in pairs)
            {
                // Values use default decimal formatting, so 4.50 stays "4.50", unlike the "0.##"
                // format used by the other methods.
                sb.Append(string.Format("{0}({1}),", pair.Key, pair.Value));
            }

            // 对SB进行去掉末尾的逗号，添加开头的文字
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);

            // The prefix is added only when at least one entry exists, so no discounts give "".
            if (sb.Length > 0)
            {
                sb.Insert(0, "  折扣：");
            }

            return sb.ToString();
        }
    }
}
