/*
 * Drives a member-verification dialog that confirms a customer by typed password, SMS code or
 * scanned dynamic barcode, with the available routes chosen by the validation type. Each route
 * clears ErrorInfo, runs its check and sets IsSuccessful only when the check passes, so the caller
 * reads IsSuccessful after a command or callback finishes. A code must be sent before it can be
 * checked, because sending stores the uid that the later check passes to the customer service.
 * Both SMS operations call the service on a pool task and apply the outcome on the WPF dispatcher,
 * with IsChecking and _isSending blocking overlapping runs.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PeltaLin.CustomerModule.CustomerSelector {
    /// <summary>
    /// Route visibility follows ValidateType: 0 offers all three (password only when one is
    /// stored), 1 only SMS, 2 only barcode, 3 SMS and barcode; any other value offers none.
    /// </summary>
    public class CustomerValidateViewModel : Bindable {
        /// <summary>
        /// Minimum seconds between SMS sends; a resend 90 seconds after the last successful send is
        /// refused, one 121 seconds after goes through.
        /// </summary>
        public int IntervalTime { get; } = 120;
        Customer _customer = null;
        int ValidateType = 0;
        private ICustomerServices _customerServices = ObjectsContainer.GetObject<ICustomerServices>();
        /// <summary>
        /// The stored password is copied here, so later checks compare against this snapshot; c
        /// must not be null because its Password is read at once.
        /// </summary>
        internal CustomerValidateViewModel(Customer c, int validateType) {
            _password = c.Password;
            _customer = c;
            ValidateType = validateType;
            CheckPasswordCommand = new ActionCommand(this.CheckPasswordHandler);
            CheckCustomerCommand = new ActionCommand(this.CheckCustomer);
        }

        #region 基本属性
        /// <summary>
        /// Cleared at the start of each check and set only by a passing one, so it reflects the
        /// latest attempt.
        /// </summary>
        public bool IsSuccessful { get; private set; } = false;
        #endregion 基本属性

        #region 账户密码
        const int MAX_NUMBER_OF_PASSWORD_ERRORS = int.MaxValue;
        private string _inputPassword = null;
        /// <summary>
        /// 输入密码
        /// </summary>
        public string InputPassword {
            get { return _inputPassword; }
            set {
                _inputPassword = value;
                this.RaiseNotifyPropertyChanged("InputPassword");
            }
        }

        private bool _isPasswordCorrect = false;
        public bool IsPasswordCorrect {
            get { return _isPasswordCorrect; }
            private set {
                _isPasswordCorrect = value;
                this.RaiseNotifyPropertyChanged("IsPasswordCorrect");
            }
        }

        string _password = null;
        /// <summary>
        /// Remaining attempts; each non-empty password submission consumes one, and
        /// AllowCheckPassword turns false at zero.
        /// </summary>
        int _tryTimes = MAX_NUMBER_OF_PASSWORD_ERRORS;
        public ActionCommand CheckPasswordCommand { get; private set; }
        /// <summary>
        /// Password entry is offered only for type 0 with a non-empty stored password.
        /// </summary>
        public bool HasPassword { get { return !string.IsNullOrEmpty(this._password) && this.ValidateType == 0; } }

        public bool AllowCheckPassword { get { return this._tryTimes > 0; } }
        /// <summary>
        /// Reentry is blocked through the _isChecking field, written directly here, so no
        /// IsChecking change notification is raised.
        /// </summary>
        private void CheckPasswordHandler() {
            if (this._isChecking)
                return;
            IsPasswordCorrect = false;
            IsSuccessful = false;
            this.ErrorInfo = string.Empty;
            this._isChecking = true;
            // With no attempts left the handler returns silently after the result flags were
            // already cleared.
            if (!AllowCheckPassword) {
                this._isChecking = false;
                return;
            }
            // Empty input only sets a prompt and does not consume an attempt.
            if (string.IsNullOrEmpty(this.InputPassword)) {
                this.ErrorInfo = "请输入会员密码！";
            }
            else {
                this._tryTimes--;
                if (this.InputPassword != this._password) {
                    this.ErrorInfo = "密码错误，请核对密码再次输入";
                    IsPasswordCorrect = true;
                    // Clearing the input on a mismatch forces a fresh entry.
                    this.InputPassword = string.Empty;
                }
                else {
                    IsSuccessful = true;
                }
            }
            this._isChecking = false;
        }
        #endregion

        #region 短信验证

        /// <summary>
        /// SMS route appears for types 0, 1 and 3.
        /// </summary>
        public bool HasTel { get { return this.ValidateType == 0 || this.ValidateType == 1 || this.ValidateType == 3; } }
        private string _inputSMSVerificationCode = null;
        /// <summary>
        /// 短信验证码
        /// </summary>
        public string InputSMSVerificationCode {
            get { return _inputSMSVerificationCode; }
            set {
                _inputSMSVerificationCode = value;
                this.RaiseNotifyPropertyChanged("InputSMSVerificationCode");
            }
        }

        private bool _isCorrect;
        public bool IsCorrect {
            get { return _isCorrect; }
            private set {
                _isCorrect = value;
                this.RaiseNotifyPropertyChanged("IsCorrect");
            }
        }

        /// <summary>
        /// 开启线程进行验证
        /// </summary>
        public void CheckSMSVerificationCodeAsync(Action<bool> onCompletedCallback = null) {
            // The busy flag stays true until the dispatcher continuation or the empty-input branch
            // below clears it.
            if (this.IsChecking == true)
                return;
            this.IsChecking = true;
            this.IsCorrect = false;
            this.IsSuccessful = false;
            this.ErrorInfo = string.Empty;
            string msg = "";
            // Empty input is rejected synchronously: the callback receives false before any task
            // starts.
            if (string.IsNullOrEmpty(this.InputSMSVerificationCode)) {
                this.ErrorInfo = "请输入短信验证码";
                onCompletedCallback?.Invoke(false);
                this.IsChecking = false;
                return;
            }
            bool result = false;
            // The service check runs on a pool thread, writing the captured result and msg;
            // ContinueWith runs after the task ends even if it throws, in which case result stays
            // false and the callback gets false.
            Task.Factory.StartNew(() => result = CheckSMSVerificationCodeCore(this.InputSMSVerificationCode, out msg)).ContinueWith(task => {
                // Marshals to the UI thread so bound properties and the callback update there;
                // Invoke blocks the continuation until done.
                Application.Current.Dispatcher.Invoke((Action)(() => {
                    if (result == false) {
                        ErrorInfo = msg;
                        onCompletedCallback?.Invoke(false);
                    }
                    else {
                        ErrorInfo = "";
                        this.IsCorrect = true;
                        this.IsSuccessful = true;
                        onCompletedCallback?.Invoke(true);
                    }
                    this.IsChecking = false;
                }));
            });
        }
        /// <summary>
        /// 上次发送验证码的时间
        /// </summary>
        private DateTime? _lastSendSMSVerificationCodeTime = null;
        /// <summary>
        /// 短信验证的Uid
        /// </summary>
        private long _consumeSmsUid = 0;
        /// <summary>
        /// 验证验证码
        /// </summary>
        private bool CheckSMSVerificationCodeCore(string inputSMSVerificationCode, out string msg) {
            msg = "";
            // No service call is made without a customer uid or before SendSMSVerificationCodeCore
            // has assigned _consumeSmsUid.
            if (this._customer.UId == 0) {
                msg = "会员信息为空";
                return false;
            }
            if (this._consumeSmsUid == 0) {
                msg = "请先发送验证码";
                return false;
            }
            // The service judges the code against the customer and send uids and supplies msg on
            // failure.
            if (!this._customerServices.CheckConsumeSmsValidateCode(this._customer.UId, this._consumeSmsUid, inputSMSVerificationCode, out msg)) {
                return false;
            }
            return true;
        }

        private bool _isSending = false;
        /// <summary>
        /// 发送验证码
        /// </summary>
        public void SendSMSVerificationCodeAsync(Action<bool> onCompletedCallback = null) {
            // Measured from the last successful send only, and checked before the _isSending
            // guard.
            if (this._lastSendSMSVerificationCodeTime.HasValue) {
                var intervalTime = DateTime.Now - this._lastSendSMSVerificationCodeTime;
                if (intervalTime <= TimeSpan.FromSeconds(IntervalTime)) {
                    this.ErrorInfo = "发送短信验证码间隔的时间太短";
                    return;
                }
            }
            if (this._isSending)
                return;
            this._isSending = true;
            string msg = "";
            bool result = false;
            Task.Factory.StartNew(() => {
                // When this check fails, result stays false and msg carries its reason for the
                // callback.
                if (CheckBeforeSendSMSVerificationCode(out msg)) {
                    result = SendSMSVerificationCodeCore(out msg);
                    if (result) {
                        // Only a successful send starts the throttle window; this timestamp is
                        // written on the pool thread.
                        this._lastSendSMSVerificationCodeTime = DateTime.Now;
                    }
                }
            }).ContinueWith(task => {
                Application.Current.Dispatcher.Invoke((Action)(() => {
                    if (result == false)
                    {
                        this.ErrorInfo = msg;
                        onCompletedCallback?.Invoke(false);
                    }
                    else
                    {
                        this.ErrorInfo = "";
                        onCompletedCallback?.Invoke(true);
                    }
                    // Cleared inside the dispatcher call, so another send is accepted only after
                    // this outcome is shown.
                    _isSending = false;
                }));
            });
        }

        private bool SendSMSVerificationCodeCore(out string msg) {
            msg = "";
            // 检查是否允许发送短信验证
            if (!CheckBeforeSendSMSVerificationCode(out msg)) {
                return false;
            }
            // A new uid per send ties a later check to the newest request; it is stored before the
            // service call, so it stays set even if the send fails.
            this._consumeSmsUid = UIdGenerator.CreateNew();
            if (!this._customerServices.SendConsumeSmsValidateCode(this._customer.UId, this._consumeSmsUid, out msg)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查是否允许发送短信验证
        /// </summary>
        private bool CheckBeforeSendSMSVerificationCode(out string msg) {
            msg = "";
            // Sending requires a customer uid and a phone number.
            if (this._customer.UId == 0) {
                msg = "会员信息为空";
                return false;
            }
            if (string.IsNullOrEmpty(this._customer.Tel)) {
                msg = "电话号码为空 ，无法发送短信";
                return false;
            }
            return true;
        }
        #endregion

        #region 动态二维码

        /// <summary>
        /// Barcode route appears for types 0, 2 and 3.
        /// </summary>
        public bool HasNumber { get { return this.ValidateType == 0 || this.ValidateType == 2 || this.ValidateType == 3; } }
        private string customerNumber;

        /// <summary>
        /// 输入的动态二维码 
        /// </summary>
        public string CustomerNumber {
            get { return customerNumber; }
            set {
                customerNumber = value;
                this.RaiseNotifyPropertyChanged("CustomerNumber");
            }
        }

        /// <summary>
        /// 确认是否该会员动态二维码
        /// </summary>
        public ActionCommand CheckCustomerCommand { get; private set; }
        /// <summary>
        /// Passes only when the unanchored pattern finds two zeros, sixteen digits and two zeros
        /// anywhere in the input and the lookup returns a customer with the same uid; a well-formed
        /// scan that resolves to another member still fails.
        /// </summary>
        private void CheckCustomer()
        {
            this.ErrorInfo = string.Empty;
            if (!string.IsNullOrEmpty(this.CustomerNumber) && System.Text.RegularExpressions.Regex.IsMatch(this.CustomerNumber, @"00[0-9]{16}00")) {
                var customer = doSearchCustomerForIC();
                // A missing customer yields a null uid, which never equals the member's uid, so it
                // falls through to the failure message.
                if (customer?.UId == this._customer.UId) {
                    IsSuccessful = true;
                    return;
                }
            }
            this.ErrorInfo = "验证失败，请重新扫描会员动态二维码";
            IsSuccessful = false;
        }

        /// <summary>
        /// 动态条码查询
        /// </summary>
        private Customer doSearchCustomerForIC() {
            Customer customer = null;
            // The lambda returns true only for a found customer with a positive uid; that customer
            // is returned only when Lock reports true, otherwise null.
            if (WaitingWorkerThread.Lock("查询会员", "系统正在进行会员查询，请稍后...", () => {
                string errorInfo = "";
                // The scanned text is converted with StringHelper.ToDBC before querying, and only
                // the first result is used.
                var barId = StringHelper.ToDBC(this.CustomerNumber);
                var customerQueryResult = CustomerManagerEx.QueryCustomer(SecurityContext.Account, barId, out errorInfo, false);//查询人员
                if (customerQueryResult != null && customerQueryResult.result != null)
                {
                    customer = customerQueryResult.result.FirstOrDefault();
                }
                if (customer != null && customer.UId > 0)
                {
                    return true;
                }
                return false;
            }, 0, false, true)) {
                return customer;
            }
            return null;
        }
        #endregion

        #region 检查信息

        private string _errorInfo;
        /// <summary>
        /// Private setter: only this class reports errors, each check clearing it first.
        /// </summary>
        public string ErrorInfo {
            get { return _errorInfo; }
            private set {
                _errorInfo = value;
                this.RaiseNotifyPropertyChanged("ErrorInfo");
            }
        }

        private bool _isChecking;
        /// <summary>
        /// 检查信息
        /// </summary>
        public bool IsChecking {
            get { return _isChecking; }
            private set {
                _isChecking = value;
                this.RaiseNotifyPropertyChanged("IsChecking");
            }
        }
        #endregion
    }
}
