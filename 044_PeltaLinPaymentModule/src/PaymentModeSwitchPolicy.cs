namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 支付模式切换策略
    /// </summary>
    public enum PaymentModeSwitchPolicy
    {
        /// <summary>
        /// 可以切换的
        /// </summary>
        CanSwitch = 0,

        /// <summary>
        /// 仅单支付模式
        /// </summary>
        SingleOnly = 1,

        /// <summary>
        /// 仅多支付模式
        /// </summary>
        MultiOnly = 2
    }
}
