/*
 * Asks for coupon batch state restoration only when checkout skips the full ticket and batch items
 * exist.
 */
namespace PeltaLin.Domain.Objects
{
    public static class CouponCheckoutResultPolicy
    {
        public static bool ShouldRestoreCouponBatchState(bool useFullTicketForCheckout, bool hasCouponBatchItems)
        {
            return !useFullTicketForCheckout && hasCouponBatchItems;
        }
    }
}
