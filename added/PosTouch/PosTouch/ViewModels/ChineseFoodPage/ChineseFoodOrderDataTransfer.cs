using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// Conversions between a table's cart (V_Ticket) and its held order on the host (pending order and its
    /// lines and payments).
    /// </summary>
    public static partial class ChineseFoodOrderDataTransfer
    {
        /// <summary>
        /// The cart's payments as payments of the held order (one per payment, same uid); empty when there
        /// are none.
        /// </summary>
        public static IEnumerable<PendingOrderPayment> ConvertTicketPaymentsToPendingOrderPayments(long pendingOrderUid, IEnumerable<TicketPayment> ticketPayments)
        {
            int userId;
            int.TryParse(SecurityContext.Account?.UserId, out userId);
            var now = DateTime.Now;
            return (ticketPayments ?? Enumerable.Empty<TicketPayment>())
                .Where(o => o != null)
                .Select(o => new PendingOrderPayment
                {
                    Uid = o.UId,
                    UserId = userId,
                    PendingOrderUid = pendingOrderUid,
                    PaymentId = o.PaymentId.ToString(),
                    PayMethod = o.PayMethod,
                    PayMethodCode = o.PayMethodCode ?? 0,
                    PayMethodCaption = o.PayMethodName,
                    Amount = o.Amount,
                    ChangeAmount = o.Change,
                    LocalOrderNo = o.localOrderNo,
                    ExtenalOrderNo = o.externalOrderNo,
                    CreatedDateTime = now,
                    UpdatedDateTime = now
                })
                .ToList();
        }
    }
}
