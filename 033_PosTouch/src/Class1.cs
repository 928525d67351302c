/*
 * Two serializable holders of grouped amount totals, one keyed by pay method code and one by
 * promotion rule user id and uid; they hold only properties, with no logic.
 */
using PosTouch;
using System;
using System.Management;
using System.Numerics;
using System.Windows.Forms;


namespace PosTouch
{
    [Serializable]
    class statisticsByPayMethodCode
    {
        public int paymethodCode { get; set; }                       //支付方式代码
        public decimal amountCount { get; set; }                     //合计金额
        /// <summary>
        /// Nullable, so it stays null until set, while amountCount starts at zero.
        /// </summary>
        public decimal? staticAmount { get; set; }

    }
    [Serializable]
    class statisticsByPromotionRule
    {
        public int promotionRuleUserId { get; set; }
        public Int64 promotionRuleUid { get; set; }
        public decimal amountCount { get; set; }
        public decimal? staticAmount { get; set; }

        /// <summary>
        /// Nullable, so a rule can be recorded without a discount type.
        /// </summary>
        public int? discountType { get; set; }
        public string discountKey { get; set; }          
    }
}
