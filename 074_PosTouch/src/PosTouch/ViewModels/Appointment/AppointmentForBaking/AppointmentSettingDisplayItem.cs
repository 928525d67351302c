/*
 * Adapts one SystemSettingItemViewModel for the appointment settings panel, showing it either as a
 * combo box or as a check box according to SettingType. SelectedItem and IsChecked both write the
 * same ItemSelected, run changedCallback, and raise change notifications for both properties, so
 * the two bindings stay in step.
 */
using System;
using PosTouch.ViewModels.SystemSettings;

namespace PosTouch.ViewModels.Appointment.AppointmentForBaking
{
    /// <summary>
    /// 预约开单-系统设置-单方面参数配置展示项
    /// </summary>
    public class AppointmentSettingDisplayItem : PeltaLin.Core.Bindable
    {
        private readonly SystemSettingItemViewModel settingItem;
        private readonly Action changedCallback;

        public AppointmentSettingDisplayItem(SystemSettingItemViewModel settingItem, Action changedCallback)
        {
            this.settingItem = settingItem;
            this.changedCallback = changedCallback;
        }

        public string Title => settingItem?.Title;

        public SourceItem[] SourceItems => settingItem?.SourceItems;

        /// <summary>
        /// Falls back to a width of 200 when there is no setting item.
        /// </summary>
        public int InputElementWidth => settingItem?.InputElementWidth ?? 200;

        public bool IsComboBox => settingItem != null && settingItem.SettingType == SettingType.ComboBox;

        public bool IsCheckBox => settingItem != null && settingItem.SettingType == SettingType.CheckBox;

        public SourceItem SelectedItem
        {
            get { return settingItem?.ItemSelected; }
            set
            {
                // The static Equals handles null on either side. Re-selecting the current item
                // changes nothing and does not run the callback.
                if (settingItem == null || Equals(settingItem.ItemSelected, value))
                {
                    return;
                }

                settingItem.ItemSelected = value;
                changedCallback?.Invoke();
                RaiseNotifyPropertyChanged("SelectedItem");
                RaiseNotifyPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// The check box maps onto the first two source items: checked means index 1 and unchecked
        /// means index 0. For example, with items [Off, On], ticking the box selects On. With fewer
        /// than two items it reads false and ignores writes.
        /// </summary>
        public bool IsChecked
        {
            get { return (settingItem?.SourceItems?.Length > 1) && Equals(settingItem.ItemSelected, settingItem.SourceItems[1]); }
            set
            {
                if (settingItem?.SourceItems == null || settingItem.SourceItems.Length < 2)
                {
                    return;
                }

                var target = value ? settingItem.SourceItems[1] : settingItem.SourceItems[0];
                if (Equals(settingItem.ItemSelected, target))
                {
                    return;
                }

                settingItem.ItemSelected = target;
                changedCallback?.Invoke();
                RaiseNotifyPropertyChanged("IsChecked");
                RaiseNotifyPropertyChanged("SelectedItem");
            }
        }
    }
}
