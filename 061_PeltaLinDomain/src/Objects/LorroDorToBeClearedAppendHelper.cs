using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 联台待清理桌台的“添加出品/结账”属于桌台占用复制链路，原链路仍用于正常增菜。
    /// 这里根据同 MarkNo 桌台列表的桌台状态和订单绑定进行拆分。
    /// To Be Cleared table adding belongs to the occupancy-copy flow while normal append keeps the old flow.
    /// This helper splits same-MarkNo TableStatus data by status and order binding.
    /// </summary>
    public static class LorroDorToBeClearedAppendHelper
    {
        /// <summary>
        /// 所有桌台状态均为待清理且至少一个带有 MarkNo 时，才走待清理链路。
        /// Uses the To Be Cleared route only when every status is To Be Cleared and at least one has a MarkNo.
        /// </summary>
        public static bool ShouldUseToBeClearedActions(IEnumerable<TableStatus> tableStatuses)
        {
            // Null input and null entries are dropped first, so a list holding only nulls counts
            // as empty and yields false.
            var statuses = tableStatuses == null
                ? new List<TableStatus>()
                : tableStatuses.Where(o => o != null).ToList();
            // An empty list would pass All vacuously, so the Count check is what keeps an empty
            // selection off the To Be Cleared route.
            return statuses.Count > 0 &&
                statuses.All(o => o.Status == TableInStatus.ToBeCleared) &&
                statuses.Any(o => !string.IsNullOrEmpty(o.MarkNo));
        }

        /// <summary>
        /// 复制桌台沿用旧映射的非业务字段，时间、口头单和桌台状态使用本次传入的新值。
        /// Copied table status keeps old non-business fields while time, pending order and table-status identity take the new values.
        /// </summary>
        public static TableStatus BuildAppendTableStatus(
            TableStatus oldStatus,
            long newTableStatusUid,
            long pendingOrderUid,
            long cashierUid,
            int userId,
            DateTime now,
            string remark)
        {
            // Every copied field is read from the old status, so a missing one cannot be defaulted
            // and fails fast.
            if (oldStatus == null) throw new ArgumentNullException(nameof(oldStatus));
            // The copy takes the new Uid but keeps the old GroupUid, so it is never a main table
            // by the Uid == GroupUid rule unless the caller passes the old group id as the new
            // Uid.
            return new TableStatus
            {
                CashierUid = cashierUid,
                OpenTableCashierUid = oldStatus.OpenTableCashierUid > 0 ? oldStatus.OpenTableCashierUid : cashierUid,
                CreatedDateTime = now,
                Guiders = oldStatus.Guiders,
                MarkNo = oldStatus.MarkNo,
                PendingOrderUid = pendingOrderUid,
                PeopleCount = oldStatus.PeopleCount,
                ChildrenCount = oldStatus.ChildrenCount,
                RegionUid = oldStatus.RegionUid,
                TableUid = oldStatus.TableUid,
                Uid = newTableStatusUid,
                UpdatedDateTime = now,
                UserId = userId,
                Status = TableInStatus.Ordered,
                SourceType = oldStatus.SourceType,
                SourceUid = oldStatus.SourceUid,
                SourceNumber = oldStatus.SourceNumber,
                GroupUid = oldStatus.GroupUid,
                CustomerUid = oldStatus.CustomerUid,
                CustomerCategoryUid = oldStatus.CustomerCategoryUid,
                Remark = remark,
                IsPrepare = oldStatus.IsPrepare,
                Deposit = oldStatus.Deposit,
                DepositUid = oldStatus.DepositUid,
                AdditionalInfo = oldStatus.AdditionalInfo
            };
        }
        /// <summary>
        /// 主单拼单的订单绑定覆盖同一 MarkNo 下的所有 GroupUid，并始终包含当前桌台的 GroupUid。
        /// Main-ticket pending-order lookup covers every GroupUid under the same MarkNo and always includes the selected table GroupUid.
        /// </summary>
        public static IEnumerable<long> GetTicketGroupUidsForLookup(TableStatus selectedStatus, IEnumerable<TableStatus> tableStatusesWithSameMarkNo)
        {
            // A selection without a group has nothing to look up, so the result is empty rather
            // than a list holding zero or a negative id.
            if (selectedStatus == null || selectedStatus.GroupUid <= 0) return Enumerable.Empty<long>();
            // Without a MarkNo there is no linked set, so only the selected group is searched.
            if (string.IsNullOrEmpty(selectedStatus.MarkNo)) return new List<long> { selectedStatus.GroupUid };
            // Entries with another MarkNo are filtered out even though the parameter is meant to
            // hold the same MarkNo, and Distinct collapses tables sharing one group, e.g. groups
            // 5, 5, 7 give 5, 7.
            var result = (tableStatusesWithSameMarkNo ?? Enumerable.Empty<TableStatus>())
                .Where(o => o != null && o.GroupUid > 0 && o.MarkNo == selectedStatus.MarkNo)
                .Select(o => o.GroupUid)
                .Distinct()
                .ToList();
            // Both branches ensure the selected group is present, even when the list omits it;
            // with groups 5, 7 and selected group 9 the result is 5, 7, 9.
            if (result.Count == 0) result.Add(selectedStatus.GroupUid);
            else if (!result.Contains(selectedStatus.GroupUid)) result.Add(selectedStatus.GroupUid);
            return result;
        }

        /// <summary>
        /// 只取主桌台，判断标准是 Uid == GroupUid。
        /// Returns only main tables, identified by Uid == GroupUid.
        /// </summary>
        public static List<TableStatus> GetMainTableStatuses(IEnumerable<TableStatus> tableStatuses)
        {
            // Linked and appended tables carry the main table's GroupUid with their own Uid, so
            // only the main one matches itself.
            return (tableStatuses ?? Enumerable.Empty<TableStatus>())
                .Where(o => o != null && o.Uid == o.GroupUid)
                .ToList();
        }

        /// <summary>
        /// 判断桌台列表中是否存在待清理状态的桌台。
        /// Tells whether any table status in the list is To Be Cleared.
        /// </summary>
        public static bool HasToBeClearedTableStatus(IEnumerable<TableStatus> tableStatuses)
        {
            return (tableStatuses ?? Enumerable.Empty<TableStatus>())
                .Any(o => o != null && o.Status == TableInStatus.ToBeCleared);
        }

        /// <summary>
        /// 排除绑定在待清理桌台上的口头单。
        /// Excludes pending orders whose table status is To Be Cleared.
        /// </summary>
        public static List<PendingOrderExtend> GetPendingOrderExtendsExceptToBeClearedTables(
            IEnumerable<PendingOrderExtend> pendingOrderExtends,
            IEnumerable<TableStatus> tableStatuses)
        {
            // Duplicate Uids are reduced to the first entry so ToDictionary cannot throw on a
            // repeated key.
            var statusByUid = (tableStatuses ?? Enumerable.Empty<TableStatus>())
                .Where(o => o != null)
                .GroupBy(o => o.Uid)
                .ToDictionary(o => o.Key, o => o.First());
            // Orders whose table status is absent from the list are kept; only a found To Be
            // Cleared status excludes them.
            return (pendingOrderExtends ?? Enumerable.Empty<PendingOrderExtend>())
                .Where(o => o != null && o.Order != null)
                .Where(o => !(statusByUid.TryGetValue(o.Order.TableStatusUid, out var status) && status.Status == TableInStatus.ToBeCleared))
                .ToList();
        }
    }
}
