/*
 * Handles received SyncPeltalinH5Pay items. Each item is converted to its entity, and its sn and
 * comment go to TicketManager.CheckPeltalinH5PayTicket, whose result becomes the filter result.
 * This happens only while a cashier is logged in.
 */
using log4net;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    public class PeltalinH5PaySyncFilter : ISyncFilter
    {
        public IEnumerable<String> FilterSyncEntitieNames
        {
            get { return new String[] { typeof(SyncPeltalinH5Pay).Name }; }
        }

        public SyncState FilterInState { get { return SyncState.Received; } }

        public bool Filter(SyncDefinitionItem data)
        {
            // Null data, a null entity, an empty sn and a missing cashier all end in false.
            if (data == null) return false;

            SyncPeltalinH5Pay entity = SyncToSyncEntity.ToSyncEntity<SyncPeltalinH5Pay>(data);
            if (entity != null)
            {
                if (!string.IsNullOrEmpty(entity.sn))
                {
                    // A cashier counts as not logged in when the cashier is null or its UId is 0;
                    // the sn is logged before rejecting.
                    if (SecurityContext.Cashier == null || SecurityContext.Cashier.UId == 0)
                    {
                        LoggerFactory.GetLogger().InfoFormat("收银员未登录，收到收款码销售单据，单据号：{0}，暂时先写入本地数据库", entity.sn);
                        return false;
                    }
                    else
                    {
                        return TicketManager.CheckPeltalinH5PayTicket(entity.sn, entity.comment);
                    }
                }
                else
                {
                    LoggerFactory.GetLogger().Error("收到收款码销售单据，单据号为空！");
                }
            }
            return false;
        }
    }
}
