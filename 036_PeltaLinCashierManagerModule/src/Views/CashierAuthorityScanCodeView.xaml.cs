/*
 * Code-behind for a window page where a cashier authorizes by scanning a code. The view model is
 * fetched once and cached; it gets a window owner when the page loads and loses it on unload.
 * Scanned text of the form number:password fills the view model's credentials and runs its login
 * command, and the window closes once an authorization result exists. The text box is emptied
 * after each handled scan, whatever the outcome.
 */
using System;
using System.Windows;
using PeltaLin.CashierManagerModule.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CashierManagerModule.Views
{
    /// <summary>
    /// CashierAuthorityScanCodeView.xaml 的交互逻辑
    /// </summary>
    public partial class CashierAuthorityScanCodeView : WindowPage
    {
        public CashierAuthorityScanCodeView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Mouse handler that passes straight to the view model's command for opening the main
        /// site's authorization settings.
        /// </summary>
        private void GotoClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ViewModel.OpenMainSiteForAuthSettingCommand.Execute(null);
        }
        /// <summary>
        /// 页面打开
        /// </summary>
        protected override void OnLoaded()
        {
            ViewModel.Owner = new BaseWindowOwner(CurrentWindow);
        }

        /// <summary>
        /// 页面关闭
        /// </summary>
        protected override void OnUnloaded()
        {
            ViewModel.Owner = null;
        }


        private CashierAuthorityViewModel _viewModel;

        /// <summary>
        /// The view model is taken from DataContext on first access and cached. If DataContext is
        /// not this view model type, the field stays null and the lookup is retried on the next
        /// access.
        /// </summary>
        private CashierAuthorityViewModel ViewModel
        {
            get
            {
                if (_viewModel == null)
                {
                    _viewModel = (this.DataContext as CashierAuthorityViewModel);
                }
                return _viewModel;
            }
        }
        private void PaymentCodeTextBoxPressEnter(object sender, EventArgs e)
        {
            TextBoxEx ResultTextBox = sender as TextBoxEx;
            if (ResultTextBox == null)
            {
                return;
            }
            try
            {
                string scanResult = ResultTextBox.Text;
                if (string.IsNullOrEmpty(scanResult))
                {
                    return;
                }
                // Empty pieces are dropped. So "A01:1234" and "A01::1234" both give two parts,
                // while "A01:12:34" gives three and is rejected.
                var parameters = scanResult.Split(new char[]{ ':'}, StringSplitOptions.RemoveEmptyEntries);
                if (parameters.Length != 2)
                {
                    this.Toast.Show("输入码无效！".Localize());
                    return;
                }
                var cashierNumber = parameters[0];
                var password =  parameters[1];
                ViewModel.CashierNumber = cashierNumber;
                ViewModel.Password = password;
                ViewModel.LoginCommand.Execute(null);
                // AuthResult is checked right after Execute returns, so the window closes only if
                // the command has set it by then.
                if (ViewModel.AuthResult!=null)
                {
                    CloseWindow();
                }
            }
            finally
            {
                // 重置上次输入的
                ResultTextBox.Text = string.Empty;
            }
        }
    }
}
