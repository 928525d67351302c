/*
 * Decides whether a full data sync should run, from the last cashier login time and a pending-sync
 * flag. The same decision also says whether the pending flag must be set before syncing and
 * whether the login time should be updated.
 */
using System;


namespace PeltaLin.Domain.Objects
{
    public static class AutoFullDataSyncPolicy
    {
        private static readonly TimeSpan TriggerInterval = TimeSpan.FromHours(72);
        
        public static AutoFullDataSyncDecision Evaluate(DateTime? lastCashierLoginTime, bool hasPendingSync, DateTime now)
        {
            // A pending sync always triggers a sync, and the flag is not set again because it is
            // already pending.
            if (hasPendingSync)
                return new AutoFullDataSyncDecision(true, false, true);
            
            // With no recorded login there is no sync, but the login time is still recorded.
            if (!lastCashierLoginTime.HasValue)
                return new AutoFullDataSyncDecision(false, false, true);

            // Example: a login 72 or more hours before now syncs and sets pending first, while 71
            // hours does neither. Every path updates the login time.
            var shouldSync = now - lastCashierLoginTime.Value >= TriggerInterval;
            return new AutoFullDataSyncDecision(shouldSync, shouldSync, true);
        }
    }
    
    public class AutoFullDataSyncDecision
    {
        public AutoFullDataSyncDecision(
            bool shouldSync,
            bool shouldSetPendingBeforeSync,
            bool shouldUpdateLastCashierLoginTime)
        {
            ShouldSync = shouldSync;
            ShouldSetPendingBeforeSync = shouldSetPendingBeforeSync;
            ShouldUpdateLastCashierLoginTime = shouldUpdateLastCashierLoginTime;
        }

        public bool ShouldSync { get; private set; }

        public bool ShouldSetPendingBeforeSync { get; private set; }

        public bool ShouldUpdateLastCashierLoginTime { get; private set; }
    }
}
