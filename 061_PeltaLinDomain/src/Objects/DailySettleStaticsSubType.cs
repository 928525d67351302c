namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Category codes for the end-of-day settlement report. Codes 10001–10006 are store-side totals
    /// and 100001 upward are per-delivery-platform order counts, so new values should stay in the
    /// matching range.
    /// </summary>
    public enum DailySettleStaticsSubType
    {
        /// <summary>
        /// Zero means no category was set.
        /// </summary>
        Default = 0,
        /// <summary>
        ///  订单总数
        /// </summary>
        TotalOrders = 10001,

        /// <summary>
        /// 餐饮订单数
        /// </summary>
        DiningCount = 10002,

        /// <summary>
        /// 总应收
        /// </summary>
        TotalAmountDue = 10003,

        /// <summary>
        /// 优惠金额
        /// </summary>
        DiscountAmount = 10004,

        /// <summary>
        ///  实收金额
        /// </summary>
        ActualAmountReceived = 10005,

        /// <summary>
        /// 顾客充值
        /// </summary>
        CustomerRecharge = 10006,

        /// <summary>
        /// 饿了么外卖
        /// </summary>
        ElemeTakeaway = 100001,

        /// <summary>
        ///  美团外卖
        /// </summary>
        MeituanTakeaway = 100002,

        /// <summary>
        /// 京东外卖
        /// </summary>
        JingdongTakeaway = 100003,

        /// <summary>
        /// 抖音1小时达
        /// </summary>
        ObbevanOneHourTakeaway = 100004
    }
}
