/*
 * User control shown in the stock page's child area, backed by a SettingViewModel built from the
 * page's view model. Closing saves the system settings before invoking CloseCallback, which the
 * page uses to hide the host and refocus search. The correct and refresh stock buttons only show a
 * message box, and the template button calls StockTakingHelper.LoadImportTemplate.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.StockTakingModule.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.StockTakingModule.Views
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView : UserControl
    {
        public SettingView(PageStoreViewModel pageStoreViewModel)
        {
            InitializeComponent();
            this.DataContext = new SettingViewModel(pageStoreViewModel);

        }

        public Action CloseCallback { get; set; }

        private void BtnClose(object sender, RoutedEventArgs e)
        {
            (this.DataContext as SettingViewModel)?.SaveSystemSetting();
            CloseCallback?.Invoke();
        }

        private void BtnCorrectStock(object sender, RoutedEventArgs e)
        {
            StockTakingController.Current.AppMessageBox_Show("校正大小件库存，小计库存负数，拆大件补正；大件库存负数，组小计补正".Localize(), "校正库存".Localize(), "确定".Localize());
        }
        private void BtnRefeshStock(object sender, RoutedEventArgs e)
        {
            StockTakingController.Current.AppMessageBox_Show("更新盘前库存为当前实时系统库存".Localize(), "刷新库存".Localize(), "确定".Localize());
        }
        private void BtnLoadTemplate(object sender, RoutedEventArgs e)
        {
            StockTakingHelper.LoadImportTemplate();
        }
    }
}
