using System;
using System.Windows;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Events.User;
using PeltaLin.UIKit;
using PeltaLin.UserModule.Models;
using PeltaLin.UserModule.ViewModels;
using PeltaLin.UserModule.ViewModels.UserRegister;
using PeltaLin.UserModule.Views;

namespace PeltaLin.UserModule
{
    /// <summary>
    /// Opens the module's screens: the account sign-in window (a modal window, so the raiser of
    /// RequestUserLoginEvent goes on only after it closes) and, inside it, the register page
    /// (UserRegisterViewModel) and the store details page that follows a registration
    /// (UserInfoEditorViewModel); and the industry chooser of the cashier log-in page.
    /// </summary>
    public class UserViewController
    {
        /// <summary>
        /// The controller the module and its register view model use.
        /// </summary>
        public static UserViewController Current { get; set; } = new UserViewController();

        private AccountLoginViewModel loginViewModel;

        /// <summary>
        /// Shows the sign-in window until the account signs in or the window is closed; message is
        /// a refusal of the automatic sign-in to show first.
        /// </summary>
        public virtual void ShowLoginView(RequestUserLoginEventArgs args, AccountSignIn signIn, string message)
        {
            Action show = () =>
            {
                var window = new AccountLoginWindow();
                loginViewModel = new AccountLoginViewModel(signIn, args, window.Close);
                loginViewModel.ErrorMessage = message;
                var saved = signIn.GetSavedAccount();
                if (saved != null)
                {
                    loginViewModel.Account = saved.Account;
                }
                window.DataContext = loginViewModel;
                window.ShowDialog();
                loginViewModel = null;
            };
            if (Application.Current != null && !Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(show);
            }
            else
            {
                show();
            }
        }

        /// <summary>
        /// Shows the industry chooser, owned by the window that asked, until an industry is chosen or
        /// the window is closed.
        /// </summary>
        public void ShowIndustryVersionSelector(RequestSelectIndustryVersionEventArgs args)
        {
            var window = new IndustryVersionSelectorWindow();
            window.DataContext = new IndustryVersionSelectorViewModel(window.Close);
            window.SetOwner(args);
            window.ShowDialog();
        }

        /// <summary>
        /// The register page's submit has started.
        /// </summary>
        internal virtual void OnRegistering()
        {
            if (loginViewModel != null)
            {
                loginViewModel.IsBusy = true;
            }
        }

        /// <summary>
        /// The server refused the registration (the register view model showed its message).
        /// </summary>
        internal virtual void OnRegisterFailed()
        {
            if (loginViewModel != null)
            {
                loginViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// The account is registered: the store details page follows.
        /// </summary>
        internal virtual void OnRegisterSuccess(UserInfoEditorViewModel storeViewModel)
        {
            if (loginViewModel != null)
            {
                loginViewModel.IsBusy = false;
                loginViewModel.ShowStoreEditor(storeViewModel);
            }
        }
    }
}
