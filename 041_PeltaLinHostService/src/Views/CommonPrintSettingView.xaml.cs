/*
 * Shows four print-detail checkboxes backed by system settings. Each value is read once in the
 * constructor and written back from that box's PreviewMouseUp handler at the moment it toggles.
 * Values are stored as the strings "1" and "0". The rest of the view binds to the shared
 * CommonPrintSettingViewModel instance, and that instance's template info is refreshed on every
 * load.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.HostService.ViewModels.Setting;
using PeltaLin.Infrastructure;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.HostService.Views
{
    public partial class CommonPrintSettingView : UserControl
    {
        /// <summary>
        /// Resolved at field initialization, so the repository is ready before the constructor
        /// reads the stored values.
        /// </summary>
        ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
        public CommonPrintSettingView()
        {
            InitializeComponent();
            // Only the exact string "1" checks a box. The second argument is "1" for three keys
            // and "0" for the change-table key.
            cb_IsProductionPrintDetail.IsChecked = settingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.IsProductionPrintDetail, "1") == "1";
            cb_IsDelayedProductionPrintDetail.IsChecked = settingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.IsDelayedProductionPrintDetail, "1") == "1";
            cb_IsChangeTablePrintDetail.IsChecked = settingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.IsChangeTablePrintDetail, "0") == "1";
            cb_IsPrintForDeletePendingOrderItem.IsChecked = settingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.IsPrintForDeletePendingOrderItem, "1") == "1";
            this.DataContext = CommonPrintSettingViewModel.Current;
        }

        /// <summary>
        /// PreviewMouseUp fires before the CheckBox toggles, so IsChecked still holds the old
        /// state. Its inverse is the value about to be shown and is what gets saved, only for a
        /// left-button release over the pressed box, the one release that toggles it.
        /// </summary>
        private void cb_IsDelayedProductionPrintDetail_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A null IsChecked writes nothing, which is the indeterminate state. A non-left button
            // and a release after the box is no longer pressed also write nothing.
            if (cb_IsDelayedProductionPrintDetail.IsChecked != null && e.ChangedButton == MouseButton.Left && cb_IsDelayedProductionPrintDetail.IsPressed)
            {
                var newValue = !cb_IsDelayedProductionPrintDetail.IsChecked.Value;
                settingRepository.Set(PeltaLin.Domain.Objects.SystemSettingKey.IsDelayedProductionPrintDetail, newValue ? "1" : "0");
            }
        }

        /// <summary>
        /// Follows the same toggle-and-save rule as the delayed-print handler, applied to the
        /// production print-detail key.
        /// </summary>
        private void cb_IsProductionPrintDetail_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cb_IsProductionPrintDetail.IsChecked != null && e.ChangedButton == MouseButton.Left && cb_IsProductionPrintDetail.IsPressed)
            {
                var newValue = !cb_IsProductionPrintDetail.IsChecked.Value;
                settingRepository.Set(PeltaLin.Domain.Objects.SystemSettingKey.IsProductionPrintDetail, newValue ? "1" : "0");
            }
        }

        /// <summary>
        /// Follows the same toggle-and-save rule, applied to the change-table key, whose initial
        /// default is "0".
        /// </summary>
        private void cb_IsChangeTablePrintDetail_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cb_IsChangeTablePrintDetail.IsChecked != null && e.ChangedButton == MouseButton.Left && cb_IsChangeTablePrintDetail.IsPressed)
            {
                var newValue = !cb_IsChangeTablePrintDetail.IsChecked.Value;
                settingRepository.Set(PeltaLin.Domain.Objects.SystemSettingKey.IsChangeTablePrintDetail, newValue ? "1" : "0");
            }
        }

        /// <summary>
        /// Runs on every Loaded, so coming back to this view reloads the template info into the
        /// shared view model.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            PeltaLin.HostService.ViewModels.Setting.CommonPrintSettingViewModel.Current.RefreshTemplateInfo();
        }

        /// <summary>
        /// Follows the same toggle-and-save rule, applied to the key for printing when a pending
        /// order item is deleted.
        /// </summary>
        private void cb_IsPrintForDeletePendingOrderItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (cb_IsPrintForDeletePendingOrderItem.IsChecked != null && e.ChangedButton == MouseButton.Left && cb_IsPrintForDeletePendingOrderItem.IsPressed)
            {
                var newValue = !cb_IsPrintForDeletePendingOrderItem.IsChecked.Value;
                settingRepository.Set(PeltaLin.Domain.Objects.SystemSettingKey.IsPrintForDeletePendingOrderItem, newValue ? "1" : "0");
            }
        }
    }
}
