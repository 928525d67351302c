/*
 * On system notifications of type 100, requests the area domain config for the current account on
 * a background task. Only if that request succeeds are the area domain cache cleared and the sync
 * socket closed.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Threading.Tasks;

namespace PosTouch.Config.SyncFilters
{
    class ResetAreaDomainNotificationSubscriber : ISystemNotificationSubscriber
    {
        public int TypeNumber { get { return 100; } }

        public void Process(SyncSystemNotification notification)
        {
            Task.Factory.StartNew(() =>
            {
                string errMsg;
                IAreaDomainServices areaServices = ObjectsContainer.GetObject<IAreaDomainServices>(false);
                // When the request fails, errMsg is filled but not read, and both the cache and
                // the socket are left unchanged.
                if (areaServices.RequestAreaDomainConfig(SecurityContext.Account.Account, out errMsg))
                {
                    areaServices.ClearAreaDomainCache();
                    SycSocket.Close();
                }
            });
        }
    }
}
