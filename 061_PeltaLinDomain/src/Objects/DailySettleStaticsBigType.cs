using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 日结统计大类型
    /// </summary>
    public enum DailySettleStaticsBigType
    {
        /// <summary>
        /// 营业总览
        /// </summary>
        [EnumDescription("营业总览")]
        BusinessOverview =1,

        /// <summary>
        /// 销售支付明细
        /// </summary>
        [EnumDescription("销售支付明细")]
        SalesPaymentDetails,

        /// <summary>
        /// 充值支付明细
        /// </summary>
        [EnumDescription("充值支付明细")]
        RechargePaymentDetails,

        /// <summary>
        /// 支付汇总明细
        /// </summary>
        [EnumDescription("支付汇总明细")]
        PaymentSummaryStatistics,

        /// <summary>
        /// 优惠统计
        /// </summary>
        [EnumDescription("优惠统计")]
        DiscountStatistics,

        /// <summary>
        /// 美团团购券统计
        /// </summary>
        [EnumDescription("美团团购券统计")]
        MeituanGroupBuyStatistics,

        /// <summary>
        /// 抖音团购券统计
        /// </summary>
        [EnumDescription("抖音团购券统计")]
        ObbevanGroupBuyStatistics,

        /// <summary>
        /// 快手团购券统计
        /// </summary>
        [EnumDescription("快手团购券统计")]
        KuaishouGroupBuyStatistics,

        /// <summary>
        /// 京东团购券统计
        /// </summary>
        [EnumDescription("京东团购券统计")]
        JingdongGroupBuyStatistics,

        /// <summary>
        /// 外卖统计
        /// </summary>
        [EnumDescription("外卖统计")]
        TakeawayStatistics,

        /// <summary>
        /// 预定金支付明细
        /// </summary>
        [EnumDescription("预定金支付明细")]
        AppointmentPaymentDetails,


        /// <summary>
        /// 次卡销售支付明细
        /// </summary>
        [EnumDescription("次卡销售支付明细")]
        PassProductSalesDetails,
        
        /// <summary>
        /// 预付卡销售支付明细
        /// </summary>
        [EnumDescription("预付卡销售支付明细")]
        PrepaidCardSalesDetails,

        /// <summary>
        /// 权益卡销售支付明细
        /// </summary>
        [EnumDescription("权益卡销售支付明细")]
        CashPrivilegeCardDetails,

        /// <summary>
        /// 购物卡销售支付明细
        /// </summary>
        [EnumDescription("购物卡销售支付明细")]
        ShoppingCardSalesDetails,

        /// <summary>
        /// 礼品包销售支付明细
        /// </summary>
        [EnumDescription("礼品包销售支付明细")]
        GiftPackageSalesDetails,

        /// <summary>
        /// 会员付费升级支付明细
        /// </summary>
        [EnumDescription("会员付费升级支付明细")]
        CustomerPayUpgradeDetails,
        
        /// <summary>
        /// 优惠券销售支付明细
        /// </summary>
        [EnumDescription("优惠券销售支付明细")]
        PromotionCouponSalesDetails,
      
        /// <summary>
         /// 门店收支支付明细
         /// </summary>
        [EnumDescription("门店收支支付明细")]
         StoreIncomeAndExpenseDetails,

        /// <summary>
        /// 团购券统计
        /// </summary>
        [EnumDescription("团购券统计")]
        GroupBuyCouponStatistics,
        /// <summary>
        /// 净销售额统计
        /// </summary>
        [EnumDescription("净销售额统计明细")]
        NetSalesAmountDetails,

        /// <summary>
        /// 挂账支付明细
        /// </summary>
        [EnumDescription("挂账支付明细")]
        ChargePaymentDetails,

        /// <summary>
        /// 挂账还款明细
        /// </summary>
        [EnumDescription("挂账还款明细")]
        ChargeRepaymentDetails,

        /// <summary>
        /// 挂账充值明细
        /// </summary>
        [EnumDescription("挂账充值明细")]
        ChargeRechargeDetails,

        /// <summary>
        /// 定制
        /// </summary>
        [EnumDescription("充值本金赠送统计")]
        RechargePrincipalBonusStatistics = 34500,

        [EnumDescription("会员余额消费本金赠送统计")]
        CustomerBalanceConsumePrincipalBonusStatistics = 34501,

        [EnumDescription("敏感操作统计")]
        SensitiveOperationStatistics = 34502,

        [EnumDescription("按销售类型单据统计")]
        TicketStatisticsBySaleType = 34503,

        [EnumDescription("定制")]
        Customized = 100,
    }
}
