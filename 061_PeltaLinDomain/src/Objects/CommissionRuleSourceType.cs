using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Starts at 1, so 0 matches no source type; CUSTOMER_RECHARGE is 5.
    /// </summary>
    [System.Serializable]
    public enum CommissionRuleSourceType
    {
        /// <summary>
        /// 出售商品时
        /// </summary>
        PRODUCT_SELL = 1,
        /// <summary>
        /// 出售服务时
        /// </summary>
        SERVICE_SELL,
        /// <summary>
        /// 完成服务时
        /// </summary>
        SERVICE_WORK,
        /// <summary>
        /// 购物卡充值时
        /// </summary>
        SHOPPINGCARD_RECHARGE,
        /// <summary>
        /// 会员充值时
        /// </summary>
        CUSTOMER_RECHARGE,
        /// <summary>
        /// 次卡消费时（StoreOrderPayCompleteProcess）
        /// </summary>
        QuickBuy = 16,
        /// <summary>
        /// 其它（新提成方案，StoreOrderPayCompleteProcess）
        /// </summary>
        Other = 17,
        None = 0,
    }
}
