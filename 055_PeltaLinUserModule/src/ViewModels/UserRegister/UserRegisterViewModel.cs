/*
 * Backs the first registration step, where the user enters account, password and phone;
 * RegisterCommand is enabled only once all three are non-empty. Running the command calls Submit,
 * which validates the fields in order and builds a UserRegesterRequestModel. The model holds a
 * random-prefixed Base64 form of the password, a store name and email derived from the phone, the
 * default industry, and an address taken from a new UserInfoEditorViewModel.
 * UserViewController.Current is told when registration starts, fails or succeeds. On success it
 * receives that editor view model, which keeps the typed password for the follow-up profile edit.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UserModule.ViewModels.UserRegister
{
    public class UserRegisterViewModel:Bindable
    {
        internal IMessageController MessageController { get; private set; }
            = ObjectsContainer.GetObject<IMessageController>(false);
        private string account;
        private string password;
        private string tel;
        private bool isRegistering;

        public UserRegisterViewModel()
        {
            // Can-execute predicate only checks for non-empty input; the real rules are applied
            // when Submit runs.
            RegisterCommand = new ActionCommand(() => {
                if (!string.IsNullOrEmpty(Account) && !string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(Tel))
                {
                    return true;
                }
                return false;
            }, Submit);
        }

        public string Account
        {
            get { return account; }
            set
            {
                account = value;
                RaiseNotifyPropertyChanged("Account");
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaiseNotifyPropertyChanged("Account");
            }
        }

        public string Tel
        {
            get { return tel; }
            set
            {
                tel = value;
            }
        }

        public bool IsRegistering
        {
            get { return isRegistering; }
            set
            {
                isRegistering = value;
                RaiseNotifyPropertyChanged("IsRegistering");
            }
        }

        public IndustryVersion DefaultIndustryVersion { get; set; }

        public ICommand RegisterCommand { get; private set; }

        internal static bool IsAccountName(string value)
        {
            bool result = false;
            // 判断是否为null或空字符串
            if (!string.IsNullOrEmpty(value))
            {
                // Accepts 6 to 32 word characters: "shop_01" passes and "abc" fails.
                Regex regex = new Regex(@"^\w{6,32}$");
                result = regex.IsMatch(value);
            }
            return result;
        }

        internal static bool IsAccountPwd(string value)
        {
            bool result = false;
            // 判断是否为null或空字符串
            if (!string.IsNullOrEmpty(value))
            {
                // The two lookaheads reject all-digit and all-letter strings, so "abc123" passes
                // while "123456" and "abcdef" fail. Only letters and digits are allowed, 6 to 16
                // of them.
                Regex regex = new Regex(@"^(?![0-9]+$)(?![a-zA-Z]+$)[0-9A-Za-z]{6,16}$");
                result = regex.IsMatch(value);
            }
            return result;
        }
        /// <summary>
        /// 是否是手机号(固话)
        /// </summary>
        internal static bool IsTel(string value)
        {
            bool result = false;
            // 判断是否为null或空字符串
            if (!string.IsNullOrEmpty(value))
            {
                // The mobile pattern is one character from the class [1,0] followed by 9 or 10
                // digits, so "13800001111" matches. The landline pattern allows optional country
                // and area prefixes, then 7 or 8 digits, then an optional extension of three or
                // more digits, so "010-12345678-123" matches. The landline pattern is tried only
                // if the mobile pattern fails.
                string mobile = @"^[1,0][0-9]{9,10}$";
                string phone = @"^(([0\+]\d{2,3}-)?(0\d{2,3})-)?(\d{7,8})(-(\d{3,}))?$";
                Regex regex = new Regex(mobile);
                result = regex.IsMatch(value);
                if(!result)
                {
                    Regex regex2 = new Regex(phone);
                    result = regex2.IsMatch(value);
                }
            }
            return result;
        }

        //初始字符参数
        private static char[] constant =
                {
                  '0','1','2','3','4','5','6','7','8','9',
                  'A','B','C','D','E','F','G','H','I','J','K','L','M','N','O','P','Q','R','S','T','U','V','W','X','Y','Z'
                };

        private bool IsValidate(out string msg)
        {
            // Rules are checked in this order, and the first failure sets msg; on success msg is
            // empty.
            bool ret = false;
            if (string.IsNullOrEmpty(Account))
            {
                msg = "请输入账号！".Localize();
            }
            else if (!IsAccountName(Account))
            {
                msg = "账号为6到32位，由数字、字母、下划线组成！".Localize();
            }
            else if (string.IsNullOrEmpty(Password))
            {
                msg = "请输入密码！".Localize();
            }
            else if (!IsAccountPwd(Password))
            {
                msg = "密码过于简单，请尝试“字母+数字”的组合,密码长度应为6〜32个字符！".Localize();
            }
            else if(Password.Length < 6)
            {
                msg = "输入密码不能小于 6 位数！".Localize();
            }
            else if(Password.IndexOf("\\") >= 0 || Password.IndexOf("/") >= 0)
            {
                msg = "密码不能包含“\\”和“/”字符！".Localize();
            }
            else if (string.IsNullOrEmpty(Tel))
            {
                msg = "请输入手机号！".Localize();
            }
            else if (!IsTel(Tel))
            {
                msg = "为了保障您的账号安全，请输入正确的手机号或固定电话！".Localize();
            }
            else
            {
                msg = string.Empty;
                ret = true;
            }
            return ret;
        }

        public static string CustomEncrypt(string Data)              //本机加密字符串
        {
            // Returns 10 random characters followed by the Base64 of the Encoding.Default bytes of
            // another 10 random characters plus Data. For a six-character ASCII Data that is 16
            // bytes, which gives 24 Base64 characters and 34 characters in total.
            string sRandom = GenerateRandom(10);
            string sCryptKey = GenerateRandom(10);
            return string.Format("{0}{1}", sRandom, Convert.ToBase64String(Encoding.Default.GetBytes(string.Format("{0}{1}", sCryptKey, Data))));
        }
        private static string GenerateRandom(int Length)            //获取长度为Length的随机
        {
            // Each character is drawn from the 36 digits and upper-case letters in constant. The
            // 62 here is only the builder's starting capacity.
            StringBuilder newRandom = new StringBuilder(62);
            Random rd = new Random();
            for (int i = 0; i < Length; i++)
            {
                newRandom.Append(constant[rd.Next(constant.Length)]);
            }
            return newRandom.ToString();
        }

        private void Submit()
        {
            string msg;
            if(!IsValidate(out msg))
            {
                MessageController.Alert(msg, "提示".Localize());
                return;
            }
            var registerModel = new UserRegesterRequestModel();
            registerModel.Account = Account;
            registerModel.encryptPassword = CustomEncrypt(Password);
            // Company and email are derived from the phone, so tel "13800001111" gives company
            // "13800001111_store" and an address at a fixed mail domain.
            // UserInfoEditorViewModel.Submit later overwrites both.
            registerModel.tel = tel;
            registerModel.source = PosClientContext.ApplicationFullVersion;
            registerModel.company = tel + "_store";
            registerModel.email = tel + "@139.com";
            registerModel.industry = DefaultIndustryVersion.GetDescription();
            registerModel.sn = PosClientContext.DeviceId;
            // Creating the editor view model runs its DataInit. FormatAddress therefore returns
            // the first province and first city followed by "x", since Address is still blank.
            var storeViewModel = new UserInfoEditorViewModel(registerModel);
            storeViewModel.Password = Password;
            storeViewModel.IndustryVersion = DefaultIndustryVersion;

            registerModel.address = storeViewModel.FormatAddress();

            var services = InstanceFactory.GetObject<IOwnerServices>();
            // OnRegistering fires before the service call, and one of OnRegisterFailed or
            // OnRegisterSuccess follows. When Current is null these notifications are skipped, but
            // registration still runs.
            UserViewController.Current?.OnRegistering();
            if (!services.Register(registerModel, out msg))
            {
                MessageController.Alert(msg, "提示".Localize());
                UserViewController.Current?.OnRegisterFailed();
                return;
            }
            // Hands over the editor view model with Password and IndustryVersion already set, so
            // the second step can submit the profile edit.
            UserViewController.Current?.OnRegisterSuccess(storeViewModel);
        }
    }
}
