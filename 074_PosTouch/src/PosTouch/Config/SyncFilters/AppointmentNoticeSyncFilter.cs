/*
 * Filters received SyncAppointment items by reading uid and beginDateTime from the item's
 * assignment expressions. When the industry version is not Yding and setting POSPFUNCTION_098
 * equals "1", it shows a generic new-appointment notice keyed by that data as JSON. It returns
 * true whether or not a notice was shown.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.Config.SyncFilters
{
    class AppointmentNoticeSyncFilter : ISyncFilter
    {
        private ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new string[] { "SyncAppointment" }; }
        }

        public SyncState FilterInState { get { return SyncState.Received; } }

        public bool Filter(SyncDefinitionItem item)
        {
            // A missing uid field falls back to 0 and a missing beginDateTime to the current time,
            // so the notice key can always be built.
            var uid = Convert.ToInt64(item.assignExpressions?.FirstOrDefault(o => o.field?.name == "uid")?.parameter ?? 0);
            var beginDateTime = Convert.ToDateTime(item.assignExpressions?.FirstOrDefault(o => o.field?.name == "beginDateTime")?.parameter ?? DateTime.Now);
            var data = new AppointmentModel()
            {
                uid = uid,
                beginDateTime = beginDateTime
            };
            string jsonData = JsonHelper.ToJson(data);
            if (PosClientContext.IndustryVersion != IndustryVersion.Yding)
            {
                if (systemSettingRepository.EqualsValue(SystemSettingKey.POSPFUNCTION_098, "1", "1"))
                {
                    AppMessageBox.ShowNotice("appointment_" + jsonData, "您有新的预约，请及时处理！", "预约提醒", NoticeIconType.Notice, MessageNoticeType.Appointment, MessageNoticeSubType.AppointmentNotice, true, false);
                }
            }
            return true;
        }
    }
}
