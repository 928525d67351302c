using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// State of an order line in the reports (as in 074's Objects/HangOrder.cs, whose other enums
    /// repeat the ones built here). Group is -1 so that it stays apart from every real state.
    /// </summary>
    [Serializable]
    public enum ReportOrderState
    {
        Group = -1,
        Normal = 0,
        Reversed = 1,
        Refund = 2,
        Repayment = 3,
        Income = 4,
        Expenses = 5,
        /// <summary>
        /// 6 and 7 are used together: the gift part of a stored-value top-up is recorded as
        /// RechargeGift, and when that part is reversed on its own it is marked ReversedForRefund.
        /// </summary>
        ReversedForRefund = 6,
        RechargeGift = 7
    }
}
