/*
 * Edits the popup and voice switches of the four web-order sub-types as a standalone list and
 * saves them. InitData builds one row per sub-type, using the sub-type's numeric value as Uid and
 * WebOrder as Type. Each switch comes from the stored MessageSetting with that Uid, or else from
 * the sub-type's NoticeDefaultAttribute, and is on when there is neither. These Uids match the
 * ones MessageNoticeSettingViewModel gives its WebOrder child rows, so both editors read and write
 * the same stored rows. Save persists all rows in one call and only then registers display rules,
 * and it writes no system setting.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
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
    public class WebOrderNotificationSettingViewModel : SettingGroupViewModel
    {
        public List<WebOrderNotificationSettingItemViewModel> Items { get; set; } = new List<WebOrderNotificationSettingItemViewModel>();

        public WebOrderNotificationSettingViewModel()
        {
            InitData();
        }

        private void InitData()
        {
            var messageSettingRepo = new SQLiteMessageSettingRepository();
            var allItems = messageSettingRepo.GetAll();
            var converter = new MessageNoticeSubTypeToTextConverter();
            // This fixed list sets both which rows exist and their display order.
            var allTypes = new[] {
                MessageNoticeSubType.WebOrderOrderPaied,
                MessageNoticeSubType.WebOrderRefundRequest,
                MessageNoticeSubType.WebOrderOrderCancelled,
                MessageNoticeSubType.WebOrderOrderRefunded
            };
            var items = new List<WebOrderNotificationSettingItemViewModel>();
            foreach (var type in allTypes)
            {
                var item = new WebOrderNotificationSettingItemViewModel
                {
                    Uid = (long)type,
                    Title = Convert.ToString(converter.Convert(type, typeof(string), null, CultureInfo.CurrentUICulture)),
                    Type = MessageNoticeType.WebOrder.ToString(),
                    SubType = type.ToString()
                };
                // Matched by Uid only, with the first stored row winning. Null falls through to
                // the attribute default.
                var existMessageNoticeSetting = allItems.FirstOrDefault(t => t.Uid == item.Uid);
                item.IsOpen = this.EnableShowNotice(existMessageNoticeSetting, type);
                item.IsPlayVoice = this.EnablePlayTTS(existMessageNoticeSetting, type);
                items.Add(item);
            }
            this.Items = items;
        }

        private bool EnableShowNotice(MessageSetting messageNoticeSetting, MessageNoticeSubType subType)
        {
            if (messageNoticeSetting != null)
                return messageNoticeSetting.ShowPopup == 1;
            // With no stored row and no attribute on the sub-type, the switch is on.
            var attr = NoticeDefaultAttribute.Get(subType);
            return attr == null || attr.ShowNotice;
        }

        private bool EnablePlayTTS(MessageSetting messageNoticeSetting, MessageNoticeSubType subType)
        {
            if (messageNoticeSetting != null)
                return messageNoticeSetting.PlayTts;
            var attr = NoticeDefaultAttribute.Get(subType);
            return attr == null || attr.PlayTTS;
        }

        public bool Save(out string msg)
        {
            // Rows map one-to-one to settings, with no parent switch to force them off.
            var settings = Items.Select(item => new MessageSetting
            {
                Uid = item.Uid,
                Type = item.Type,
                SubType = item.SubType,
                ShowPopup = item.IsOpen ? (byte)1 : (byte)0,
                PlayTts = item.IsPlayVoice
            }).ToArray();
            var settingRepo = new SQLiteMessageSettingRepository();
            // On failure no rules are registered and the localized failure text is returned.
            if (!settingRepo.Set(settings))
            {
                msg = "网单通知设置保存失败！".Localize();
                return false;
            }
            else
            {
                foreach (var setting in settings)
                {
                    // Resolved for each row. When the factory gives null the rule is skipped, yet
                    // Save still reports success because the rows are already stored.
                    var notificationService = InstanceFactory.Current.GetInstance<INotificationService>();
                    if (notificationService == null)
                    {
                        continue;
                    }
                    notificationService.RegisterDisplayRule(setting.Type, setting.SubType, new DisplayTtsRule
                    {
                        PlayTts = setting.PlayTts,
                        ShowPopup = setting.ShowPopup == 1,
                        ShowToast = false
                    });
                }
                msg = string.Empty;
                return true;
            }
        }
    }

    /// <summary>
    /// A bound row for one web-order sub-type. Its two switches raise change notifications when
    /// set.
    /// </summary>
    public class WebOrderNotificationSettingItemViewModel : Bindable
    {
        private bool _isOpen;
        private bool _isPlayVoice;

        public long Uid { get; set; }

        public string Title { get; set; }

        public string Type { get; set; }

        public string SubType { get; set; }

        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            set
            {
                _isOpen = value;
                RaiseNotifyPropertyChanged("IsOpen");
            }
        }

        public bool IsPlayVoice
        {
            get
            {
                return _isPlayVoice;
            }
            set
            {
                _isPlayVoice = value;
                RaiseNotifyPropertyChanged("IsPlayVoice");
            }
        }
    }
}
