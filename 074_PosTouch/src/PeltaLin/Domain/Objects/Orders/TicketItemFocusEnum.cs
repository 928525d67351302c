namespace PeltaLin.Domain.Objects.Orders
{
    /// <summary>
    /// 挂单菜品焦点项目
    /// </summary>
    public enum TicketItemFocusEnum
    {
        /// <summary>
        /// 改价操作
        /// </summary>
        ChangeMoney = 0,

        /// <summary>
        /// 改促销操作
        /// </summary>
        ChangePromotion = 1,

        /// <summary>
        /// 改数量操作
        /// </summary>
        Number = 2
    }
}
