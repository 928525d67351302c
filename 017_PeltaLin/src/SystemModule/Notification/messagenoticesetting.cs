/*
 * Builds the notification settings list for the settings screen and writes it back. On
 * construction it pairs each MessageNoticeType description, and the MessageNoticeSubType
 * descriptions fetched for it, with any stored MessageNoticeSetting whose Uid matches. When
 * nothing is stored it falls back to NoticeDefaultAttribute defaults, and it hides some entries
 * depending on PosClientContext.IndustryVersion. Each parent item holds its sub-items. Save
 * flattens every parent and its subs into one array of MessageNoticeSetting records and passes it
 * to the repository's Set in a single call.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure;

namespace PeltaLin.SystemModule.Notification
{
    /// <summary>
    /// Items is filled only from the constructor, so the repository contents and PosClientContext
    /// values at construction time decide the list; picking up later changes needs a new instance.
    /// </summary>
    public class MessageNoticeSettingViewModel : SettingGroupViewModel
    {
        public List<MessageNoticeSettingItemViewModel> Items { get; set; } = new List<MessageNoticeSettingItemViewModel>();

        public MessageNoticeSettingViewModel()
        {
            InitData();
        }

        void InitData()
        {
            // All stored settings, parent and sub-type alike, are read once and searched by Uid
            // below, so parent and sub-type Uids are looked up in the same collection.
            var exists = ObjectsContainer.GetObject<IMessageNoticeSettingRepository>().GetAll();
            var settings = EnumExtensions.GetDescriptions<MessageNoticeType>().ToList();
            settings = FilterSetting(settings);
            List<MessageNoticeSettingItemViewModel> list = new List<MessageNoticeSettingItemViewModel>();
            foreach (var item in settings)
            {
                // MessageNoticeType.外卖 is skipped together with its sub-items when the industry
                // version is 专业版 or 简易餐饮; FilterSetting has already run and may have removed other
                // types.
                if (item.Key == MessageNoticeType.外卖 && (PosClientContext.IndustryVersion == IndustryVersion.专业版 || PosClientContext.IndustryVersion == IndustryVersion.简易餐饮))
                {
                    continue;
                }

                // Uid is the enum's integer value; stored settings are matched on it, and Build
                // writes it back.
                var itemModel = new MessageNoticeSettingItemViewModel
                {
                    Uid = (int)item.Key,
                    Title = item.Value,
                    Key = item.Key.ToString()
                };
               
                var e = exists.FirstOrDefault(T => T.Uid == itemModel.Uid);
                // e is null when nothing is stored for this Uid, and the Enable methods then fall
                // back to attribute defaults.
                itemModel.IsOpen = EnableShowNotice(e, item.Key);
                itemModel.IsPlayVoice = EnablePlayTTS(e, item.Key);

                list.Add(itemModel);

                // Sub-type descriptions are requested with the parent's integer value converted to
                // a string.
                var submessageNoticeSettings = EnumExtensions.GetDescriptions<MessageNoticeSubType>(((int)item.Key).ToString()).ToList();
                submessageNoticeSettings = FilterSubSetting(submessageNoticeSettings);
                if (submessageNoticeSettings != null && submessageNoticeSettings.Count > 0)
                {
                    var subList = new List<SubMessageNoticeSettingItemViewModel>();
                    foreach(var subItem in submessageNoticeSettings)
                    {
                        // Sub-items carry the parent's Key rather than one of their own, take
                        // their Uid from the sub-type enum, and link back to the parent through
                        // ParentUid.
                        var subItemModel = new SubMessageNoticeSettingItemViewModel
                        {
                            Uid = (int)subItem.Key,
                            Title = subItem.Value,
                            Key = item.Key.ToString(),
                            ParentUid = itemModel.Uid
                        };
                        var subExe = exists.FirstOrDefault(T => T.Uid == subItemModel.Uid);
                        subItemModel.IsOpen = EnableShowNoticeBySubType(subExe, item.Key, subItem.Key);
                        subItemModel.IsPlayVoice = EnablePlayTTSBySubType(subExe, item.Key, subItem.Key);
                        subList.Add(subItemModel);
                    }
                    // SubItems stays null when no sub-types remain after filtering, which is why
                    // Build checks for null.
                    itemModel.SubItems = subList;
                }
            }
            Items = list;
        }

        /// <summary>
        /// A stored IsPlayVoice always wins; otherwise a type without NoticeDefaultAttribute plays
        /// voice by default, since a null attribute returns true.
        /// </summary>
        private bool EnablePlayTTS(MessageNoticeSetting messageNoticeSetting, MessageNoticeType type)
        {
            if (messageNoticeSetting != null)
            {
                return messageNoticeSetting.IsPlayVoice;
            }

            var attr = NoticeDefaultAttribute.Get(type);
            return attr == null || attr.PlayTTS;
        }

        private bool EnableShowNotice(MessageNoticeSetting messageNoticeSetting, MessageNoticeType type)
        {
            var systemConfigRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

            // For MessageNoticeType.交接班 the system setting 交接提醒 is checked before anything else,
            // and unless EqualsValue with "1" and "1" returns true the notice reads as off,
            // whatever is stored.
            if (type == MessageNoticeType.交接班 && !systemConfigRepository.EqualsValue(SystemSettingKey.交接提醒, "1", "1"))
            {
                return false;
            }

            if (messageNoticeSetting != null)
            {
                // Only a stored Value of exactly 1 counts as open; 0, 2 or any other number reads
                // as off, matching the 1 or 0 that BuildItem writes.
                return messageNoticeSetting.Value == 1;
            }

            var attr = NoticeDefaultAttribute.Get(type);
            return attr == null || attr.ShowNotice;
        }


        private bool EnablePlayTTSBySubType(MessageNoticeSetting messageNoticeSetting, MessageNoticeType type, MessageNoticeSubType subType)
        {
            if (messageNoticeSetting != null)
            {
                return messageNoticeSetting.IsPlayVoice;
            }

            var attr = NoticeDefaultAttribute.Get(subType);
            return attr == null || attr.PlayTTS;
        }

        /// <summary>
        /// Follows the same rule as EnableShowNotice, but takes defaults from the sub-type's
        /// attribute and has no 交接提醒 check.
        /// </summary>
        private bool EnableShowNoticeBySubType(MessageNoticeSetting messageNoticeSetting, MessageNoticeType type, MessageNoticeSubType subType)
        {
            if (messageNoticeSetting != null)
            {
                return messageNoticeSetting.Value == 1;
            }

            var attr = NoticeDefaultAttribute.Get(subType);
            return attr == null || attr.ShowNotice;
        }

        private List<KeyValuePair<MessageNoticeType, string>> FilterSetting(List<KeyValuePair<MessageNoticeType, string>> settings)
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.KTV)
            {
                // In the KTV version MessageNoticeType.新订单 is dropped, so it and its sub-items are
                // never shown or saved.
                return settings.Where(T => T.Key != MessageNoticeType.新订单).ToList();
            }
            return settings;
        }

        private List<KeyValuePair<MessageNoticeSubType, string>> FilterSubSetting(List<KeyValuePair<MessageNoticeSubType, string>> subSettings)
        {
            if (PosClientContext.IndustryVersion == IndustryVersion.KTV)
            {
                // In the KTV version, sub-types whose integer values are 3001, 3002, 3003 or 3004
                // are removed by number rather than by enum name.
                return subSettings.Where(T => ((int)T.Key) != 3001 && ((int)T.Key) != 3002 && ((int)T.Key) != 3003 && ((int)T.Key) != 3004).ToList();
            }
            return subSettings;
        }

        /// <summary>
        /// Types filtered out during construction are absent from Items and so are not part of the
        /// array sent to Set; on failure msg holds a localized error, and on success it is empty.
        /// </summary>
        public bool Save(out string msg)
        {
            var settings = Items.SelectMany(o => o.Build()).ToArray();
            var result = InstanceFactory.Current
                .GetInstance<IMessageNoticeSettingRepository>()
                .Set(settings);

            if (!result)
            {
                msg = "消息通知设置失败！".Localize();
                return false;
            }

            msg = string.Empty;
            return true;
        }
    }

    public class MessageNoticeSettingItemViewModel : Bindable
    {
        public long Uid { get; set; }

        public string Title { get; set; }

        public string Key { get; set; }

        public string SettingValue { get; set; }

        /// <summary>
        /// The setters raise change notifications so bound toggles refresh when values change in
        /// code.
        /// </summary>
        private bool isOpen;
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                this.RaiseNotifyPropertyChanged("IsOpen");
            }
        }

        private bool isPlayVoice;
        public bool IsPlayVoice
        {
            get { return isPlayVoice; }
            set
            {
                isPlayVoice = value;
                this.RaiseNotifyPropertyChanged("IsPlayVoice");
            }
        }

        public IEnumerable<SubMessageNoticeSettingItemViewModel> SubItems { get; set; }

        /// <summary>
        /// IsOpen is stored as Value 1 or 0, the encoding the Enable methods read back.
        /// </summary>
        MessageNoticeSetting BuildItem()
        {
            return new MessageNoticeSetting
            {
                Uid = Uid,
                IsPlayVoice = IsPlayVoice,
                Key = Key,
                Value = IsOpen ? 1 : 0,
            };
        }

        /// <summary>
        /// The parent record comes first, then the subs in SubItems order; a parent with two
        /// sub-items yields three records.
        /// </summary>
        public IEnumerable<MessageNoticeSetting> Build()
        {
            List<MessageNoticeSetting> list = new List<MessageNoticeSetting>();
            list.Add(BuildItem());
            if (SubItems != null)
            {
                foreach(var sub in SubItems)
                {
                    list.Add(sub.BuildItem());
                }
            }
            return list;
        }
    }

    /// <summary>
    /// BuildItem does not copy ParentUid into the built MessageNoticeSetting.
    /// </summary>
    public class SubMessageNoticeSettingItemViewModel : MessageNoticeSettingItemViewModel
    {
        public long ParentUid { get; set; }
    }
}
