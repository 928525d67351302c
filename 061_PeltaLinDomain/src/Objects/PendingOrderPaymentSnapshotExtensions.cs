/*
 * Converts between PaymentSnapshot and PendingOrderPaymentSnapshot, and to and from JSON through
 * JsonHelper with null serializer settings. A null snapshot, null or empty JSON, or a null result
 * from ToPendingOrderPaymentSnapshot each give null.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    public static class PendingOrderPaymentSnapshotExtensions
    {
        public static PaymentSnapshot ToPaymentSnapshot(this PendingOrderPaymentSnapshot snapshot)
        {
            return PaymentSnapshot.Create(snapshot);
        }

        public static string ToPendingOrderPaymentSnapshotJson(this PaymentSnapshot snapshot)
        {
            if (snapshot == null)
            {
                return null;
            }

            var pendingSnapshot = snapshot.ToPendingOrderPaymentSnapshot();
            return pendingSnapshot == null
                ? null
                : JsonHelper.ToJson<PendingOrderPaymentSnapshot>(pendingSnapshot, (JsonSerializerSettings)null);
        }

        public static PaymentSnapshot ToPaymentSnapshot(this string snapshotJson)
        {
            if (string.IsNullOrEmpty(snapshotJson))
            {
                return null;
            }

            var pendingSnapshot = JsonHelper.ToObjectOrDefault<PendingOrderPaymentSnapshot>(snapshotJson, (JsonSerializerSettings)null);
            // Whatever ToObjectOrDefault returns, including its default, goes straight to
            // PaymentSnapshot.Create, which decides the result.
            return ToPaymentSnapshot(pendingSnapshot);
        }
    }
}
