/*
 * On system notifications of type 200, reads a comma-separated list of entity names from the
 * content. It then runs an upgrade sync for those entities for the current account on a background
 * task. A shared lock lets only one such sync run at a time.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;
using System.Threading.Tasks;

namespace PosTouch.Config.SyncFilters
{
    class SyncFullEntitiesNotificationSubscriber : ISystemNotificationSubscriber
    {
        /// <summary>
        /// Static, so concurrent notifications from any instance wait for each other instead of
        /// syncing in parallel.
        /// </summary>
        private static object fsync = new object();

        public int TypeNumber
        {
            get { return 200; }
        }

        public void Process(SyncSystemNotification notification)
        {
            if (notification == null) return;
            Task.Factory.StartNew(() =>
            {
                lock (fsync)
                {
                    string result;
                    ISyncServices syncServices = ObjectsContainer.GetObject<ISyncServices>(false);

                    Owner account = SecurityContext.Account;
                    string text = notification.content;
                    // Null content becomes an empty string and empty parts are dropped, so "a,,b,"
                    // gives two names and null gives none.
                    string[] entityNames = (notification.content ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // The progress callback ignores every step, and the returned result text is
                    // not read.
                    syncServices.DoUpgradeSyncWithEntityNames(account, entityNames, delegate (ProgressStep m)
                    {

                    }, out result, true);
                }
            });
        }
    }
}
