using System;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events.User;
using PeltaLin.Domain.Objects;
using PeltaLin.UserModule.Models;
using PeltaLin.UserModule.ViewModels.UserRegister;

namespace PeltaLin.UserModule.ViewModels
{
    /// <summary>
    /// The account sign-in window: the sign-in page (account, password, sign in, register), the
    /// register page (UserRegisterViewModel) and the store details page after a registration
    /// (UserInfoEditorViewModel), shown one at a time as CurrentPage. A successful sign-in sets the
    /// account and closes the window; a refusal shows the server's message and keeps the window.
    /// </summary>
    public class AccountLoginViewModel : Bindable
    {
        private readonly AccountSignIn signIn;
        private readonly RequestUserLoginEventArgs args;
        private readonly Action close;
        private string account;
        private string errorMessage;
        private bool isBusy;
        private object currentPage;

        public AccountLoginViewModel(AccountSignIn signIn, RequestUserLoginEventArgs args, Action close)
        {
            this.signIn = signIn;
            this.args = args;
            this.close = close;
            currentPage = this;
            SignInCommand = new ActionCommand(() => !IsBusy, SignIn);
            RegisterCommand = new ActionCommand(() => !IsBusy, ShowRegister);
            BackCommand = new ActionCommand(() => { CurrentPage = this; });
            SubmitStoreCommand = new ActionCommand(SubmitStore);
        }

        public string Account
        {
            get { return account; }
            set { account = value; RaiseNotifyPropertyChanged(); }
        }

        /// <summary>
        /// Set by the window's password box.
        /// </summary>
        public string Password { get; set; }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; RaiseNotifyPropertyChanged(); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaiseNotifyPropertyChanged(); }
        }

        /// <summary>
        /// The register button shows unless the caller's settings turn it off.
        /// </summary>
        public bool EnableUserRegister
        {
            get { return args?.LoginViewSettings?.EnableUserRegister ?? true; }
        }

        /// <summary>
        /// This view model (the sign-in page), the register view model or the store editor.
        /// </summary>
        public object CurrentPage
        {
            get { return currentPage; }
            set { currentPage = value; RaiseNotifyPropertyChanged(); }
        }

        public ICommand SignInCommand { get; private set; }

        public ICommand RegisterCommand { get; private set; }

        public ICommand BackCommand { get; private set; }

        public ICommand SubmitStoreCommand { get; private set; }

        private void SignIn()
        {
            SignIn(Account, Password);
        }

        private void SignIn(string signInAccount, string signInPassword)
        {
            string msg;
            IsBusy = true;
            try
            {
                if (!signIn.SignIn(signInAccount, signInPassword, args?.RequestLoginIndustryVersion, out msg))
                {
                    ErrorMessage = msg;
                    return;
                }
            }
            finally
            {
                IsBusy = false;
            }
            ErrorMessage = null;
            close?.Invoke();
        }

        private void ShowRegister()
        {
            CurrentPage = new UserRegisterViewModel
            {
                DefaultIndustryVersion = args?.DefaultRegisterIndustryVersion ?? IndustryVersion.Retail
            };
        }

        internal void ShowStoreEditor(UserInfoEditorViewModel storeViewModel)
        {
            CurrentPage = storeViewModel;
        }

        /// <summary>
        /// Saves the new store's details, then signs the new account in.
        /// </summary>
        private void SubmitStore()
        {
            var editor = CurrentPage as UserInfoEditorViewModel;
            if (editor == null || !editor.Submit())
            {
                return;
            }
            Account = editor.Account;
            CurrentPage = this;
            SignIn(editor.Account, editor.Password);
        }
    }
}
