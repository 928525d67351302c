/*
 * Handles system notifications of type 500 that carry an appointment payload. It parses the JSON
 * content and skips hotel front-desk bookings with appointment type 1. Otherwise, on a background
 * task, it shows an appointment notice when setting POSPFUNCTION_098 equals "1". The notice key
 * embeds the appointment uid, begin time and type as JSON. The icon and subtype switch to the
 * cancel variants when the message text contains the cancellation phrase.
 */
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.entity;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PosTouch.Config.SyncFilters
{
    class AppointmentCancelReminderNotificationSubscriber : ISystemNotificationSubscriber
    {
        /// <summary>
        /// Resolved from the object container when the instance is created, and read later inside
        /// the background task to decide whether any notice is shown.
        /// </summary>
        private ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public int TypeNumber { get { return 500; } }

        public void Process(SyncSystemNotification notification)
        {
            if (notification == null) return;
            var content = notification.content;
            // Null or empty content ends processing without a notice.
            if (!string.IsNullOrEmpty(content))
            {
                SyncContentModel tempAppointmentModel = JsonHelper.ToObject<SyncContentModel>(content);
                if (PeltaLin.Domain.Objects.PosClientContext.IndustryVersion == IndustryVersion.Hotel && tempAppointmentModel?.appointment?.appointmentType == 1)
                    return;//酒店行业前台房间预定数据不需显示提醒
                // Building and showing the notice run off the calling thread, so Process returns
                // before the notice appears.
                Task.Factory.StartNew(() =>
                {
                    var data = new AppointmentModel()
                    {
                        uid = tempAppointmentModel.appointment.uid,
                        beginDateTime = tempAppointmentModel.appointment.beginDateTime,
                        appointmentType = tempAppointmentModel.appointment?.appointmentType
                    };
                    string jsonData = JsonHelper.ToJson(data);
                    if (systemSettingRepository.EqualsValue(SystemSettingKey.POSPFUNCTION_098, "1", "1"))
                    {
                        NoticeIconType noticeIconType = NoticeIconType.AppointmentReminder;
                        MessageNoticeSubType noticeSubType = MessageNoticeSubType.AppointmentNotice;
                        // Any text without this fixed phrase keeps the default reminder icon and
                        // appointment subtype.
                        if (tempAppointmentModel.content.Contains("预约单被取消"))
                        {
                            noticeIconType = NoticeIconType.AppointmentCancelReminder;
                            noticeSubType = MessageNoticeSubType.AppointmentCancelNotice;
                        }
                        AppMessageBox.ShowNotice("appointment_" + jsonData, tempAppointmentModel.content, "预约提醒", noticeIconType, MessageNoticeType.Appointment, noticeSubType, true, false);
                    }
                });
            }
        }
    }
}
