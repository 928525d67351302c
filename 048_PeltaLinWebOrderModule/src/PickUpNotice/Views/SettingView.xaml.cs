/*
 * A settings panel with no close logic of its own: its close button only invokes CloseCallback,
 * leaving the host to hide it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.WebOrderModule.PickUpNotice.Views
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();
        }

        public Action CloseCallback { get; set; }
        private void BtnClose(object sender, RoutedEventArgs e)
        {
            this.CloseCallback?.Invoke();
        }
    }
}
