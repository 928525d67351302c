using System;
using Newtonsoft.Json;

namespace PosTouch
{
    /// <summary>
    /// Shift handover totals exchanged with the cloud service as JSON. Every field is nullable, so
    /// a figure the server leaves out stays null rather than zero, and null must be handled before
    /// any sum. The count fields are decimals too, so treat them as whole numbers held in a
    /// decimal.
    /// </summary>
    [Serializable]
    class HandOverStatistics
    {
        /// <summary>
        /// 销售缴款统计
        /// </summary>
        public decimal? saleAmountStatistics { get; set; }

        /// <summary>
        /// 销售缴款统计次数
        /// </summary>
        public decimal? saleAmountStatisticsCount { get; set; }

        /// <summary>
        /// 充值缴款统计
        /// </summary>
        public decimal? rechargeStatistics { get; set; }

        /// <summary>
        /// 充值缴款统计次数
        /// </summary>
        public decimal? rechargeStatisticsCount { get; set; }

        /// <summary>
        /// 卡项销售缴款统计
        /// </summary>
        public decimal? passProductSaleStatistics { get; set; }

        /// <summary>
        /// 卡项销售缴款统计次数
        /// </summary>
        public decimal? passProductSaleStatisticsCount { get; set; }

        /// <summary>
        /// 预付卡项销售缴款统计
        /// </summary>
        public decimal? prepaidCardSaleSaleStatistics { get; set; }

        /// <summary>
        /// 预付卡项销售缴款统计次数
        /// </summary>
        public decimal? prepaidCardSaleSaleStatisticsCount { get; set; }

        /// <summary>
        /// 礼包销售缴款统计
        /// </summary>
        public decimal? giftPackageSaleStatistics { get; set; }

        /// <summary>
        /// 礼包销售缴款统计次数
        /// </summary>
        public decimal? giftPackageSaleStatisticsCount { get; set; }

        /// <summary>
        /// 预约充值缴款统计
        /// </summary>
        public decimal? appointmentSaleStatistics { get; set; }

        /// <summary>
        /// 预约充值缴款统计次数
        /// </summary>
        public decimal? appointmentSaleStatisticsCount { get; set; }

        /// <summary>
        /// 客户补差价销售额
        /// </summary>
        public decimal? customerPayUpgradeSaleStatistics { get; set; }

        /// <summary>
        /// 客户补差价销售额次数
        /// </summary>
        public decimal? customerPayUpgradeSaleStatisticsCount { get; set; }

        /// <summary>
        /// 现金缴款统计
        /// </summary>
        public decimal? cashAmountStatistics { get; set; }

        /// <summary>
        /// 现金缴款统计次数
        /// </summary>
        public decimal? cashAmountStatisticsCount { get; set; }

        /// <summary>
        /// 找零统计
        /// </summary>
        public decimal? saveChangesStatistics { get; set; }

        /// <summary>
        /// 找零统计次数
        /// </summary>
        public decimal? saveChangesStatisticsCount { get; set; }

        /// <summary>
        /// 电子优惠券销售缴款统计
        /// </summary>
        public decimal? privilegeCardSaleStatistics { get; set; }

        /// <summary>
        /// 电子优惠券销售缴款统计次数
        /// </summary>
        public decimal? privilegeCardSaleCount { get; set; }

        /// <summary>
        /// 缴款防伪码数字
        /// </summary>
        public decimal? totalCashAmountStatistics { get; set; }

        /// <summary>
        /// 总实收金额
        /// </summary>
        public decimal? totalReceiveAmount { get; set; }

        /// <summary>
        /// 反结账小票
        /// </summary>
        public decimal? reverseTicketTimes { get; set; }

        /// <summary>
        /// Total amount of the reverse-checkout tickets counted in reverseTicketTimes.
        /// </summary>
        public decimal? reverseTicketTotalAmount { get; set; }

        /// <summary>
        /// Number of return tickets. Their total is in returnTicketTotalAmount.
        /// </summary>
        public decimal? returnTicketTimes { get; set; }

        /// <summary>
        /// Total amount of the tickets counted in returnTicketTimes.
        /// </summary>
        public decimal? returnTicketTotalAmount { get; set; }

        /// <summary>
        /// Coupon code total. Its count is the next field.
        /// </summary>
        public decimal? couponCodeStatistics { get; set; }

        /// <summary>
        /// The property name is the JSON key, so these names must stay as spelled even where they
        /// break the pattern, such as privilegeCardSaleCount.
        /// </summary>
        public decimal? couponCodeStatisticsCount { get; set; }

        /// <summary>
        /// 客户现结欠款还款统计
        /// </summary>
        public decimal? debtRefundStatistics { get; set; }

        /// <summary>
        /// 客户现结欠款还款统计次数
        /// </summary>
        public decimal? debtRefundStatisticsCount { get; set; }

        /// <summary>
        /// 客户余额充值欠款统计
        /// </summary>
        public decimal? debtRechargeStatistics { get; set; }

        /// <summary>
        /// 客户余额充值欠款统计次数
        /// </summary>
        public decimal? debtRechargeStatisticsCount { get; set; }
    }

    /// <summary>
    /// One total grouped by bigType and subType. amountCount is not nullable, so a missing value
    /// reads as zero, while a missing staticAmount stays null.
    /// </summary>
    [Serializable]
    class StatisticsByType
    {
        /// <summary>
        /// 大类
        /// </summary>
        public int bigType { get; set; }

        /// <summary>
        /// 子类
        /// </summary>
        public int subType { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amountCount { get; set; }

        /// <summary>
        /// 统计数量
        /// </summary>
        public decimal? staticAmount { get; set; }
    }

    /// <summary>
    /// One total per payment method code. The code is an int here.
    /// </summary>
    [Serializable]
    class StatisticsByPayMethodCode
    {
        /// <summary>
        /// paymethodCode
        /// </summary>
        public int paymethodCode { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amountCount { get; set; }

        /// <summary>
        /// 统计数量
        /// </summary>
        public decimal? staticAmount { get; set; }
    }

    /// <summary>
    /// One total per promotion rule, identified by promotionRuleUserId together with
    /// promotionRuleUid. The type fields are optional here, unlike in StatisticsByType.
    /// </summary>
    [Serializable]
    class StatisticsByPromotionRule
    {
        /// <summary>
        /// ruleUserId
        /// </summary>
        public int promotionRuleUserId { get; set; }

        /// <summary>
        /// ruleUid
        /// </summary>
        public long promotionRuleUid { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amountCount { get; set; }

        /// <summary>
        /// 统计数量
        /// </summary>
        public decimal? staticAmount { get; set; }

        /// <summary>
        /// 折扣类型：0折扣、1打折、2满减
        /// </summary>
        public int? discountType { get; set; }

        /// <summary>
        /// 折扣键名称
        /// </summary>
        public string discountKey { get; set; }

        /// <summary>
        /// 大类
        /// </summary>
        public int? bigType { get; set; }

        /// <summary>
        /// 子类
        /// </summary>
        public int? subType { get; set; }
    }

    /// <summary>
    /// Debt movement totals for one customer. operateType follows the 0/1/2 meaning in its summary
    /// and may be absent.
    /// </summary>
    [Serializable]
    class StatisticsForCustomerDebt
    {
        /// <summary>
        /// customerUid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amountCount { get; set; }

        /// <summary>
        /// 统计数量
        /// </summary>
        public decimal? staticAmount { get; set; }

        /// <summary>
        /// 操作类型：0增加、1减少、2清零
        /// </summary>
        public int? operateType { get; set; }
    }

    /// <summary>
    /// Totals per payment method, optionally split by type. payMethodCode is a long here but an int
    /// in StatisticsByPayMethodCode, so convert with care between the two.
    /// </summary>
    [Serializable]
    class StatisticsByTypeAndPaymethodCode
    {
        /// <summary>
        /// paymethodCode
        /// </summary>
        public long payMethodCode { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amountCount { get; set; }

        /// <summary>
        /// 统计数量
        /// </summary>
        public decimal? staticAmount { get; set; }

        /// <summary>
        /// 大类
        /// </summary>
        public int? bigType { get; set; }

        /// <summary>
        /// 子类
        /// </summary>
        public int? subType { get; set; }
    }
}
