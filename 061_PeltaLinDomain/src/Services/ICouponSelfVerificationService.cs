/*
 * Declares one call that cancels a coupon self-verification order, putting failure text in msg.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface ICouponSelfVerificationService : IBaseServices
    {
        bool CancelOrder(CouponSelfVerificationCancelOrderRequest request, out string msg);
    }
}
