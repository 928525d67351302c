/*
 * Fills the customer (member) part of the system settings screen by adding switch and combo-box
 * items to a given settings group, each bound to a stored setting or user-config key. The
 * constructor stores the load arguments and fills the group at once, so items appear in the order
 * they are added here. The requested industry and second industry decide which items are shown and
 * some of their defaults. A null argument makes every equality test false and every inequality
 * test true. Two change callbacks add behaviour: switching persistent member details off also
 * writes "0" to the auto-open member panel setting, and switching birthday care on shows a tip
 * dialog.
 */
using System;
using System.Collections.Generic;

using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure;

namespace PeltaLin.SystemModule.Settings.Config
{
    public class CustomerSettingGroupViewModel
    {
        /// <summary>
        /// May be null; the null-conditional checks in LoadSettingItems then treat it as matching
        /// no industry.
        /// </summary>
        private SystemSettingLoadEventArgs loadEventArgs;

        public CustomerSettingGroupViewModel(SystemSettingLoadEventArgs loadEventArgs, SystemSettingGroupViewModel groupViewModel)
        {
            this.loadEventArgs = loadEventArgs;
            LoadSettingItems(groupViewModel);
        }

        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            //会员生日提醒
            var birthdayRemindItem = groupViewModel
                .AddSettingItem("会员生日提醒".Localize(), "会员生日提醒".Localize())
                .Switch()
                .DefaultResultBoolToIntHandler(SystemSettingKey.CustomerBirthdayRemind);

            // This combo is enabled only while the birthday reminder switch above is on, and its
            // default of 3 is one of the values GetBirthdays offers.
            groupViewModel.AddSettingItem("检查n天内生日的会员".Localize(), "检查n天内生日的会员".Localize())
                .EnableBy(birthdayRemindItem)
                .ComboBox(GetBirthdays)
                .DefaultResultIntHandler(SystemSettingKey.CustomerBirthdayCheckDays,3);

           

            // This flag changes only the default of the member-details switch, "1" instead of "0";
            // it never hides the item.
            bool displayMemberInfo = false;
            if (loadEventArgs?.RequestIndustry == IndustryVersion.Food || loadEventArgs?.RequestIndustry == IndustryVersion.Apparel || loadEventArgs?.RequestSecondIndustry == SecondIndustryVersion.fashion ||
                  loadEventArgs?.RequestSecondIndustry == SecondIndustryVersion.Shoes)
                displayMemberInfo = true;

            //会员详情常驻设置
            if (loadEventArgs?.RequestIndustry != IndustryVersion.MedicalBeauty)
            {
                // The item is hidden only for medical beauty. Its callback acts only on a
                // true-to-false change, so switching it on, or a callback with equal values,
                // leaves the auto-open setting alone.
                groupViewModel
                    .AddSettingItem("会员详情常驻".Localize(), "会员详情常驻".Localize())
                    .Switch()
                    .DefaultResultBoolToIntHandler(SystemSettingKey.PersistentMemberInformation, default(bool), displayMemberInfo ? "1":"0")
                    .SetValueChangeCallBack((bool newValue, bool oldValue) =>
                    {
                        //如果值发送了改变，并且设置为不开启，则覆盖掉之前的自动打开会员档案的设置
                        if (newValue != oldValue && !newValue)
                        {
                            // The repository is resolved on each qualifying change instead of
                            // being held by this class.
                            var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                            systemSettingRepository.Set(SystemSettingKey.AutoOpenMemberPanelWhenChargeSale, "0");
                        }
                    });
            }

            groupViewModel
                .AddSettingItem("开启历史会员功能".Localize(), "开启历史会员功能".Localize())
                .Switch()
                .DefaultResultBoolToIntHandler(SystemSettingKey.IsEnableHistoryMember, default(bool), "0");
            //会员手机号二次确认
            groupViewModel
                .AddSettingItem("会员手机号二次确认".Localize(), "会员手机号二次确认".Localize())
                .Switch()
                .DefaultResultBoolToIntHandler(SystemSettingKey.MemberPhoneSecondConfirm);

            groupViewModel.AddSettingItem("会员单据同步上传".Localize(), "会员单据同步上传".Localize())
                .Switch()
                .DefaultResultBoolToIntHandler(SystemSettingKey.MemberSyncUpload);

            // The remark under birthday care changes only for medical beauty, where it also
            // mentions the baby's birthday.
            string birthdayRemindTipString = "会员生日当天自动发送一条关怀短信".Localize();
            if (loadEventArgs?.RequestIndustry == IndustryVersion.MedicalBeauty)
            {
                birthdayRemindTipString = "会员及宝宝生日当天自动发送一条关怀短信".Localize();
            }

            //会员生日关怀
            if (PosClientContext.IndustryVersion != IndustryVersion.KTV)
            {
                // Captured by the callback below. Its first call always takes the else branch and
                // clears the flag, so the value set while loading never opens the dialog. Later
                // calls with equal values also fall into the else branch and do nothing. This
                // check reads PosClientContext, not the load arguments.
                bool isFirstLoad = true;
                groupViewModel
                    .AddSettingItem("会员生日关怀".Localize(), "会员生日关怀".Localize())
                    .SetNewFunctionFlag()
                    .Remark(birthdayRemindTipString)
                    .Switch()
                    .DefaultUserConfigResultBoolToIntHandler(UserConfigKeys.CustomerBirthdayRemindSet)
                    .SetValueChangeCallBack((bool newValue, bool oldValue) =>
                    {
                        //不是首次加载并且发生了改变时才交互
                        if (newValue != oldValue && !isFirstLoad)
                        {
                            if (newValue)
                            {
                                // BeginInvoke queues the modal dialog on the current thread's
                                // dispatcher, so it opens after the callback returns instead of
                                // blocking inside the value change.
                                Dispatcher.CurrentDispatcher.BeginInvoke((Action)(() =>
                                {
                                    MsgTipWindow w = new MsgTipWindow();
                                    w.ShowDialog();
                                }));
                            }
                        }
                        else
                        {
                            isFirstLoad = false;
                        }
                    });
            }

            //开启付款余额不足提醒
            if (loadEventArgs?.RequestIndustry != IndustryVersion.KTV)
            {
                // Unlike the birthday care check, this KTV test reads the requested industry from
                // the load arguments.
                groupViewModel
                 .AddSettingItem("开启付款余额不足提醒".Localize(), "开启付款余额不足提醒".Localize())
                 .ComboBox(GetBalanceNotEnoughReminds)
                 .DefaultResultIntHandler(SystemSettingKey.BalanceNotEnoughRemind);
            }
        }

        /// <summary>
        /// Offers three stored values: 0 turns the reminder off, 1 turns it on with a "don't remind
        /// again" choice, and 2 keeps reminding.
        /// </summary>
        private IEnumerable<SettingComboBoxItemViewModel<int>.ComboBoxItem> GetBalanceNotEnoughReminds()
        {
            List<SettingComboBoxItemViewModel<int>.ComboBoxItem> itemViewModels = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();
            var item = new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "关闭".Localize(), Value = 0 };
            itemViewModels.Add(item);
            item = new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "开启  可选不再提醒".Localize(), Value = 1 };
            itemViewModels.Add(item);
            item = new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "开启  保持提醒".Localize(), Value = 2 };
            itemViewModels.Add(item);
            return itemViewModels;
        }
        /// <summary>
        /// Builds nine options, 1 to 7 then 10 and 15. Each option stores the same number it
        /// displays, so choosing "10" saves 10 days.
        /// </summary>
        private IEnumerable<SettingComboBoxItemViewModel<int>.ComboBoxItem> GetBirthdays()
        {
            List<SettingComboBoxItemViewModel<int>.ComboBoxItem> itemViewModels = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();

            for (int i = 1; i <= 7; i++)
            {
                var item = new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = i.ToString(), Value = i };
                itemViewModels.Add(item);
            }

            var item10 = new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = 10.ToString(), Value = 10 };
            itemViewModels.Add(item10);

            var item15 = new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = 15.ToString(), Value = 15 };
            itemViewModels.Add(item15);

            return itemViewModels;
        }
    }
}
