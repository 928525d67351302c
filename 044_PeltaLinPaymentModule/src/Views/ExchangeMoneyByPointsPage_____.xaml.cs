/*
 * Runs a dialog page for paying with points that passes the keyboard control's buttons and the
 * Enter shortcut to commands on a TicketPointViewModel taken from DataContext. DialogResult
 * records the outcome, and the close handler reads it to decide whether to run the cancel command.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ExchangeMoneyByPointsPage.xaml 的交互逻辑
    /// </summary>
    public partial class ExchangeMoneyByPointsPage : WindowPage
    {
        public ExchangeMoneyByPointsPage()
        {
            InitializeComponent();

            // Cancel sets the result to No, runs UnselectCommand and closes the window. If there
            // is no view model, the command is skipped but the window still closes.
            this.KeyboardCtrl.CancelCommand = new ActionCommand(() =>
            {
                this.DialogResult = MessageBoxResult.No;
                (this.DataContext as TicketPointViewModel)?.UnselectCommand.Execute(null); //取消积分抵现
                this.CloseWindow();
            });
            this.KeyboardCtrl.ConfirmCommand = new ActionCommand(() =>
            {
                // Confirm sets Yes and runs ConfirmCommand, but does not close the window here.
                this.DialogResult = MessageBoxResult.Yes;
                (this.DataContext as TicketPointViewModel)?.ConfirmCommand.Execute(null); //确认抵现
            });
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return new List<ShortcutKeyInfo>()
            {
                //回车确定
                new ShortcutKeyInfo(new KeyGesture(Key.Enter), () =>{
                    (this.DataContext as TicketPointViewModel)?.ConfirmCommand.Execute(null);
                }),
            };
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            // Only a Cancel result runs CancelCommand. The keyboard cancel sets No, so it goes
            // through UnselectCommand instead.
            if (this.DialogResult == MessageBoxResult.Cancel)
            {
                (this.DataContext as TicketPointViewModel)?.CancelCommand.Execute(null); //取消积分抵现
            }
        }
    }
}
