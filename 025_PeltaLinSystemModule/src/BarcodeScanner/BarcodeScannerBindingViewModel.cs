/*
 * Adds one switch item to a settings group that shows or hides the floating scan entry window. Its
 * value, control changes and saving all go through one bool-to-int persistence object keyed on
 * ShowScanEntryWindow. The item is registered as soon as the object is constructed.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;

namespace PeltaLin.SystemModule.BarcodeScanner
{
    internal class BarcodeScannerBindingViewModel
    {
        SystemSettingLinq.SystemSettingBoolToIntPersistence settingPersistence = new SystemSettingLinq.SystemSettingBoolToIntPersistence(SystemSettingKey.ShowScanEntryWindow, false, "0");
        public BarcodeScannerBindingViewModel(SystemSettingGroupViewModel groupViewModel)
        {
            LoadSettingItems(groupViewModel);
        }

        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.AddSettingItem("显示摄像头悬浮按钮")
                .Switch()
                .SetGetValueCallBack(settingPersistence.GetBoolValue)
                .SetId(SystemSettingKey.ShowScanEntryWindow.ToString())
                .SetValueChangeForControlCallBack(settingPersistence.ValueChange)
                .SetSaveChangeCallBack(OnSave);
        }

        /// <summary>
        /// Opens or closes the window before persisting, so the window changes even when Save
        /// fails; the result and msg come only from Save.
        /// </summary>
        private bool OnSave(bool state, out string msg)
        {
            if (state)
            {
                ScanEntryWindow.ShowInMainScreen();
            }
            else
            {
                ScanEntryWindow.CloseWindow();
            }
            return settingPersistence.Save(state, out msg);
        }
    }
}
