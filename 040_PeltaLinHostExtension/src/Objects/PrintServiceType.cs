namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 打印服务类型
    /// </summary>
    public enum PrintServiceType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0,
        /// <summary>
        /// 厨打
        /// </summary>
        KitchenPrint = 1,
        /// <summary>
        /// 账单
        /// </summary>
        Bill = 2,
        /// <summary>
        /// 预订单
        /// </summary>
        PreOrder = 3,
        /// <summary>
        /// 单据（叫号单）
        /// </summary>
        Ticket = 4,
        /// <summary>
        /// 发票
        /// </summary>
        Invoice = 5,
        /// <summary>
        /// 收款凭证
        /// </summary>
        CashierLabel = 6,
        /// <summary>
        /// 退款凭据
        /// </summary>
        RefundForWebOrderTicketPrint = 7,
    }
}
