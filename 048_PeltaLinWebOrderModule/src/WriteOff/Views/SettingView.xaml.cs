/*
 * Settings panel bound to a new SettingViewModel. Closing saves the settings first, then invokes
 * CloseCallback so the host can hide the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.WebOrderModule.WriteOff.ViewModels;

namespace PeltaLin.WebOrderModule.WriteOff.Views
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();
            DataContext = new PeltaLin.WebOrderModule.WriteOff.ViewModels.SettingViewModel();
        }

        private void BtnClose(object sender, RoutedEventArgs e)
        {
            (this.DataContext as PeltaLin.WebOrderModule.WriteOff.ViewModels.SettingViewModel)?.SaveSystemSetting();
            CloseCallback?.Invoke();
        }

        /// <summary>
        /// The host sets this; if it is unset, closing only saves.
        /// </summary>
        public Action CloseCallback { get; set; }
    }
}
