/*
 * Decides whether a notification is shown and whether its text is spoken, based on its parsed
 * message type and subtype. Both checks read per-type and per-subtype entries from the message
 * notice setting repository. A subtype entry overrides the type's entry, and when neither exists
 * the default attributes declared on the enum values decide. New take order notices are also gated
 * by system settings, and showing any notice requires the global message notice switch.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.SystemModule.Notification
{
    using Notification = PeltaLin.UIKit.Controls.Notification;
    public class NotificationFilter : INotificationFilter
    {
        private bool EnablePlayTTS(MessageNoticeType type, MessageNoticeSubType? subType)
        {
            // Voice for new take orders is off whenever receiving them is disabled, before any
            // setting entry is read.
            if (type == MessageNoticeType.ReceiveNewTakeOrder && !EnableReceiveNewTakeOrder())
                return false;

            var repository = ObjectsContainer.GetObject<IMessageNoticeSettingRepository>();
            var entity = repository.GetByUid((long)type);
            // A type entry with voice off silences every subtype; with voice on, the subtype entry
            // or the defaults still decide.
            if (entity != null && !entity.IsPlayVoice)
                return false;

            NoticeDefaultAttribute defAttr;
            if (subType != null)
            {
                var subEntity = repository.GetByUid((long)subType.Value);
                // An existing subtype entry settles the answer outright, skipping the default
                // attributes.
                if (subEntity != null)
                    return subEntity.IsPlayVoice;
            }
            defAttr = NoticeDefaultAttribute.Get(type);
            if (subType != null)
            {
                // A subtype's default attribute, when declared, replaces the type's attribute.
                var da = NoticeDefaultAttribute.Get(subType.Value);
                if (da != null)
                {
                    defAttr = da;
                }
            }

            // With no setting entry and no attribute, nothing is spoken.
            return defAttr != null && defAttr.PlayTTS;
        }

        private bool EnableReceiveNewTakeOrder()
        {
            var repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            return repository.EqualsValue(SystemSettingKey.ReceiveNewTakeOrder, "1", "1");
        }

        private bool EnableShowNotice(MessageNoticeType type, MessageNoticeSubType? subType)
        {
            var systemRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // The global switch falls back to "1", so a missing setting means notices are on.
            if (systemRepository.GetValue(SystemSettingKey.NoticeSettings_IsMessageNoticeEnabled, "1") != "1")
                return false;

            if (type == MessageNoticeType.ReceiveNewTakeOrder && !EnableReceiveNewTakeOrder())
                return false;
            // New take order notices must pass both the receive setting and this check window
            // setting.
            if (type == MessageNoticeType.ReceiveNewTakeOrder && !systemRepository.EqualsValue(SystemSettingKey.MessageCenter_EnableClosedCheckWindows1, "1", "0"))
                return false;
            var repository = ObjectsContainer.GetObject<IMessageNoticeSettingRepository>();
            var entity = repository.GetByUid((long)type);
            // A type entry not set to Yes hides all its subtypes, even when a subtype entry says
            // Yes.
            if (entity != null && entity.Value != (int)YesOrNo.Yes)
                return false;

            NoticeDefaultAttribute defAttr;
            if (subType != null)
            {
                var subEntity = repository.GetByUid((long)subType.Value);
                if (subEntity != null)
                    return subEntity.Value == (int)YesOrNo.Yes;
            }
            defAttr = NoticeDefaultAttribute.Get(type);
            if (subType != null)
            {
                var da = NoticeDefaultAttribute.Get(subType.Value);
                if (da != null)
                {
                    defAttr = da;
                }
            }
            // Unlike the voice check, a type with no default attribute is shown.
            return defAttr == null ? true : defAttr.ShowNotice;
        }

        public bool EnableShowNotify(Notification notification)
        {
            string messageType = notification.MessageType;
            string messageSubType = notification.MessageSubType;
            // Type names parse case-insensitively; a missing or unknown type is always shown,
            // since no rule applies to it.
            if (string.IsNullOrEmpty(messageType) || !Enum.TryParse(messageType, true, out MessageNoticeType type))
            {
                return true;
            }
            // An unknown subtype is ignored and only the type rules apply; for example, type
            // ReceiveNewTakeOrder with subtype "x" is judged as if it had no subtype.
            if (string.IsNullOrEmpty(messageSubType) || !Enum.TryParse(messageSubType, true, out MessageNoticeSubType subType))
            {
                return EnableShowNotice(type, null);
            }
            else
                return EnableShowNotice(type, subType);
        }

        public bool EnableTTS(Notification notification)
        {
            string messageType = notification.MessageType;
            string messageSubType = notification.MessageSubType;
            if (string.IsNullOrEmpty(messageType) || !Enum.TryParse(messageType, true, out MessageNoticeType type))
            {
                // A missing or unknown type is never spoken, the reverse of EnableShowNotify.
                return false;
            }
            if (string.IsNullOrEmpty(messageSubType) || !Enum.TryParse(messageSubType, true, out MessageNoticeSubType subType))
            {
                return EnablePlayTTS(type, null);
            }
            else
                return EnablePlayTTS(type, subType);
        }
    }
}
