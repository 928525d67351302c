using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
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
    /// password kept in the system settings.
    /// </summary>
    public class CashierLoginViewModel : Bindable
    {
        private const string Category = "PeltaLin.CashierManagerModule";

        private readonly IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();
        private readonly Action closeAction;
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
            if (cashier == null || !CheckCredential(cashier, out msg) || !CheckCashier(cashier, out msg))
            {
                ShowMessage(msg);
                return false;
            }
            if (!SignIn(cashier, out msg))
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
            msg = null;
            if (string.IsNullOrWhiteSpace(CashierNumber))
            {
                msg = "Key_请输入工号".Localize(Category, "请输入工号!");
                return null;
            }
            var cashier = ObjectsContainer.GetObject<ICashierRepository>().GetCashier(CashierNumber.Trim());
            if (cashier == null)
            {
                msg = string.Format("Key_Cashier_Not_Found".Localize(Category, "抱歉，您输入的工号{0}不存在！"), CashierNumber);
            }
            return cashier;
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
            if (string.IsNullOrEmpty(Password))
            {
                msg = "Key_请输入工号密码".Localize(Category, "请输入工号密码!");
                return false;
            }
            if (cashier.Password != Password)
            {
                Password = string.Empty;
                msg = string.Format("Key_Cashier_Password_Error".Localize(Category, "您输入的收银员{0}，密码错误！"), CashierNumber);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A disabled cashier, or one without front-end (till) rights, may not log in.
        /// </summary>
        private static bool CheckCashier(Cashier cashier, out string msg)
        {
            msg = null;
            if (cashier.Enable == 0)
            {
                msg = string.Format("Key_Cashier_Disabled".Localize(Category, "收银员{0}已被停用！"), cashier.JobNumber);
                return false;
            }
            if (cashier.AuthFrontend == 0)
            {
                msg = string.Format("Key_Cashier_No_Frontend_Auth".Localize(Category, "收银员{0}没有前台登录权限！"), cashier.JobNumber);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records the sign-in (a new cashier result) and binds to this till each VIP type the
        /// server says still needs a binding; a type that cannot be bound, or whose binding has
        /// expired, refuses the log-in. The bound types are released again at log-out (ModuleMain).
        /// </summary>
        private static bool SignIn(Cashier cashier, out string msg)
        {
            var cashierResult = new CashierResult
            {
                Id = UIdGenerator.CreateNew(),
                CashierUId = cashier.UId,
                LoginTime = DateTime.Now,
            };
            CashierSignInApiResult signInResult;
            var cashierServices = InstanceFactory.Current.GetInstance<ICashierServices>();
            if (!cashierServices.CashierSignIn(cashierResult, out msg, out signInResult, true))
            {
                return false;
            }

            var boundVipTypes = new List<int>();
            if (signInResult?.NeedBindVipTypes != null && signInResult.NeedBindVipTypes.Length > 0)
            {
                var vipUserServices = InstanceFactory.Current.GetInstance<IVipUserServices>();
                foreach (var vipType in signInResult.NeedBindVipTypes)
                {
                    var binding = vipUserServices.BindVipTypeTerminalDevice(new BindVipTypeTerminalDeviceRequestModel
                    {
                        account = SecurityContext.Account?.Account,
                        password = SecurityContext.Account?.Password,
                        vipType = vipType.ToString()
                    }, out msg);
                    if (binding == null || binding.expiredDateTime <= DateTime.Now)
                    {
                        if (string.IsNullOrEmpty(msg))
                        {
                            msg = "Key_VipType_Bind_Failed".Localize(Category, "当前账号的授权已用完或已过期，本设备无法登录！");
                        }
                        return false;
                    }
                    boundVipTypes.Add(vipType);
                }
            }
            cashier.LastLoginTime = cashierResult.LoginTime;
            Cashier.Current = cashier;
            SecurityContext.CasherSignBindDeviceVipTypes = boundVipTypes;
            msg = null;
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
