namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 挂单异常类型
    /// </summary>
    public enum AbnormalPendingOrderType
    {
        /// <summary>
        /// 挂单缺少桌台状态数据
        /// </summary>
        MissingTableStatus = 1,

        /// <summary>
        /// 桌台状态缺少餐台数据
        /// </summary>
        MissingRestaurantTable = 2,
    }
}
