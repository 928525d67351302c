/*
 * Builds the electronic price tag settings group. It adds a device type combo box stored under
 * SystemSettingKey.ElectionicPriceTagDeviceType with default 0, then three text boxes that each
 * read and write one key through the system setting repository. A group load callback, set up
 * last, reads the combo box's current value to decide which of those text boxes are visible.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls.Setting;
using PeltaLin.Core;

namespace PeltaLin.SystemModule.Settings.Config
{
    public class ElectPriceTagGroupViewModel
    {
        public ElectPriceTagGroupViewModel(PeltaLin.UIKit.Controls.SystemSettingGroupViewModel groupViewModel)
        {
            LoadSettingItems(groupViewModel);
        }

        private void LoadSettingItems(UIKit.Controls.SystemSettingGroupViewModel groupViewModel)
        {
            // The combo item is kept in isElectPriceTag so the load callback further down can read
            // its Value.
            var isElectPriceTag = SystemSettingLinq.DefaultResultIntHandler(groupViewModel.AddSettingItem("电子价签设备类型".Localize(), "电子价签设备类型").ComboBox<int>(() =>
            {
                //电子价签设备类型
                var types = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();
                // The value 0 ("无") is also the default passed below, so a fresh setup starts with
                // the three text boxes hidden.
                types.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "无".Localize(), Value = 0 });
                types.Add(new SettingComboBoxItemViewModel<int>.ComboBoxItem { DisplayText = "汉朔电子价签".Localize(), Value = 1 });
                return types;
            }), SystemSettingKey.ElectionicPriceTagDeviceType, 0);
            
            isElectPriceTag.ToLoad(groupViewModel);

            //电子价签服务URL
            var settingRepository = InstanceFactory.Current.GetInstance<Domain.Repositories.ISystemSettingRepository>();
            groupViewModel.AddSettingItem("服务URL".Localize(), "服务URL").TextBox(() =>
            {
                var url = settingRepository.GetValue(SystemSettingKey.ElectionicPriceTagDeviceUrl, "");
                return url;
            }).SetSaveChangeCallBack((string obj, out string msg) =>
            {
                // Every save returns true with an empty message and does no validation, so any
                // text, including an empty string, is written to the key.
                msg = string.Empty;
                settingRepository.Set(SystemSettingKey.ElectionicPriceTagDeviceUrl, obj, "");
                return true;
            });

            //汉朔CustomerStoreCode
            groupViewModel.AddSettingItem("汉朔CustomerStoreCode".Localize(), "汉朔CustomerStoreCode").TextBox(() =>
            {
                var url = settingRepository.GetValue(SystemSettingKey.Es_CustomerStoreCode, "");
                return url;
            }).SetSaveChangeCallBack((string obj, out string msg) =>
            {
                msg = string.Empty;
                settingRepository.Set(SystemSettingKey.Es_CustomerStoreCode, obj, "");
                return true;
            });


            //汉朔StoreCode
            groupViewModel.AddSettingItem("汉朔StoreCode".Localize(), "汉朔StoreCode").TextBox(() =>
            {
                var url = settingRepository.GetValue(SystemSettingKey.Es_StoreCode, "");
                return url;
            }).SetSaveChangeCallBack((string obj, out string msg) =>
            {
                msg = string.Empty;
                settingRepository.Set(SystemSettingKey.Es_StoreCode, obj, "");
                return true;
            });

            // Each case label must match, character for character, the second argument given to
            // AddSettingItem above; a mismatched name falls through and leaves that item always
            // visible.
            groupViewModel.SetGroupLoadCallback(o =>
            {
                bool isVisibility = true;

                switch (o.ItemName)
                {
                    case "服务URL":
                    case "汉朔CustomerStoreCode":
                    case "汉朔StoreCode":
                        {
                            // For example, with device type 0 the three text boxes are hidden, and
                            // with 1 they are shown.
                            isVisibility = isElectPriceTag.Value == 1;
                            break;
                        }
                }

                o.IsVisibility = isVisibility;
            });
        }
    }
}
