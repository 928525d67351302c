/*
 * Shows the ZhuanCai edit window, with the edit view model as DataContext and its SelectViewModel
 * driving the area panel. The view model gets a reference back to the window. The kitchen-print
 * checkbox mirrors the KitchenOrPrintPrint setting, where "1", also the default when the setting
 * is missing, means checked.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.Views.ChildViews.ChineseFoodPage.AreaSelect;
using PosTouch.Views;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// ZhuanCaiEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ZhuanCaiEditWindow : WindowEx
    {
        ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
        public ZhuanCaiEditWindow(ZhuanCaiEditViewModel zhuanCaiEditViewModel)
        {
            InitializeComponent();
            this.DataContext = zhuanCaiEditViewModel;
            this.areaPanel.DataContext = zhuanCaiEditViewModel.SelectViewModel;
            zhuanCaiEditViewModel.ZhuanCaiEditWindow = this;

            cbKitchenPrint.IsChecked = (systemSettingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.KitchenOrPrintPrint, "1") == "1");
        }

        /// <summary>
        /// PreviewMouseDown fires before the CheckBox toggles, so IsChecked is still the old state;
        /// the inverse is saved, for example checked (true) writes "0".
        /// </summary>
        private void cbKitchenPrint_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            systemSettingRepository.Set(PeltaLin.Domain.Objects.SystemSettingKey.KitchenOrPrintPrint, (cbKitchenPrint.IsChecked ?? false) ? "0" : "1", "");
        }
    }
}
