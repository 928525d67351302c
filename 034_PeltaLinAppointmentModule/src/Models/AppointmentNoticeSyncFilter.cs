/*
 * Watches SyncAppointment entities in the Received sync state and, for every industry version
 * except Restaurant, publishes a fixed new-appointment reminder when a system setting passes. The
 * uid and begin time are pulled from the item's assignment expressions and serialized into the
 * message's business key. Publishing runs synchronously inside Filter.
 */
using cn.dalrerio.peltalin.sync;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.AppointmentModule.Models
{
    internal class AppointmentNoticeSyncFilter : ISyncFilter
    {
        private ISystemSettingRepository systemSettingRepository
            = ObjectsContainer.GetObject<ISystemSettingRepository>();

        public IEnumerable<string> FilterSyncEntitieNames
        {
            get { return new string[] { "SyncAppointment" }; }
        }

        public SyncState FilterInState => SyncState.Received;

        public bool Filter(SyncDefinitionItem item)
        {
            // Finds the expression whose field name is "uid"; a missing list, entry or parameter
            // falls back to 0, so the key then carries uid 0.
            var uid = Convert.ToInt64(item.assignExpressions?.FirstOrDefault(o => o.field?.name == "uid")
                ?.parameter ?? 0);
            // Without a beginDateTime entry the current local time is used, so the key then
            // records processing time; a parameter that Convert cannot parse throws.
            var beginDateTime = Convert.ToDateTime(item.assignExpressions?.FirstOrDefault(o =>
                                                           o.field?.name == "beginDateTime")?.parameter ?? DateTime.Now);
            // Unlike the cancel subscriber's key, this one never sets appointmentType.
            string businessKey = JsonHelper.ToJson(new AppointmentModel()
            {
                uid = uid,
                beginDateTime = beginDateTime,
            });

            if (PosClientContext.IndustryVersion != IndustryVersion.Restaurant && systemSettingRepository.EqualsValue(SystemSettingKey.POSPFUNCTION_098, "1", "1"))
            {
                INotificationService notificationService = InstanceFactory.Current.GetInstance<INotificationService>();
                Message msg = new Message()
                {
                    Id = Guid.NewGuid(),
                    Type = MessageNoticeType.Appointment.ToString(),
                    SubType = null,
                    Title = "预约提醒".Localize("PeltaLin.AppointmentModule"),
                    Body = "您有新的预约，请及时处理！".Localize("PeltaLin.AppointmentModule"),
                    TtsText = "您有新的预约，请及时处理！".Localize("PeltaLin.AppointmentModule"),
                    Priority = 10,
                    CreatedAt = DateTimeOffset.UtcNow,
                    BusinessKey = businessKey
                };
                // Popup only, no toast, with a ten-minute (600000 ms) snooze.
                PublishOptions publishOptions = new PublishOptions()
                {
                    ShowToast = false,
                    ShowPopup = true,
                    SnoozeDelayMs = 600000,
                    NotificationViewStyleName = "Theme.NotificationView.Info.Style1"
                };
                notificationService.Publish(msg, publishOptions);
            }

            // Returns true whether or not a message was published.
            return true;
        }
    }
}
