namespace PosTouch.ViewModels
{
    /// <summary>
    /// 选择储值的模式。
    /// </summary>
    public enum RechargeMode
    {
        /// <summary>
        /// 储值单
        /// </summary>
        Customer,

        /// <summary>
        /// 会员卡充值
        /// </summary>
        ShoppingCard,
    }

}
