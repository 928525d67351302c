namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// 备注类型
    /// </summary>
    public enum TicketItemRemarkType
    {
        /// <summary>
        /// 普通备注
        /// </summary>
        Nomarl,

        /// <summary>
        /// 赠送的原因
        /// </summary>
        GiftReason,
    }
}
