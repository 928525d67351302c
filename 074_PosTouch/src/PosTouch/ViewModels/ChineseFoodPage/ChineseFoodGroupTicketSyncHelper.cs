/*
 * Finds which pending orders of a table group are missing from the local tickets, lists the
 * pending orders to clear, and reads ticket uids from a JSON response. Both status queries keep
 * only Ordered entries with a positive PendingOrderUid and return a distinct list that is already
 * built. Null inputs count as empty. The string overload of ExtractTicketUids parses the text and
 * passes its "data" member to the token overload. That overload uses GetTicketUid to accept either
 * plain integers or objects that carry a "uid" field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    using Ticket = PeltaLin.Domain.Objects.Ticket;
    public static class ChineseFoodGroupTicketSyncHelper
    {
        public static IEnumerable<long> GetMissingPendingOrderUids(IEnumerable<TableStatus> groupStatuses, IEnumerable<Ticket> localTickets)
        {
            // Collects every positive uid held in the local tickets' hangOrderTempUids, skipping
            // null tickets and null lists, so each status below is checked against a set.
            var existingPendingOrderUids = new HashSet<long>(
                (localTickets ?? Enumerable.Empty<Ticket>())
                    .Where(o => o != null && o.hangOrderTempUids != null)
                    .SelectMany(o => o.hangOrderTempUids)
                    .Where(o => o > 0));

            // For example, statuses with uids 5, 5 and 7 and a local ticket holding 7 give [5].
            return (groupStatuses ?? Enumerable.Empty<TableStatus>())
                .Where(o => o != null
                    && o.Status == TableInStatus.Ordered
                    && o.PendingOrderUid.GetValueOrDefault() > 0
                    && !existingPendingOrderUids.Contains(o.PendingOrderUid.GetValueOrDefault()))
                .Select(o => o.PendingOrderUid.GetValueOrDefault())
                .Distinct()
                .ToList();
        }

        public static IEnumerable<long> GetToBeClearedPendingOrderUids(IEnumerable<TableStatus> groupStatuses)
        {
            return (groupStatuses ?? Enumerable.Empty<TableStatus>())
                .Where(o => o != null
                    && o.Status == TableInStatus.Ordered
                    && o.PendingOrderUid.GetValueOrDefault() > 0)
                .Select(o => o.PendingOrderUid.GetValueOrDefault())
                .Distinct()
                .ToList();
        }

        public static IEnumerable<long> ExtractTicketUids(string responseText)
        {
            if (string.IsNullOrWhiteSpace(responseText))
            {
                return Enumerable.Empty<long>();
            }

            // JObject.Parse throws when the text is not a JSON object; a missing "data" member
            // gives null, which the overload turns into an empty result.
            return ExtractTicketUids(JObject.Parse(responseText)["data"]);
        }

        public static IEnumerable<long> ExtractTicketUids(JToken dataToken)
        {
            // Any token that is not an array gives no uids.
            if (dataToken == null || dataToken.Type != JTokenType.Array)
            {
                return Enumerable.Empty<long>();
            }

            return dataToken.Children()
                .Select(GetTicketUid)
                .Where(o => o > 0)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Returns 0 for any other shape so the caller's &gt; 0 filter drops it; for example, [12,
        /// {"uid":34}, "x"] gives 12 and 34.
        /// </summary>
        private static long GetTicketUid(JToken token)
        {
            if (token == null)
            {
                return 0;
            }

            if (token.Type == JTokenType.Integer)
            {
                return token.Value<long>();
            }

            if (token.Type == JTokenType.Object)
            {
                return token.Value<long?>("uid") ?? 0;
            }

            return 0;
        }
    }
}
