/*
 * Sync filters that run at the SaveToDatabase stage of data sync, each matched to entity names
 * through FilterSyncEntitieNames. DeviceConnectionSyncFilter turns a device-connection item into a
 * typed entity. When that entity's version timestamp is recent, it raises a system-module event
 * that logs a MainAlive state report. SyncUserConfigFilter pulls a config key and value out of an
 * update or insert item and applies the settings it knows. SyncDialogHander takes alerts and
 * popups and does nothing with them.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Events;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.Persistence;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using FenlaTra.Entity;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.HostService.Objects
{
    public class DeviceConnectionSyncFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get
            {
                return new string[]
                {
                    "SyncDeviceConnection"
                };
            }
        }
        public SyncState FilterInState
        {
            get
            {
                return SyncState.SaveToDatabase;
            }
        }
        public bool Filter(SyncDefinitionItem data)
        {
            // A null result from the conversion is the only case that returns false; every item
            // that converts returns true, whether or not it is logged.
            SyncDeviceConnection syncDeviceConnection = SyncEntityConverter.ToSyncEntity<SyncDeviceConnection>(data);
            if (syncDeviceConnection != null)
            {
                DateTime now = DateTime.Now;
                // The version field is read as a timestamp, so it gives both the age check below
                // and the ReportVersion in the log.
                DateTime dateTimeFromTimeStamp = DateTimeHelper.GetDateTimeFromTimeStamp(syncDeviceConnection.version);
                // Items older than 20 seconds are not logged. A version 25 s old returns true with
                // no event; one 5 s old raises the event first. A version ahead of the clock gives
                // negative seconds and is logged.
                if ((now - dateTimeFromTimeStamp).TotalSeconds > 20.0)
                {
                    return true;
                }
                SystemModuleArgs args = new SystemModuleArgs(SystemModuleEventAction.AddStateReportLog)
                {
                    AddStateReportLogRequestModel = new AddStateReportLogRequestModel
                    {
                        Entry = AddStateReportLogEntry.MainAlive,
                        ReportVersion = syncDeviceConnection.version
                    }
                };
                // The event is raised synchronously on the sync thread before returning.
                SystemModuleEvent.Current.RaiseEvent(args);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 收银设置同步实体
    /// </summary>
    internal class SyncUserConfigFilter : ISyncFilter
    {
        /// <summary>
        /// The matched name comes from the entity type's Name, so renaming that class changes which
        /// items reach this filter.
        /// </summary>
        public IEnumerable<string> FilterSyncEntitieNames => new string[] { typeof(cn.dalrerio.peltalin.sync.entity.SyncUserConfig).Name };

        public SyncEntry SyncEntry { get; set; }

        public SyncState FilterInState => SyncState.SaveToDatabase;

        public bool Filter(SyncDefinitionItem data)
        {
            if (data == null || data.assignExpressions == null)
                return false;

            // Every assignment is scanned, and a later match overwrites an earlier one, so the
            // last configValue (or configTypeNumber) seen wins.
            int total = data.assignExpressions.Count;

            string strKey = string.Empty, strValue = string.Empty;
            for (int i = 0; i < total; ++i)
            {
                var item = data.assignExpressions.ElementAt(i);
                if (data.actionName == "update")
                {
                    // For updates, the key comes from the first condition parameter and the value
                    // from the configValue assignment.
                    var condition = data.condition?.conditionExpressions?.ElementAt(0);
                    if (item != null && item.field != null && item.field.name != null && condition != null
                        && item.field.name.Equals("configValue", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The key is the parameter of the first condition, taken as the config
                        // type number of the row being updated.
                        strKey = condition.parameter?.ToString() ?? "";
                        strValue = item.parameter?.ToString() ?? "";
                    }
                }
                else if (data.actionName == "insert")
                {
                    if (item != null && item.field != null && item.field.name != null)
                    {
                        // For inserts, the key and value are separate assignments and may come in
                        // either order. Field names are compared case-insensitively.
                        if (item.field.name.Equals("configTypeNumber", StringComparison.CurrentCultureIgnoreCase))
                        {
                            strKey = item.parameter?.ToString() ?? "";
                        }
                        else if (item.field.name.Equals("configValue", StringComparison.CurrentCultureIgnoreCase))
                        {
                            strValue = item.parameter?.ToString() ?? "";
                        }
                    }
                }
            }
            int type = 0;
            // The setting is applied only when the key parses as an int. Actions other than update
            // or insert leave the key empty, so nothing is applied.
            if (!string.IsNullOrEmpty(strKey) && int.TryParse(strKey, out type))
                SetSystemSettingForUserConfigKey(type, strValue);
            // Returns false in every case, including after a setting was applied.
            return false;
        }

        private void SetSystemSettingForUserConfigKey(int userConfigKey, string value)
        {
            var systemRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // Only key 250 has an effect; any other key is ignored.
            switch (userConfigKey)
            {
                case 250: //扫码收款上传支付盒子设备串口配置
                    var tool = ObjectsContainer.GetObject<ConnModeTool>();
                    // The raw value string is passed on unchanged, together with the current
                    // account's integer user id.
                    tool.UpdateConnMode(SecurityContext.Account.UserIdInt, value);
                    break;
            }
        }
    }

    internal class SyncDialogHander : ISyncDialogHander
    {
        public void Alert(string msg, string title)
        {
        }

        public void Popup(PopupWindowNotify notify)
        {
        }
    }
}
