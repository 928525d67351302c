namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Which order sources a print setting applies to.
    /// </summary>
    public enum PrintUseType
    {
        /// <summary>
        /// 不区分点餐来源
        /// </summary>
        All,

        /// <summary>
        /// 仅第三方点餐外卖
        /// </summary>
        OnlyThirdWebOrder,

        /// <summary>
        /// 门店自己点餐
        /// </summary>
        OnlySelfWebOrder

    }
}
