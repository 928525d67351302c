/*
 * Links each distinct positive coupon batch uid found on a ticket to the given ticket uid through
 * the recovery services, returning the service's result and message. A non-positive ticket uid or
 * a ticket without batch items counts as success with an empty message and no service call.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{
    public static class CouponRecoveryTargetOrderBinder
    {
        public static bool BindTicket(ICouponConsumeRecoveryServices recoveryServices, V_Ticket ticket, long ticketUid, out string message)
        {
            if (recoveryServices == null) throw new ArgumentNullException("recoveryServices");
            message = string.Empty;
            if (ticketUid <= 0) return true;

            var batchUids = (ticket?.Items ?? Enumerable.Empty<V_TicketItem>())
                .Where(CouponShoppingcartItemPolicy.IsCouponBatchItem)
                .Select(CouponShoppingcartItemPolicy.GetBatchUid)
                .Where(o => o > 0)
                .Distinct()
                .ToList();
            if (batchUids.Count == 0) return true;

            return recoveryServices.BindTargetOrder(batchUids, null, ticketUid, out message);
        }
    }
}
