/*
 * Turns incoming system notifications into appointment reminders on screen. Process parses the
 * notification's JSON content into a SyncContentModel and stops early for Medical3 installations
 * when the appointment type is 1. It then hands the rest to a background task. That task builds a
 * JSON business key from the appointment and checks a system setting. If the setting passes and a
 * notification service is available, it publishes a message whose body is the notification's own
 * text.
 */
using cn.dalrerio.peltalin.sync.entity;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using System;
using System.Threading.Tasks;

namespace PeltaLin.AppointmentModule.Models
{
    internal class AppointmentCancelReminderNotificationSubscriber : ISystemNotificationSubscriber
    {
        /// <summary>
        /// Resolved from the object container when the instance is created, then read later from
        /// the background task.
        /// </summary>
        private ISystemSettingRepository systemSettingRepository
            = ObjectsContainer.GetObject<ISystemSettingRepository>();

        /// <summary>
        /// The notification type code this subscriber handles.
        /// </summary>
        public int TypeNumber => 500;

        public void Process(SyncSystemNotification notification)
        {
            if (notification == null)
            {
                return;
            }

            var json = notification.content;
            // Null or empty content produces no message at all.
            if (!string.IsNullOrEmpty(json))
            {
                var tempAppointmentModel = JsonHelper.ToObject<SyncContentModel>(json);
                // Null-conditionals make the comparison false when the model or its appointment is
                // missing, so processing then continues instead of returning.
                if (PosClientContext.IndustryVersion == IndustryVersion.Medical3 && tempAppointmentModel?.appointment?.appointmentType == 1)
                {
                    return;
                }

                // Process returns before the setting check or publish run, and exceptions inside
                // the task do not reach its caller.
                Task.Factory.StartNew(() =>
                {
                    // The key holds only uid, begin time and appointment type; all other
                    // AppointmentModel fields keep their defaults.
                    string buissnessKey = JsonHelper.ToJson(new AppointmentModel()
                    {
                        uid = tempAppointmentModel.appointment.uid,
                        beginDateTime = tempAppointmentModel.appointment.beginDateTime,
                        appointmentType = tempAppointmentModel.appointment?.appointmentType
                    });
                    // The setting is read when the task runs, not when the notification arrives;
                    // if it is false, nothing is sent.
                    if (systemSettingRepository.EqualsValue(SystemSettingKey.POSPFUNCTION_098, "1", "1"))
                    {
                        INotificationService notificationService = InstanceFactory.Current.GetInstance<INotificationService>();
                        // With no service registered, the reminder is skipped silently.
                        if (notificationService != null)
                        {
                            // The body and the spoken text both come from the parsed content
                            // field.
                            Message msg = new Message()
                            {
                                Id = Guid.NewGuid(),
                                Type = MessageNoticeType.Appointment.ToString(),
                                SubType = null,
                                Title = "预约提醒".Localize("PeltaLin.AppointmentModule"),
                                Body = tempAppointmentModel.content,
                                TtsText = tempAppointmentModel.content,
                                Priority = 10,
                                CreatedAt = DateTimeOffset.UtcNow,
                                BusinessKey = buissnessKey
                            };
                            // Shows both toast and popup; SnoozeDelayMs 600000 is ten minutes.
                            PublishOptions publishOptions = new PublishOptions()
                            {
                                ShowToast = true,
                                ShowPopup = true,
                                SnoozeDelayMs = 600000,
                                NotificationViewStyleName = "Theme.NotificationView.Info.Style1"
                            };
                            notificationService.Publish(msg, publishOptions);
                        }
                    }
                });
            }
        }
    }
}
