using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static partial class ChineseFoodOrderDataTransfer
    {
        /// <summary>
        /// The part payments kept on the tables (and their refunds, Uidx: the payment refunded) as the
        /// paid payments of a partly paid order; null without payments.
        /// </summary>
        public static IEnumerable<PaidTicketPayment> ConvertPendingOrderPaymentsToPaidTicketPayments(IEnumerable<PendingOrderPayment> payments)
        {
            if (payments == null)
            {
                return null;
            }
            return payments.Where(o => o != null).Select(o =>
            {
                long paymentId;
                long.TryParse(o.PaymentId, out paymentId);
                return new PaidTicketPayment
                {
                    UId = o.Uid,
                    Uidx = o.Uidx,
                    TicketUId = o.PendingOrderUid,
                    PayMethod = o.PayMethod,
                    PayMethodCode = o.PayMethodCode,
                    PayMethodName = o.PayMethodCaption,
                    Amount = o.Amount,
                    ReceivedAmount = o.Amount,
                    Change = o.ChangeAmount,
                    PaymentId = paymentId,
                    localOrderNo = o.LocalOrderNo,
                    externalOrderNo = o.ExtenalOrderNo
                };
            }).ToList();
        }

        /// <summary>
        /// Part payments to keep on the table status (not on a held order): the Domain's table-linked
        /// conversion, by the signed-in user; the table's earlier payments keep their fields.
        /// </summary>
        public static IEnumerable<PendingOrderPayment> ConvertTicketPaymentsToPendingOrderPayments(long tableStatusUid, IEnumerable<PaidTicketPayment> ticketPayments, IEnumerable<PendingOrderPayment> oldPayments)
        {
            int userId;
            int.TryParse(SecurityContext.Account?.UserId, out userId);
            return TableLinkedPendingOrderPaymentConverter.ConvertTicketPaymentsToTableLinkedPendingOrderPayments(userId, tableStatusUid, ticketPayments, oldPayments);
        }
    }
}
