/*
 * Sends and checks an SMS verification code off the UI thread, leaving the actual work to three
 * abstract hooks that a subclass supplies. Each public method sets a busy flag and runs its hook
 * on a task. The task's continuation then moves to the WPF dispatcher, where it sets ErrorInfo,
 * IsCorrect or the busy flag and calls the optional callback. After a successful send, further
 * sends are refused for IntervalTime seconds.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using PeltaLin.Core;

namespace PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput
{
    public abstract class CheckSMSVerificationCodeViewModel : Bindable
    {

        #region Private Fields

        bool _isChecking;
        string _inputSMSVerificationCode;
        bool _isCorrect;
        string _errorInfo;

        /// <summary>
        /// Written on the worker thread, and only after a successful send; while it is null,
        /// sending is never throttled.
        /// </summary>
        DateTime? _lastSendSMSVerificationCodeTime = null;


        bool _isSending;

        public int IntervalTime { get; } = 120;

        #endregion

        #region 构造函数

        internal CheckSMSVerificationCodeViewModel()
        {
        }

        #endregion

        public bool IsChecking
        {
            get { return _isChecking; }
            private set
            {
                _isChecking = value; RaiseNotifyPropertyChanged("IsChecking");
            }
        }
        public string InputSMSVerificationCode
        {
            get { return _inputSMSVerificationCode; }
            set
            {
                _inputSMSVerificationCode = value;
                RaiseNotifyPropertyChanged("InputSMSVerificationCode");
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
        public string ErrorInfo
        {
            get { return _errorInfo; }
            private set
            {
                _errorInfo = value;
                RaiseNotifyPropertyChanged("ErrorInfo");
            }
        }

        public void CheckSMSVerificationCodeAsync(Action<bool> onCompletedCallback = null)
        {
            // A call made while a check is still running returns at once without invoking its
            // callback.
            if (IsChecking)
            {
                return;
            }

            IsChecking = true;
            IsCorrect = false;
            ErrorInfo = String.Empty;

            string msg = "";
            // An empty code fails on the calling thread, and the callback is given false before
            // the method returns.
            if (string.IsNullOrEmpty(InputSMSVerificationCode))
            {
                ErrorInfo = "请输入短信验证码";
                if (onCompletedCallback != null)
                    onCompletedCallback(false);
                IsChecking = false;
                return;
            }

            bool result = false;
            // result and msg are shared with the continuation, which runs however the task ends;
            // if the hook throws, result stays false and the failure path shows whatever msg last
            // held.
            Task.Factory.StartNew(() =>
            {
                result = this.CheckSMSVerificationCodeCore(InputSMSVerificationCode, out msg);
            })
            .ContinueWith((task) =>
            {
                // Invoke waits until the UI thread has applied the results, so the bound
                // properties only ever change on that thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (!result)
                    {
                        ErrorInfo = msg;
                        if (onCompletedCallback != null)
                            onCompletedCallback(false);

                    }
                    else
                    {
                        ErrorInfo = "";
                        IsCorrect = true;
                        if (onCompletedCallback != null)
                            onCompletedCallback(true);
                    }

                    // Cleared after the callback, so a check started from inside the callback is
                    // ignored.
                    IsChecking = false;
                }));
            });

        }

        public void SendSMSVerificationCodeAsync(Action<bool> onCompletedCallback = null)
        {

            // Example: with IntervalTime 120, a send 90 seconds after the last success sets an
            // error and returns, while one 121 seconds after goes ahead; this path never calls the
            // callback.
            if (_lastSendSMSVerificationCodeTime != null &&
                DateTime.Now - _lastSendSMSVerificationCodeTime <= TimeSpan.FromSeconds(this.IntervalTime))
            {
                ErrorInfo = "发送短信验证码间隔的时间太短";
                return;
            }

            // A second call made during a send returns without calling its callback.
            if (_isSending)
            {
                return;
            }

            _isSending = true;

            string msg = "";

            bool result = false;
            Task.Factory.StartNew(() =>
            {
                // If the pre-send check fails, its msg becomes ErrorInfo and the send hook is
                // never called.
                if (this.CheckBeforeSendSMSVerificationCode(out msg))
                {
                    result = this.SendSMSVerificationCodeCore(out msg);
                    if (result)
                    {
                        _lastSendSMSVerificationCodeTime = DateTime.Now;
                    }
                }
            })
            .ContinueWith((task) =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (!result)
                    {
                        ErrorInfo = msg;
                        if (onCompletedCallback != null)
                            onCompletedCallback(false);

                    }
                    else
                    {
                        ErrorInfo = "";
                        if (onCompletedCallback != null)
                            onCompletedCallback(true);
                    }

                    _isSending = false;
                }));


            });
        }

        protected abstract bool CheckSMSVerificationCodeCore(string inputSMSVerificationCode, out string msg);

        protected abstract bool SendSMSVerificationCodeCore(out string msg);

        protected abstract bool CheckBeforeSendSMSVerificationCode(out string msg);

    }
}
