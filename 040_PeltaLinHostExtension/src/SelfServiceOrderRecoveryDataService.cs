/*
 * Reads, over one host connection, what is already stored for a self-service order: its history
 * record and whether the related table status and pending order exist. It returns the results as a
 * SelfServiceOrderRecoveryState.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension
{
    internal sealed class SelfServiceOrderRecoveryDataService : BaseDataService
    {
        /// <summary>
        /// A uid of 0 means not supplied, and &amp;&amp; skips the query, so that flag is false.
        /// The conflicting-table check needs tableUid and also passes groupUid. The
        /// conflicting-pending-order check needs both tableStatusUid and pendingOrderUid.
        /// </summary>
        internal SelfServiceOrderRecoveryState GetState(int userId, string orderNo,
            long tableUid = 0, long groupUid = 0, long tableStatusUid = 0, long pendingOrderUid = 0)
        {
            using (ConnectionWrapper wrapper = CreateHostConn(userId))
            {
                SelfServiceOrderHistoryService historyService = new SelfServiceOrderHistoryService();
                TableStatusService tableStatusService = new TableStatusService();
                PendingOrderService pendingOrderService = new PendingOrderService();

                return new SelfServiceOrderRecoveryState
                {
                    History = historyService.GetServiceOrderHistory(wrapper, userId, orderNo),
                    HasConflictingTableStatus = tableUid != 0
                        && tableStatusService.hasTableStatus(wrapper, userId, tableUid, groupUid),
                    HasConflictingPendingOrder = tableStatusUid != 0
                        && pendingOrderUid != 0
                        && pendingOrderService.hasPendingOrder(wrapper, userId, tableStatusUid, pendingOrderUid),
                    HasRequestedTableStatus = tableStatusUid != 0
                        && tableStatusService.hasTableStatus(wrapper, userId, tableStatusUid),
                    HasRequestedPendingOrder = pendingOrderUid != 0
                        && pendingOrderService.hasPendingOrder(wrapper, userId, pendingOrderUid),
                };
            }
        }
    }

    internal sealed class SelfServiceOrderRecoveryState
    {
        internal SelfServiceOrderHistory History { get; set; }
        internal bool HasConflictingTableStatus { get; set; }
        internal bool HasConflictingPendingOrder { get; set; }
        internal bool HasRequestedTableStatus { get; set; }
        internal bool HasRequestedPendingOrder { get; set; }
        internal bool IsPendingOrderPersisted
        {
            // True only when both requested records were found; for example, a found table status
            // with a missing pending order gives false.
            get { return HasRequestedTableStatus && HasRequestedPendingOrder; }
        }
    }
}
