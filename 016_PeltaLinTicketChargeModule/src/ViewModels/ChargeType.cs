namespace PeltaLin.TicketChargeModule.ViewModels
{
    /// <summary>
    /// Repayment sets the order state to PartPaid, stored as the enum's integer value.
    /// </summary>
    public enum ChargeType
    {
        /// <summary>
        /// 未付款
        /// </summary>
        Unpaid,
        /// <summary>
        /// 部分付款
        /// </summary>
        PartPaid,
        /// <summary>
        /// 全部付款
        /// </summary>
        Paid
    }
}
