namespace PeltaLin.Domain.Events {
    /// <summary>
    /// Default is 0; BeverageDeposit, last, is 5.
    /// </summary>
    public enum TicketEnum {
        Default,
        /// <summary>
        /// 餐饮单
        /// </summary>
        Catering,
        /// <summary>
        /// 宠物单
        /// </summary>
        Pet,
        /// <summary>
        /// 休闲单
        /// </summary>
        Leisure,
        /// <summary>
        /// 休闲单-叫号
        /// </summary>
        LeisureForOrderNum,
        /// <summary>
        /// 饮品押金
        /// </summary>
        BeverageDeposit,

        // Members the ticket module (063) names.
        Recode,
        RestaurantTable,
        FastMealTicketQuerySelector,
    }
}
