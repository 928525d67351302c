/*
 * Code-behind for the authorize-to-others dialog. It focuses the password box when loaded, and it
 * sends the typed password to the view model's AuthorizeCommand on a button click or Enter. The
 * window closes only when the view model reports success.
 */
using PeltaLin.CashierManagerModule.ViewModels;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CashierManagerModule.Views
{
	using PeltaLin.UIKit.Controls;
	/// <summary>
	/// CashierAuthorizeToOthersView.xaml 的交互逻辑
	/// </summary>
	public partial class CashierAuthorizeToOthersView:WindowPage
	{
        private CashierAuthorizeToOthersViewModel _viewModel;

        public CashierAuthorizeToOthersView()
        {
            InitializeComponent();
            this.Loaded += CashierAuthorizeToOthersView_Loaded;
        }
        /// <summary>
        /// 弹出窗口时，焦点在第一个密码框
        /// </summary>  
        void CashierAuthorizeToOthersView_Loaded(object sender, RoutedEventArgs e)
        {
            this.pwd.Focus();
        }

        public bool IsKeyboardEnabled
        {
            get
            {
                // True only when the IsKeyboard system setting equals "1"; a missing setting reads
                // as an empty string, so the result is false.
                return ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.IsKeyboard, "") == "1";
            }
        }

        private void pwd_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reuses the button handler with btnAuthorize as the sender, then marks the
                // key as handled.
                this.AuthorizeClick(this.btnAuthorize, e);
                e.Handled = true;
            }
        }

        private void AuthorizeClick(object sender, RoutedEventArgs e)
        {

            ViewModel.AuthorizeCommand.Execute(this.pwd.Password);
            
            if (ViewModel.IsSuccessed)
            {
                // After a failed attempt the window stays open so the user can try again.
                this.CloseWindow();
            }

        }

        private CashierAuthorizeToOthersViewModel ViewModel
        {
            get
            {
                // The view model is cached on first access. If DataContext is not this view-model
                // type, the cast yields null, and the lookup is retried on each access while the
                // cache is still null.
                if (this._viewModel == null)
                    this._viewModel = this.DataContext as CashierAuthorizeToOthersViewModel;
                return this._viewModel;
            }
        }
	}
}
