/*
 * Builds the settings page's list of message-notice switches and writes it back. There is one row
 * per MessageNoticeType, plus child rows for the sub-types listed in IncludedSubTypesByType. The
 * constructor calls InitData, which reads all stored MessageSetting rows once. It resolves each
 * row's popup and voice switch through a chain: a system-setting gate for some types, then the
 * stored row matched by Uid, then the NoticeDefaultAttribute default. Save flattens the rows
 * through each item's Build and persists them in one repository call. Only after that succeeds
 * does it register display rules with INotificationService and switch related system settings on.
 * Types and sub-types share one Uid space in storage, since each Uid is the enum's numeric value.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.MessageCenterModule.ViewModels;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Infrastructure.Persistence;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace PeltaLin.SystemModule.ViewModels
{
    public class MessageNoticeSettingViewModel : SettingGroupViewModel
    {
        /// <summary>
        /// Replaced by InitData with one row per shown MessageNoticeType, in the order
        /// Enum.GetValues returns them. Save reads this list.
        /// </summary>
        public List<MessageNoticeSettingItemViewModel> Items { get; set; } = new List<MessageNoticeSettingItemViewModel>();

        public MessageNoticeSettingViewModel()
        {
            InitData();
        }
        /// <summary>
        /// Maps a parent type to the sub-types shown as its child rows. Only WebOrder has an entry,
        /// so every other type's row keeps SubItems null.
        /// </summary>
        private static readonly Dictionary<MessageNoticeType, MessageNoticeSubType[]> IncludedSubTypesByType = new Dictionary<MessageNoticeType, MessageNoticeSubType[]>
        {
            { MessageNoticeType.WebOrder, new[] { MessageNoticeSubType.WebOrderOrderPaied, MessageNoticeSubType.WebOrderRefundRequest, MessageNoticeSubType.WebOrderOrderCancelled, MessageNoticeSubType.WebOrderOrderRefunded } }
        };

        private void InitData()
        {
            var messageSettingRepo = new SQLiteMessageSettingRepository();
            // All stored rows are read once here, and every parent and child row is matched
            // against this one in-memory snapshot.
            var allItems = messageSettingRepo.GetAll();

            var typeNameConv = new MessageNoticeTypeToTextConverter();
            var subTypeNameConv = new MessageNoticeSubTypeToTextConverter();
            var allTypes = Enum.GetValues(typeof(MessageNoticeType)).Cast<MessageNoticeType>().ToList();
            var items = new List<MessageNoticeSettingItemViewModel>();
            foreach (var type in allTypes)
            {
         
                // DayEnd gets a row only for the TEA and BEVERAGE_FOOD industry versions. For
                // other versions it is absent from Items, so Save never writes it.
                if (type == MessageNoticeType.DayEnd && (PosClientContext.IndustryVersion != IndustryVersion.TEA && PosClientContext.IndustryVersion != IndustryVersion.BEVERAGE_FOOD))
                {
                    continue;
                }
                // An empty SubType marks a parent row. Its Uid is the type's numeric enum value,
                // the same key used to find its stored setting.
                var item = new MessageNoticeSettingItemViewModel
                {
                    Uid = (long)type,
                    Title = Convert.ToString(typeNameConv.Convert(type, typeof(string), null, CultureInfo.CurrentUICulture)),
                    Type = type.ToString(),
                    SubType = string.Empty
                };
                // Matched by Uid alone, so with duplicate Uids the first stored row wins. Null
                // means nothing is stored and the switches fall through to defaults.
                var existMessageNoticeSetting = allItems.FirstOrDefault(T => T.Uid == item.Uid);
                item.IsOpen = this.EnableShowNoticeWithSystemSetting(existMessageNoticeSetting, type);
                item.IsPlayVoice = this.EnablePlayTTSWithSystemSetting(existMessageNoticeSetting, type);
                items.Add(item);
                // TryGetValue leaves subTypes null for types without an entry. The next line turns
                // that into an empty list so no children are built.
                IncludedSubTypesByType.TryGetValue(type, out var subTypes);
                var subMessageNoticeTypes = subTypes == null ? new List<MessageNoticeSubType>() : subTypes.ToList();
                if (subMessageNoticeTypes != null && subMessageNoticeTypes.Count > 0)
                {
                    var subItems = new List<SubMessageNoticeSettingItemViewModel>();
                    foreach (var subMessageNoticeType in subMessageNoticeTypes)
                    {
                        // A child row carries its parent's Type name and its own SubType name, and
                        // ParentUid links it back to the parent row.
                        var subItem = new SubMessageNoticeSettingItemViewModel
                        {
                            Uid = (long)subMessageNoticeType,
                            Title = Convert.ToString(subTypeNameConv.Convert(subMessageNoticeType, typeof(string), null, CultureInfo.CurrentUICulture)),
                            Type = type.ToString(),
                            SubType = subMessageNoticeType.ToString(),
                            ParentUid = item.Uid
                        };
                        var subExistMessageNoticeSetting = allItems.FirstOrDefault(T => T.Uid == subItem.Uid);
                        // Child switches skip the system-setting gates and take their defaults
                        // from the sub-type's attribute rather than the parent type's.
                        subItem.IsOpen = this.EnableShowNoticeBySubType(subExistMessageNoticeSetting, type, subMessageNoticeType);
                        subItem.IsPlayVoice = this.EnablePlayTTSBySubType(subExistMessageNoticeSetting, type, subMessageNoticeType);
                        subItems.Add(subItem);
                    }
                    item.SubItems = subItems;
                }
            }
            this.Items = items;
        }

        /// <summary>
        /// 开关状态取值先根据系统配置和消息通知中心的配置，其余的通知类型没有系统配置，则根据消息通知中的配置或者销售端内置的配置
        /// </summary>
        /// <param name="messageNoticeSetting"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool EnablePlayTTSWithSystemSetting(MessageSetting messageNoticeSetting, MessageNoticeType type)
        {
            var settingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // TakeOutRemind voice is forced off unless EqualsValue reports the
            // TakeOutBeverageDepositOrderRemind system setting as "1", whatever is stored for the
            // row.
            if (type == MessageNoticeType.TakeOutRemind && !settingRepo.EqualsValue(SystemSettingKey.TakeOutBeverageDepositOrderRemind, "1", ""))
            {
                return false;
            }
            // A stored row, when present, decides over the built-in default.
            if (messageNoticeSetting != null)
                return messageNoticeSetting.PlayTts;
            // With no stored row the type's NoticeDefaultAttribute decides, and a type without
            // that attribute defaults to on. For example, a type with neither a stored row nor the
            // attribute yields true.
            var attr = NoticeDefaultAttribute.Get(type);
            return attr == null || attr.PlayTTS;
        }

        /// <summary>
        /// 开关状态取值先根据系统配置和消息通知中心的配置，其余的通知类型没有系统配置，则根据消息通知中的配置或者销售端内置的配置
        /// </summary>
        /// <param name="messageNoticeSetting"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool EnablePlayTTS(MessageSetting messageNoticeSetting, MessageNoticeType type)
        {
            // Same chain without any system-setting gate. Save calls it with rows it has just
            // built, which are never null, so there it simply returns PlayTts.
            if (messageNoticeSetting != null)
                return messageNoticeSetting.PlayTts;
            var attr = NoticeDefaultAttribute.Get(type);
            return attr == null || attr.PlayTTS;
        }

        /// <summary>
        /// 开关状态取值先根据系统配置和消息通知中心的配置，其余的通知类型没有系统配置，则根据消息通知中的配置或者销售端内置的配置
        /// </summary>
        /// <param name="messageNoticeSetting"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool EnableShowNoticeWithSystemSetting(MessageSetting messageNoticeSetting, MessageNoticeType type)
        {
            var settingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // The gates run before the stored row is consulted. A WebOrder row whose stored
            // ShowPopup is 1 still shows as off when the desktop-notice system setting does not
            // match "1".
            if (type == MessageNoticeType.WebOrder && !settingRepo.EqualsValue(SystemSettingKey.IsEnableWebOrderDesktopNotice, "1", "1"))
                return false;
            if (type == MessageNoticeType.TakeOutRemind && !settingRepo.EqualsValue(SystemSettingKey.TakeOutBeverageDepositOrderRemind, "1", ""))
            {
                return false;
            }
            if (messageNoticeSetting != null)
                return messageNoticeSetting.ShowPopup == 1;
            var attr = NoticeDefaultAttribute.Get(type);
            return attr == null || attr.ShowNotice;
        }

        /// <summary>
        /// 开关状态取值先根据系统配置和消息通知中心的配置，其余的通知类型没有系统配置，则根据消息通知中的配置或者销售端内置的配置
        /// </summary>
        /// <param name="messageNoticeSetting"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool EnableShowNotice(MessageSetting messageNoticeSetting, MessageNoticeType type)
        {
            // Save passes non-null rows, so on that path this reduces to ShowPopup == 1 and the
            // type argument is not reached.
            if (messageNoticeSetting != null)
                return messageNoticeSetting.ShowPopup == 1;
            var attr = NoticeDefaultAttribute.Get(type);
            return attr == null || attr.ShowNotice;
        }

        private bool EnablePlayTTSBySubType(MessageSetting messageNoticeSetting, MessageNoticeType type, MessageNoticeSubType subType)
        {
            if (messageNoticeSetting != null)
                return messageNoticeSetting.PlayTts;
            // The default comes from the sub-type's own attribute, and the switch is on when the
            // sub-type has none.
            var attr = NoticeDefaultAttribute.Get(subType);
            return attr == null || attr.PlayTTS;
        }

        private bool EnableShowNoticeBySubType(MessageSetting messageNoticeSetting, MessageNoticeType type, MessageNoticeSubType subType)
        {
            if (messageNoticeSetting != null)
                return messageNoticeSetting.ShowPopup == 1;
            // With no stored row and no sub-type attribute, the popup switch is on.
            var attr = NoticeDefaultAttribute.Get(subType);
            return attr == null || attr.ShowNotice;
        }

        public bool Save(out string msg)
        {
            // Flattened in row order, each parent followed by its children. For example, the
            // WebOrder row yields five settings: itself and its four sub-types. Build also clears
            // child switches under a switched-off parent, which updates the bound child rows.
            var messageNoticeSettings = Items.SelectMany(o => o.Build()).ToArray();
            var repo = new SQLiteMessageSettingRepository();

            ISystemSettingRepository systemSettingRepo = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // All rows are written in one call. On failure no display rule is registered, no
            // system setting is touched, and the localized failure text is returned.
            if (!repo.Set(messageNoticeSettings))
            {
                msg = "消息通知设置失败！".Localize();
                return false;
            }
            else
            {
                foreach (MessageSetting messageNoticeSetting in messageNoticeSettings)
                {
                    // Resolved for each row. Each rule is keyed by the row's Type and SubType
                    // strings, with SubType empty for parents, and toast display is always off.
                    INotificationService notificationService = InstanceFactory.Current.GetInstance<INotificationService>();

                    // 注册提醒规则
                    notificationService.RegisterDisplayRule(messageNoticeSetting.Type, messageNoticeSetting.SubType, new DisplayTtsRule
                    {
                        PlayTts = messageNoticeSetting.PlayTts,
                        ShowPopup = messageNoticeSetting.ShowPopup == 1,
                        ShowToast = false
                    });
                    // Child rows keep their parent's Type name, so a WebOrder child with its popup
                    // on also sets the desktop-notice flag.
                    if (EnableShowNotice(messageNoticeSetting, (MessageNoticeType)Enum.ToObject(typeof(MessageNoticeType), messageNoticeSetting.Uid)))
                    {
                        // System settings are only ever written as "1" here. Switching a row off
                        // leaves them as they were.
                        if (messageNoticeSetting.Type == "WebOrder")
                        {
                            systemSettingRepo.Set(SystemSettingKey.IsEnableWebOrderDesktopNotice, "1");

                        }
                        else if (messageNoticeSetting.Type == "BeverageDeposit")
                        {
                            systemSettingRepo.Set(SystemSettingKey.TakeOutBeverageDepositOrderRemind, "1");
                        }
                    }

                    // Voice on for a BeverageDeposit row also sets the deposit-remind system
                    // setting, the same key the popup branch sets.
                    if (EnablePlayTTS(messageNoticeSetting, (MessageNoticeType)Enum.ToObject(typeof(MessageNoticeType), messageNoticeSetting.Uid)))
                    {
                        if (messageNoticeSetting.Type == "BeverageDeposit")
                        {
                            systemSettingRepo.Set(SystemSettingKey.TakeOutBeverageDepositOrderRemind, "1");
                        }
                    }
                }
                // Success reports an empty message.
                msg = string.Empty;
                return true;
            }
        }
    }

    /// <summary>
    /// One bound settings row. IsOpen and IsPlayVoice raise change notifications, so switches
    /// forced off by Build show up in the UI.
    /// </summary>
    public class MessageNoticeSettingItemViewModel : Bindable
    {
        private bool isOpen;

        private bool isPlayVoice;
        public long Uid { get; set; }

        public string Title { get; set; }

        public string Type { get; set; }

        public string SubType { get; set; }

        public string SettingValue { get; set; }

        public bool IsOpen
        {
            get
            {
                return this.isOpen;
            }
            set
            {
                this.isOpen = value;
                RaiseNotifyPropertyChanged("IsOpen");
            }
        }

        public bool IsPlayVoice
        {
            get
            {
                return this.isPlayVoice;
            }
            set
            {
                this.isPlayVoice = value;
                RaiseNotifyPropertyChanged("IsPlayVoice");
            }
        }

        /// <summary>
        /// Null for types without sub-types, and Build treats null as no children.
        /// </summary>
        public IEnumerable<SubMessageNoticeSettingItemViewModel> SubItems { get; set; }

        /// <summary>
        /// A parent row is saved with a null SubType turned into an empty string.
        /// </summary>
        private MessageSetting BuildItem()
        {
            return new MessageSetting
            {
                Uid = this.Uid,
                Type = this.Type,
                SubType = this.SubType ?? string.Empty,
                ShowPopup = this.IsOpen ? (byte)1 : (byte)0,
                PlayTts = this.IsPlayVoice
            };
        }

        /// <summary>
        /// Returns this row first, then one row per child. Each switch is handled separately: a
        /// parent switch that is off forces the same switch off on every child view model before it
        /// is built. For example, parent IsOpen false and child IsOpen true saves the child with
        /// ShowPopup 0 and clears its switch on screen.
        /// </summary>
        public IEnumerable<MessageSetting> Build()
        {
            var items = new List<MessageSetting>();
            items.Add(BuildItem());
            if (this.SubItems != null)
            {
                foreach (SubMessageNoticeSettingItemViewModel subItem in this.SubItems)
                {
                    if (!this.IsOpen)
                    {
                        subItem.IsOpen = false;
                    }
                    if (!this.IsPlayVoice)
                    {
                        subItem.IsPlayVoice = false;
                    }
                    items.Add(subItem.BuildItemForSub());
                }
            }

            return items;
        }
    }

    /// <summary>
    /// A child row under a parent type. ParentUid holds the parent row's Uid.
    /// </summary>
    public class SubMessageNoticeSettingItemViewModel : MessageNoticeSettingItemViewModel
    {
        public long ParentUid { get; set; }

        /// <summary>
        /// Unlike BuildItem, SubType is copied as is, without replacing null.
        /// </summary>
        public MessageSetting BuildItemForSub()
        {
            return new MessageSetting
            {
                Uid = this.Uid,
                Type = this.Type,
                SubType = this.SubType,
                ShowPopup = this.IsOpen ? (byte)1 : (byte)0,
                PlayTts = this.IsPlayVoice
            };
        }
    }
}
