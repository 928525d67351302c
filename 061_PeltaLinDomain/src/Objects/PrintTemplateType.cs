namespace PeltaLin.Domain.Objects {
    /// <summary>
    /// 表示打印类型的枚举
    /// </summary>
    public enum PrintTemplateType {
        /// <summary>
        /// 顾客凭据
        /// </summary>
        Ticket,
        /// <summary>
        /// 出货单
        /// </summary>
        Ship,
        /// <summary>
        /// 厨房打印
        /// </summary>
        Kitchen,
        /// <summary>
        /// 收到的订单
        /// </summary>
        OrderReceived,
        /// <summary>
        /// 预约单
        /// </summary>
        PreOrder,
        /// <summary>
        /// 账单
        /// </summary>
        Bill,
        /// <summary>
        /// 发票
        /// </summary>
        Invoice,
        /// <summary>
        /// 交班报告单
        /// </summary>
        HandOver, 
    }
}
