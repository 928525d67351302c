namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Operate is 0 and is the default operation.
    /// </summary>
    public enum TicketOperateEnum {
        Operate,
        /// <summary>
        /// 零售选择
        /// </summary>
        Select,
        /// <summary>
        /// 从商品服务选择
        /// </summary>
        SelectForProduct,
        /// <summary>
        /// 选择后给订单添加TicketItem
        /// </summary>
        SelectForTicketItem,

        // Members the ticket module (063) names.
        Default,
        SelectTicket,
        ReturnAndReplaceProduct,
        SearchTicket,
    }
    /// <summary>
    /// The single member is 0, which is also the default value.
    /// </summary>
    public enum TicketTagOperateEnum
    {
        EditTicketTag
    }
}
