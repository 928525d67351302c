/*
 * Turns table-linked ticket payments into pending-order payment records. The filter drops ticket
 * payments that are already saved, and the converters build new records that copy OtherDatas and a
 * positive TableStatusUid from a matching old payment. A positive Uidx links a ticket payment to
 * an existing payment's Uid; otherwise the ticket's own UId is matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Converts table-linked ticket payments to pending-order payment records.
    /// </summary>
    public static class TableLinkedPendingOrderPaymentConverter
    {
        /// <summary>
        /// Filters out ticket payments that already exist as table-linked pending-order payments.
        /// </summary>
        /// <param name="ticketPayments">Ticket payments to filter.</param>
        /// <param name="existingPayments">Existing pending-order payments.</param>
        /// <returns>Ticket payments that do not already exist, or null when input is null.</returns>
        public static IEnumerable<PaidTicketPayment> FilterTicketPaymentsForTableLinkedSave(IEnumerable<PaidTicketPayment> ticketPayments, IEnumerable<PendingOrderPayment> existingPayments)
        {
            if (ticketPayments == null)
            {
                return null;
            }

            // The set checks UId matches; the dictionary keeps the first existing payment per Uid
            // so that duplicate Uids do not make ToDictionary throw.
            var existingPaymentUids = new HashSet<long>(
                (existingPayments ?? Enumerable.Empty<PendingOrderPayment>())
                    .Where(p => p != null)
                    .Select(p => p.Uid));
            var existingPaymentDict = (existingPayments ?? Enumerable.Empty<PendingOrderPayment>())
                .Where(p => p != null)
                .GroupBy(p => p.Uid)
                .ToDictionary(g => g.Key, g => g.First());


            return ticketPayments.Where(p =>
            {
                if (p == null)
                {
                    return false;
                }
                // Example: Uidx 5 with an existing Uid 5 whose PendingOrderUid is 0 is kept,
                // because that payment is not tied to a pending order yet. If its PendingOrderUid
                // is 12, the ticket payment is dropped.
                if (p.Uidx > 0)
                {
                    return !existingPaymentDict.TryGetValue(p.Uidx, out var existingPayment)
                        || existingPayment.PendingOrderUid == 0;
                }
                // Without a Uidx, the payment is dropped when its UId already exists.
                return !existingPaymentUids.Contains(p.UId);
            }).ToList();
        }

        /// <summary>
        /// Converts ticket payments to table-linked pending-order payment records.
        /// </summary>
        /// <param name="userId">Cashier user id.</param>
        /// <param name="tableStatusUid">Table status UID saved with each payment.</param>
        /// <param name="ticketPayments">Ticket payments to convert.</param>
        /// <param name="oldPayments">Existing pending-order payments used to carry over other data.</param>
        /// <returns>Converted pending-order payments; null when the request is unusable.</returns>
        public static IEnumerable<PendingOrderPayment> ConvertTicketPaymentsToTableLinkedPendingOrderPayments(int userId, long tableStatusUid, IEnumerable<PaidTicketPayment> ticketPayments, IEnumerable<PendingOrderPayment> oldPayments)
        {
            // Null input, or input with only null entries, gives null rather than an empty list.
            if (ticketPayments == null)
            {
                return null;
            }

            var validTicketPayments = ticketPayments.Where(p => p != null).ToList();
            if (validTicketPayments.Count == 0)
            {
                return null;
            }

            oldPayments = oldPayments ?? Enumerable.Empty<PendingOrderPayment>();
            return validTicketPayments.Select(p => ConvertTicketPaymentToTableLinkedPendingOrderPayment(userId, tableStatusUid, p, oldPayments)).ToList();
        }

        /// <summary>
        /// Builds a record with PendingOrderUid 0, PaymentId as text and a null PayMethodCode
        /// stored as 0. OtherDatas and TableStatusUid are then copied from an old payment matched
        /// by Uidx when Uidx is positive, or else by UId.
        /// </summary>
        public static PendingOrderPayment ConvertTicketPaymentToTableLinkedPendingOrderPayment(int userId, long tableStatusUid, PaidTicketPayment ticketPayment, IEnumerable<PendingOrderPayment> oldPayments)
        {
            if (ticketPayment == null)
            {
                return null;
            }

            oldPayments = oldPayments ?? Enumerable.Empty<PendingOrderPayment>();

            var pendingOrderPayment = new PendingOrderPayment
            {
                Uid = ticketPayment.UId,
                UserId = userId,
                PaymentId = ticketPayment.PaymentId.ToString(),
                PayMethod = ticketPayment.PayMethod,
                PayMethodCode = ticketPayment.PayMethodCode ?? 0,
                Amount = ticketPayment.Amount,
                ExtenalOrderNo = ticketPayment.externalOrderNo,
                LocalOrderNo = ticketPayment.localOrderNo,
                PayMethodCaption = ticketPayment.PayMethodName,
                Uidx = ticketPayment.Uidx,
                PendingOrderUid = 0,
                TableStatusUid = tableStatusUid
            };

            if (ticketPayment.Uidx > 0)
            {
                var oldPayment = oldPayments.FirstOrDefault(p => p != null && p.Uid == ticketPayment.Uidx);
                if (oldPayment != null)
                {
                    pendingOrderPayment.OtherDatas = oldPayment.OtherDatas;
                    // The given tableStatusUid is replaced only by a positive old value. Example:
                    // with 100 given, an old value of 0 keeps 100 and an old value of 55 gives 55.
                    if (oldPayment.TableStatusUid > 0)
                    {
                        pendingOrderPayment.TableStatusUid = oldPayment.TableStatusUid;
                    }
                }

                // With a positive Uidx the UId match below is never tried, even when no old
                // payment matched the Uidx.
                return pendingOrderPayment;
            }

            var oldMatchingPayment = oldPayments.FirstOrDefault(p => p != null && p.Uid == pendingOrderPayment.Uid);
            if (oldMatchingPayment != null)
            {
                pendingOrderPayment.OtherDatas = oldMatchingPayment.OtherDatas;
                if (oldMatchingPayment.TableStatusUid > 0)
                {
                    pendingOrderPayment.TableStatusUid = oldMatchingPayment.TableStatusUid;
                }
            }

            return pendingOrderPayment;
        }
    }
}
