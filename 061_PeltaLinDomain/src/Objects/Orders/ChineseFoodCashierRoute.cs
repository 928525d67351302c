namespace PeltaLin.Domain.Objects.Orders
{
    /// <summary>
    /// Decides whether checkout opens the payment screen or submits directly.
    /// </summary>
    public enum ChineseFoodCashierRoute
    {
        /// <summary>
        /// 默认弹出收银窗口
        /// </summary>
        OpenPaymentScreen,

        /// <summary>
        /// 直接打印并提交订单（规则符合时）
        /// </summary>
        DirectSubmitPaidOrders
    }
}
