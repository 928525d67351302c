/*
 * Checks a typed password against one fixed at construction, for binding from a view. The view
 * sets InputPassword and runs CheckPasswordCommand; the handler clears the last result, then
 * reports an empty entry, reports a mismatch or sets IsCorrect, using up one try from a counter
 * that AllowCheckPassword reads.
 */
using System;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput
{
    public class CheckPasswordViewModel : Bindable
    {
        /// <summary>
        /// At int.MaxValue, AllowCheckPassword stays true until that many nonempty attempts have
        /// been made.
        /// </summary>
        const int MAX_NUMBER_OF_PASSWORD_ERRORS = int.MaxValue;
        int _tryTimes = MAX_NUMBER_OF_PASSWORD_ERRORS;

        string _inputPassword;
        bool _isCorrect;
        string _errorInfo;


        bool _isChecking;
        string _password;

        /// <summary>
        /// A null or empty password throws, so the stored value is never empty.
        /// </summary>
        internal CheckPasswordViewModel(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException(@"不允许密码为空");
            }

            this._password = password;
            this.CheckPasswordCommand = new ActionCommand(CheckPasswordHandler);
        }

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
            private set
            {
                _isCorrect = value;
                RaiseNotifyPropertyChanged("IsCorrect");
            }
        }


        public ICommand CheckPasswordCommand { get; private set; }

        public string ErrorInfo
        {
            get { return _errorInfo; }
            private set
            {
                _errorInfo = value;
                RaiseNotifyPropertyChanged("ErrorInfo");
            }
        }


        public bool AllowCheckPassword
        {
            get { return _tryTimes > 0; }
        }

        private void CheckPasswordHandler()
        {

            if (_isChecking)
            {
                return;
            }

            // These are cleared before any early return, so a refused or empty attempt never
            // leaves an earlier success showing.
            IsCorrect = false;
            ErrorInfo = String.Empty;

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
                // Only nonempty entries use up a try; an empty one just gets the prompt above.
                _tryTimes--;

                // Strings are compared ordinally, so case and spaces must match exactly.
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
