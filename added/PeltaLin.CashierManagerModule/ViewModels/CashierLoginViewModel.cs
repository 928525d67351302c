using System;
using PeltaLin.CashierManagerModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.SmsVerification;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CashierManagerModule.ViewModels
{
    /// <summary>
    /// The cashier's log-in page (CashierLoginPage with its password and phone-code views): checks
    /// the cashier number and password (or the code sent to the cashier's phone) against the local
    /// cashier list, signs the cashier in, binds the account's VIP types (the paid terminal
    /// licences) to this till and then closes the hosting MainPage. Auto log-in uses the number and
    /// password kept in the system settings. The rules themselves are CashierLoginService's; this
    /// view model holds the page's state and shows their messages.
    /// </summary>
    public class CashierLoginViewModel : Bindable
    {
        private const string Category = "PeltaLin.CashierManagerModule";

        private readonly IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        private readonly Action closeAction;
        private readonly CashierLoginService loginService = new CashierLoginService();
        private string cashierNumber;
        private string password;
        private string phoneVerificationCode;
        private bool usePhoneVerificationCodeLogin;
        private bool enableCashierPasswordLogin = true;
        private string sentVerificationCodeCashierNumber;

        public CashierLoginViewModel(Action closeAction)
        {
            this.closeAction = closeAction;
            LoginCommand = new ActionCommand(() => Login());
        }

        internal IMessageController MessageController
        {
            get { return messageController; }
        }

        public IViewCommand LoginCommand { get; private set; }

        public bool EnableSwitchIndustry { get; set; }
        public bool EnableOpenSystemLog { get; set; }
        public bool EnableOpenHangOverRecord { get; set; }
        public bool EnableAddBackOfficeShortcut { get; set; }

        /// <summary>
        /// True once a cashier has signed in; MainPage ends the program when it closes without it.
        /// </summary>
        public bool IsLogin { get; private set; }

        public bool IsBakingIndustry
        {
            get { return PosClientContext.IndustryVersion == IndustryVersion.Baking; }
        }

        public string CashierNumber
        {
            get { return cashierNumber; }
            set { RaiseNotifyPropertyChanged(ref cashierNumber, value); }
        }

        public string Password
        {
            get { return password; }
            set { RaiseNotifyPropertyChanged(ref password, value); }
        }

        public string PhoneVerificationCode
        {
            get { return phoneVerificationCode; }
            set { RaiseNotifyPropertyChanged(ref phoneVerificationCode, value); }
        }

        /// <summary>
        /// Which of the two views is shown: the phone-code view when true, the password view when
        /// false. Without password log-in the phone-code view stays.
        /// </summary>
        public bool UsePhoneVerificationCodeLogin
        {
            get { return usePhoneVerificationCodeLogin || !enableCashierPasswordLogin; }
            set { RaiseNotifyPropertyChanged(ref usePhoneVerificationCodeLogin, value); }
        }

        public bool EnableCashierPasswordLogin
        {
            get { return enableCashierPasswordLogin; }
            set
            {
                RaiseNotifyPropertyChanged(ref enableCashierPasswordLogin, value);
                RaiseNotifyPropertyChanged(nameof(UsePhoneVerificationCodeLogin));
            }
        }

        /// <summary>
        /// Logs in with the cashier number and password kept in the system settings when auto
        /// log-in is on ("1"); nothing happens otherwise or after a log-in.
        /// </summary>
        public void TryAutoLogin()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (IsLogin || !systemSettingRepository.EqualsValue(SystemSettingKey.AutoLogin, "1"))
            {
                return;
            }
            CashierNumber = systemSettingRepository.GetValue(SystemSettingKey.AutoLoginCashierNum);
            Password = systemSettingRepository.GetValue(SystemSettingKey.AutoLoginPassword);
            if (!string.IsNullOrEmpty(CashierNumber) && !string.IsNullOrEmpty(Password))
            {
                Login();
            }
        }

        /// <summary>
        /// Sends a log-in code to the phone of the cashier whose number is entered; false (with a
        /// message) when the number is missing or unknown, the cashier has no phone number, or the
        /// code could not be sent.
        /// </summary>
        public bool SendPhoneVerificationCode()
        {
            string msg;
            var cashier = FindCashier(out msg);
            if (cashier == null)
            {
                ShowMessage(msg);
                return false;
            }
            if (string.IsNullOrWhiteSpace(cashier.Tel))
            {
                ShowMessage(string.Format("Key_Cashier_No_Tel".Localize(Category, "收银员{0}未设置手机号，请使用密码登录！"), cashier.JobNumber));
                return false;
            }
            if (!CashierPhoneVerificationService.Current.SendCode(cashier.Tel, out msg))
            {
                ShowMessage(msg);
                return false;
            }
            sentVerificationCodeCashierNumber = cashier.JobNumber;
            return true;
        }

        /// <summary>
        /// Checks the entered credentials and signs the cashier in; on success the page is closed.
        /// </summary>
        internal bool Login()
        {
            string msg;
            var cashier = FindCashier(out msg);
            if (cashier == null || !CheckCredential(cashier, out msg))
            {
                ShowMessage(msg);
                return false;
            }
            if (!loginService.SignIn(cashier, out msg))
            {
                ShowMessage(msg);
                return false;
            }
            IsLogin = true;
            LoggerFactory.GetLogger().InfoAsync($"收银员登录：{cashier.JobNumber}");
            closeAction?.Invoke();
            return true;
        }

        private Cashier FindCashier(out string msg)
        {
            return loginService.FindCashier(CashierNumber, out msg);
        }

        private bool CheckCredential(Cashier cashier, out string msg)
        {
            msg = null;
            if (UsePhoneVerificationCodeLogin)
            {
                if (string.IsNullOrEmpty(PhoneVerificationCode))
                {
                    msg = "Key_请输入验证码".Localize(Category, "请输入验证码!");
                    return false;
                }
                // The code is valid only for the cashier it was sent to.
                if (sentVerificationCodeCashierNumber != cashier.JobNumber)
                {
                    msg = "Key_请先发送验证码".Localize(Category, "请先发送验证码!");
                    return false;
                }
                return CashierPhoneVerificationService.Current.VerifyCode(cashier.Tel, PhoneVerificationCode, out msg);
            }
            if (!loginService.CheckPassword(cashier, Password, out msg))
            {
                Password = string.Empty;
                return false;
            }
            return true;
        }

        private void ShowMessage(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                messageController.Alert(msg, "Key_提示".Localize(Category, "提示"));
            }
        }
    }
}
