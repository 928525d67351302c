namespace PeltaLin.WebOrderModule.WriteOff.ViewModels
{
    /// <summary>
    /// Kinds of order told apart when verifying a write-off.
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// 默认，普通订单，以防万一正常的订单携带了时间段信息
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 套餐订单
        /// </summary>
        TG_PT = 1,
        /// <summary>
        /// 快看商品
        /// </summary>
        KJ = 2,
    }
}
