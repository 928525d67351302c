using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The coupon refunds of a changed order (ChangeOrderConsumedCouponsViewModel): revoking the
    /// store's coupons of the original ticket and cancelling part of a third-party coupon. The server
    /// API paths of both calls are held in no part (the Domain's ticket and coupon services have
    /// neither), so no request is sent: each call checks its request and answers the caller's
    /// failure form with a message that the service is not available, which the page shows.
    /// </summary>
    internal static class ChangeOrderCouponServiceExtensions
    {
        internal const string ServiceUnavailableMessage = "退券服务不可用";

        public static bool ChangeTicketRevokeCoupon(this ITicketServices services, ChangeTicketRevokeCouponRequest request, ref string msg)
        {
            return Unavailable(request, "ChangeTicketRevokeCoupon", ref msg);
        }

        public static bool PartialCancel(this ICommonCouponServices services, ThirdPartyCouponPartialCancelRequest request, ref string msg)
        {
            return Unavailable(request, "PartialCancel", ref msg);
        }

        private static bool Unavailable(object request, string call, ref string msg)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            msg = ServiceUnavailableMessage;
            LoggerFactory.GetLogger().InfoAsync("ChangeOrderCoupon." + call + ": " + msg);
            return false;
        }
    }
}
