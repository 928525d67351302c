using System;

namespace PosTouch
{
    /// <summary>
    /// A refund of a member's pass product as the till records it (row of customerPassProductRefund:
    /// the columns the hand-over report reads). PosTouch's CustomerPassProductRefund (033 DataClasses)
    /// is one; CustomerPassProductService stores it.
    /// </summary>
    public interface ICustomerPassProductRefund
    {
        long Uid { get; }
        long CustomerPassProductUid { get; }
        long PassProductUid { get; }
        long CustomerUid { get; }
        DateTime RefundDateTime { get; }
        string Description { get; }
        decimal Price { get; }
        long CashierUid { get; }
        int PayMethodCode { get; }
    }
}
