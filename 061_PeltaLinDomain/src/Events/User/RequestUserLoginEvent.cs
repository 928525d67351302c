/*
 * Declares the user login request event and its arguments. The arguments record whether a user has
 * logged in before, an optional industry version for this login and a default one for
 * registration, which starts as Retail. They also point to a LoginViewSettings object. Those
 * settings hold six nullable switches, one for each login-screen button or login method. Every
 * setter raises PropertyChanged with the property's name, so a bound view updates when a switch
 * changes.
 */
using PeltaLin.Domain.Objects;
using System.ComponentModel;
using System.Windows;

namespace PeltaLin.Domain.Events.User
{

    /// <summary>
    /// 请求用户登录
    /// </summary>
    public class RequestUserLoginEvent : BaseEvent<RequestUserLoginEventArgs>
    {


    }

    /// <summary>
    /// 请求用户登录事件参数
    /// </summary>
    public class RequestUserLoginEventArgs
    {
        /// <summary>
        /// 是否已登录过用户，用于控制自动登录判断
        /// </summary>
        public bool HasUserLogin { get; set;  }
        /// <summary>
        /// 请求登录时使用的行业类型
        /// </summary>
        public IndustryVersion? RequestLoginIndustryVersion { get; set; } = default;

        /// <summary>
        /// 默认注册账户时开启的行业类型
        /// </summary>
        public IndustryVersion DefaultRegisterIndustryVersion { get; set; } = IndustryVersion.Retail;
        /// <summary>
        /// 登录界面设置参数
        /// </summary>
        public LoginViewSettings LoginViewSettings { get; set; }
    }

    /// <summary>
    /// 可选择显示的功能按钮列表
    /// </summary>
    public class LoginViewSettings : INotifyPropertyChanged
    {
        
        /// <summary>
        /// Every switch in this class is a bool?, so null is a third state besides on and off.
        /// </summary>
        private bool? _enableUserRegister;
        /// <summary>
        /// 是否显示注册（新用户）按钮
        /// </summary>
        public bool? EnableUserRegister
        {
            get => _enableUserRegister;
            // Raises the event on every assignment, even when the value does not change. The name
            // is a string literal and has to match the property name, or bindings listening for it
            // will not update.
            set { _enableUserRegister = value;RaisePropertyChanged("EnableUserRegister"); }
        }
        private bool? _enableDemoAccount;
        /// <summary>
        /// 是否显示试用账户（免费试用）按钮
        /// </summary>
        public bool? EnableDemoAccount
        {
            get => _enableDemoAccount;
            set { _enableDemoAccount = value;RaisePropertyChanged("EnableDemoAccount"); }
        }
        private bool? _enableCashierAccountLogin;
        /// <summary>
        /// 是否显示快捷登录按钮
        /// </summary>
        public bool? EnableCashierAccountLogin
        {
            get => _enableCashierAccountLogin;
            set { _enableCashierAccountLogin = value;RaisePropertyChanged("EnableCashierAccountLogin"); }
        }
        private bool? _enableContactCustomerService;
        /// <summary>
        /// 显示联系客服按钮
        /// </summary>
        public bool? EnableContactCustomerService
        {
            get => _enableContactCustomerService;
            set { _enableContactCustomerService = value;RaisePropertyChanged("EnableContactCustomerService"); }
        }
        private bool? _enableCashierPasswordLogin;
        /// <summary>
        /// 是否允许收银员工号密码登录
        /// </summary>
        public bool? EnableCashierPasswordLogin
        {
            get => _enableCashierPasswordLogin;
            set { _enableCashierPasswordLogin = value;RaisePropertyChanged("EnableCashierPasswordLogin"); }
        }
        private bool? _enableCashierPhoneLogin;
        /// <summary>
        /// 是否允许收银员手机号登录
        /// </summary>
        public bool? EnableCashierPhoneLogin
        {
            get => _enableCashierPhoneLogin;
            set { _enableCashierPhoneLogin = value;RaisePropertyChanged("EnableCashierPhoneLogin"); }
        }


        /// <summary>
        /// 属性变更事件
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by all six setters; renaming a property means changing its literal here too.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
