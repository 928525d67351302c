namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 日结统计小类型
    /// </summary>
    public enum DailySummaryStaticsSubType
    {
        /// <summary>
        /// 订单数量
        /// </summary>
        OrderTotalCount =10001,

        /// <summary>
        /// 人数
        /// </summary>
        PeopleCount,

        /// <summary>
        /// 应收金额
        /// </summary>
        ReceivableAmount,

        /// <summary>
        /// 优惠金额
        /// </summary>
        DiscountAmount,

        /// <summary>
        /// 实收金额
        /// </summary>
        ReceivedAmount,

        /// <summary>
        /// 会员储值金额
        /// </summary>
        CustomerRecharge,

        /// <summary>
        /// 销售毛利润
        /// </summary>
        SaleTotalProfit=10010,
    }
}
