/*
 * Maximized repay window that shares the single RepayViewModel.Current instance. The constructor
 * hides the union pay entry in OEM mode and gives the view model this window and the query flag
 * before InitData runs. On load it focuses the search box and sets IsKeyboardEnabled from the same
 * setting key that RepayTicketCheckWindow uses. A checkbox mouse-up reloads the view model's data,
 * and a button raises the transaction details module event.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.TicketChargeModule.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.MsgFramework;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// RepayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RepayWindow : WindowEx
    {
        /// <summary>
        /// Defaults to false until WindowEx_Loaded reads the setting.
        /// </summary>
        public static readonly DependencyProperty IsKeyboardEnabledProperty =
                            DependencyProperty.Register("IsKeyboardEnabled", typeof(bool), typeof(RepayWindow), new PropertyMetadata(false));

        public RepayWindow(bool isQueryExpiredNoRefund)
        {
            InitializeComponent();
            // In OEM mode the union pay entry button is collapsed, so it takes no layout space.
            if (PosClientContext.UseOemMode)
            {
                this.btnUnoinPayEntry.Visibility = Visibility.Collapsed;
            }
            // The view model is shared, so each new RepayWindow overwrites the window reference
            // and flag left by the previous one. Both are set before InitData, so they are already
            // in place when it runs.
            RepayViewModel.Current.RepayWindow = this;
            RepayViewModel.Current.IsQueryExpiredNoRefund = isQueryExpiredNoRefund;
            RepayViewModel.Current.InitData();
            this.DataContext = RepayViewModel.Current;
            this.WindowState = System.Windows.WindowState.Maximized;
        }

        private void WindowEx_Loaded(object sender, RoutedEventArgs e)
        {
            // The focus call is queued at Loaded dispatcher priority rather than run inline.
            PeltalinApplication.Invoke(() =>
            {
                txtSearch.Focus();
            }, DispatcherPriority.Loaded);
            ISystemSettingRepository systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // The keyboard reads the same setting key as RepayTicketCheckWindow. A missing value
            // means on when PosClientContextWelvebex is enabled and off otherwise; only "1" turns
            // it on.
            if (PosClientContextWelvebex.Enabled)
            {
                this.IsKeyboardEnabled = systemSettingRepo.GetValue(SystemSettingKey.TakingStockRefundCheckShowKeyboard, "1") == "1";
            }
            else
            {
                this.IsKeyboardEnabled = systemSettingRepo.GetValue(SystemSettingKey.TakingStockRefundCheckShowKeyboard, "") == "1";
            }
        }
        public bool IsKeyboardEnabled
        {
            get { return (bool)GetValue(IsKeyboardEnabledProperty); }
            set { SetValue(IsKeyboardEnabledProperty, value); }
        }

        private void CheckBox_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // PreviewMouseUp tunnels, so this runs before the checkbox's own mouse-up handling. It
            // reloads data on the shared view model.
            RepayViewModel.Current.InitData();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Raises the module event with empty arguments. This window does nothing further.
            new Domain.Events.CBSTransDetailsModuleEvent().RaiseEvent(new CBSTransDetailsModuleArgs());
        }
    }
}
