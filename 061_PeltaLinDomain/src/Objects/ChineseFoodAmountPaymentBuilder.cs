/*
 * Merges pending-order payments with payments that belong only to a table status into one list for
 * amount display, converting the table-status payments into the display type.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class ChineseFoodAmountPaymentBuilder
    {
        public static List<PendingOrderPaymentForTableDisplay> BuildForAmountDisplay(
            IEnumerable<PendingOrderPaymentForTableDisplay> pendingOrderPayments,
            IEnumerable<PendingOrderPayment> tableStatusPayments)
        {
            // Null input counts as empty and null entries are dropped, and ToList builds a new
            // list, so the caller's collection is never changed by the AddRange below.
            var result = (pendingOrderPayments ?? Enumerable.Empty<PendingOrderPaymentForTableDisplay>())
                .Where(o => o != null)
                .ToList();

            var tableStatusDisplayPayments = (tableStatusPayments ?? Enumerable.Empty<PendingOrderPayment>())
                .Where(o => o != null && o.PendingOrderUid == 0L && o.TableStatusUid > 0L)
                .GroupBy(o => o.Uid)
                .Select(o => o.First())
                .Select(o => new PendingOrderPaymentForTableDisplay
                {
                    Uid = o.Uid,
                    PendingOrderUid = o.PendingOrderUid,
                    TableStatusUid = o.TableStatusUid,
                    Amount = o.Amount,
                    OtherDatas = o.OtherDatas
                });

            result.AddRange(tableStatusDisplayPayments);
            return result;
        }
    }
}
