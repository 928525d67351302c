// Stand-ins for the host services that the older store-order payment context
// (074 ViewModels/Payments/StoreOrderPaymentCaculateContext.cs) calls after a successful submit and
// that no part holds: the table-job queue (S2DataJobManager), the data-version keeper
// (AuthInfoManager), the cache-refresh daemon (CacheUpdateDaemon) and the points plugin
// (PeltaLin.Plugin.Score). The calls are accepted and change nothing; scoring is off.
using System.Collections.Generic;

namespace PosTouch.ViewModels.Payments
{
    public class S2DataJobManager
    {
        public static readonly S2DataJobManager Instance = new S2DataJobManager();

        /// <summary>Closes the table jobs of the submitted tickets (no job queue is held).</summary>
        public void CloseTabledoJob4Ticket(string userName, List<long> ticketUids)
        {
        }
    }

    public class AuthInfoManager
    {
        public static readonly AuthInfoManager Instance = new AuthInfoManager();

        /// <summary>Marks the tickets' data as changed (no version keeper is held).</summary>
        public void UpdateDataVersion(List<long> ticketUids)
        {
        }
    }

    public enum CacheType
    {
        RefreshNewestOrderTodayNumber,
        RefreshCustomer
    }

    public class CacheUpdateDaemon
    {
        public static readonly CacheUpdateDaemon Instance = new CacheUpdateDaemon();

        /// <summary>Asks for a cache to be refreshed (no refresh daemon is held).</summary>
        public void NotifyUpdate(CacheType cacheType)
        {
        }
    }
}

namespace PeltaLin.Plugin.Score
{
    public static class ScoreEarningManager
    {
        /// <summary>The points plugin is not installed: scoring is off.</summary>
        public static bool isScoreEnabled
        {
            get { return false; }
        }
    }
}
