using System;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The password input of a dialog: checks what was entered against the password it was made with.
    /// Written from its callers (the payment module's password windows and pages, its
    /// ThirdPayVerifyCodeOrPasswordViewModel that overrides the check, and the member password check of
    /// the payment), like the customer module's password check.
    /// </summary>
    public class CheckPasswordViewModel : Bindable
    {
        const int MAX_NUMBER_OF_PASSWORD_ERRORS = int.MaxValue;

        protected int _tryTimes = MAX_NUMBER_OF_PASSWORD_ERRORS;

        private string _inputPassword;
        private bool _isCorrect;
        private string _errorInfo;
        private bool _isChecking;
        private readonly string _password;

        protected CheckPasswordViewModel()
        {
            CheckPasswordCommand = new ActionCommand(CheckPasswordHandler);
        }

        public CheckPasswordViewModel(string password) : this()
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException(@"不允许密码为空");
            }
            _password = password;
        }

        /// <summary>What is asked for (the password, a verification code ...).</summary>
        public string ActionName { get; set; }

        public string InputPassword
        {
            get { return _inputPassword; }
            set
            {
                _inputPassword = value;
                RaiseNotifyPropertyChanged("InputPassword");
            }
        }

        public bool IsCorrect
        {
            get { return _isCorrect; }
            protected set
            {
                _isCorrect = value;
                RaiseNotifyPropertyChanged("IsCorrect");
                RaiseNotifyPropertyChanged("IsPasswordCorrect");
            }
        }

        /// <summary>The entered password was right.</summary>
        public bool IsPasswordCorrect
        {
            get { return IsCorrect; }
        }

        public ICommand CheckPasswordCommand { get; private set; }

        public string ErrorInfo
        {
            get { return _errorInfo; }
            protected set
            {
                _errorInfo = value;
                RaiseNotifyPropertyChanged("ErrorInfo");
            }
        }

        public bool AllowCheckPassword
        {
            get { return _tryTimes > 0; }
        }

        protected virtual void CheckPasswordHandler()
        {
            if (_isChecking)
            {
                return;
            }

            IsCorrect = false;
            ErrorInfo = string.Empty;
            _isChecking = true;

            if (!AllowCheckPassword)
            {
                _isChecking = false;
                return;
            }

            if (string.IsNullOrEmpty(InputPassword))
            {
                ErrorInfo = "请输入会员密码！";
            }
            else
            {
                _tryTimes--;
                if (InputPassword != _password)
                {
                    ErrorInfo = @"密码错误，请核对密码再次输入!";
                }
                else
                {
                    IsCorrect = true;
                }
            }

            _isChecking = false;
        }
    }
}
