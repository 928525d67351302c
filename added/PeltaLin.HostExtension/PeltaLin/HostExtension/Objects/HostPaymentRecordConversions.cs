/*
 * Builds a new host PendingOrderPayment from a Domain one by copying the same sixteen properties
 * in the other direction, so converting a payment to Domain and back keeps every field named here.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The till's Domain held-order payments as the host's records (the reverse of
    /// DomainRecordConversions.ToDomainRecord for payments), field by field.
    /// </summary>
    public static class HostPaymentRecordConversions
    {
        public static PendingOrderPayment ToHostRecord(this PeltaLin.Domain.Objects.PendingOrderPayment record)
        {
            // A null Domain payment yields null, matching the Domain direction.
            if (record == null)
            {
                return null;
            }
            return new PendingOrderPayment
            {
                Id = record.Id,
                Uid = record.Uid,
                UserId = record.UserId,
                PendingOrderUid = record.PendingOrderUid,
                TableStatusUid = record.TableStatusUid,
                PayMethodCode = record.PayMethodCode,
                PayMethod = record.PayMethod,
                PayMethodCaption = record.PayMethodCaption,
                LocalOrderNo = record.LocalOrderNo,
                PaymentId = record.PaymentId,
                ExtenalOrderNo = record.ExtenalOrderNo,
                Code = record.Code,
                OtherDatas = record.OtherDatas,
                Amount = record.Amount,
                ChangeAmount = record.ChangeAmount,
                CreatedDateTime = record.CreatedDateTime,
            };
        }

        public static List<PendingOrderPayment> ToHostRecords(this IEnumerable<PeltaLin.Domain.Objects.PendingOrderPayment> records)
        {
            // A null sequence returns null; each element, null or not, is converted in place, so
            // the list keeps the source's length and order.
            return records?.Select(T => T.ToHostRecord()).ToList();
        }
    }
}
