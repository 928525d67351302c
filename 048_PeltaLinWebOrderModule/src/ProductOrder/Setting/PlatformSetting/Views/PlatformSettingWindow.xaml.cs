/*
 * Code-behind for the platform setting window: it builds the view, creates a platform setting view
 * model (whose constructor already runs Init and its server query), gives that model a reference
 * to this window so it can close it, and binds to it.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.ProductOrder.Setting.PlatformSetting.ViewModels;

namespace PeltaLin.WebOrderModule.ProductOrder.Setting.PlatformSetting.Views
{
    /// <summary>
    /// PlatformSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlatformSettingWindow : WindowEx
    {
        public PlatformSettingWindow()
        {
            InitializeComponent();

            var platformSettingViewModel = new PlatformSettingViewModel();
            platformSettingViewModel.PlatformSettingWindow = this;
            this.DataContext = platformSettingViewModel;
        }
    }
}
