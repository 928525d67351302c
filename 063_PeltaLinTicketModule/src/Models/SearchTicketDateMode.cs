namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// Picks which date a ticket search filters on.
    /// </summary>
    public enum SearchTicketDateMode
    {
        /// <summary>
        /// 小票时间
        /// </summary>
        SaleTicketDate = 0,

        /// <summary>
        /// 开台（重要模式下的开台时间）
        /// </summary>
        TableOpenDate = 1
    }
}
