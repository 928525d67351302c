/*
 * Answers reverse connection-status queries. For a SyncDeviceConnection item whose version
 * timestamp is recent, it checks whether the host extension client is connected. It then raises a
 * system module event that adds a state report log with that version, the connection result and
 * the current cashier uid.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PosTouch.ViewModels.ChineseFoodPage;
using System;

namespace PosTouch.Config.SyncFilters
{
    public class DeviceConnectionSyncFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new string[] { "SyncDeviceConnection" };
            }
        }
        public SyncState FilterInState => SyncState.None;

        public bool Filter(SyncDefinitionItem data)
        {
            var conn = data.ToSyncEntity<SyncDeviceConnection>();
            if (conn != null)
            {
                var now = DateTime.Now;
                // conn.version is a timestamp turned into a DateTime. An item older than 20
                // seconds is consumed (true) without any report. A version ahead of the local
                // clock gives a negative difference and is still reported.
                var version = DateTimeHelper.GetDateTimeFromTimeStamp(conn.version);
                //如果超过20s 改进设备连接状态的版本号就不更改了
                if ((now - version).TotalSeconds > 20)
                    return true;

                // With no extension client, the status is reported as not connected; the error
                // text from the check is discarded.
                var connectStatus = ChineseFoodSpaceManageViewModel.ExtensionClient?.CheckConnected(out string err) ?? false;
                var args = new SystemModuleArgs(SystemModuleEventAction.AddStateReportLog)
                {
                    AddStateReportLogRequestModel = new AddStateReportLogRequestModel
                    {
                        Entry = AddStateReportLogEntry.反向查询,
                        ReportVersion = conn.version,
                        IsConnectHost = connectStatus,
                        CashierUid = Cashier.Current.UId
                    }
                };
                SystemModuleEvent.Current.RaiseEvent(args);
                return true;
            }
            // False is returned only when no SyncDeviceConnection entity could be read from the
            // item.
            return false;
        

        }
    }
}
