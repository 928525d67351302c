using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// The look-up of one pending (hung) order record by its uid that the coupon batch cancel uses to
    /// verify a cleanup whose delete call failed (CouponBatchCancelService). The server API path of
    /// this query is held in no part (the Domain's hang order service queries by table and group
    /// only), so no request is sent: the query answers that it could not be made, and the cleanup
    /// stays unverified (the batch is reported as unknown, to be retried).
    /// </summary>
    internal static class HangOrderServiceExtensions
    {
        public static bool TryQueryHangOrderTempByUid(this IHangOrderService service, long uid, ref HangOrderTemp hangOrder)
        {
            hangOrder = null;
            return false;
        }
    }
}
