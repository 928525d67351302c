/*
 * Checks that a table's group reference still names a live group head.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension
{
    internal static class SelfServiceOrderTableStatusValidator
    {
        internal const string InvalidGroupUidMessage = "当前桌台状态已发生变化，请刷新桌台后重试自助单。";

        internal static bool IsValidGroupUid(TableStatus requestStatus, TableStatus groupStatus)
        {
            if (requestStatus == null || requestStatus.Uid <= 0 || requestStatus.GroupUid <= 0)
            {
                return false;
            }

            // A self-headed table passes without looking at groupStatus.
            if (requestStatus.Uid == requestStatus.GroupUid)
            {
                return true;
            }

            // E.g. a request with Uid 5 and GroupUid 3 passes only when groupStatus is undeleted,
            // with Uid 3 and GroupUid 3, so it heads itself.
            return groupStatus != null
                && !groupStatus.Del
                && groupStatus.Uid == requestStatus.GroupUid
                && groupStatus.GroupUid == groupStatus.Uid;
        }
    }
}
