/*
 * Code-behind for the cashier login page. SetData supplies the view model; without it, both
 * auto-login and Enter login are skipped. On load, the page signals readiness to
 * DebuggerProcessLauncher. For Fresh or Standard industry versions it also wires the screen
 * keyboard to both login input boxes, restores the keyboard's visibility from a local system
 * setting, and saves that setting again whenever visibility changes. Finally it queues an
 * auto-login attempt on the dispatcher.
 */
using System.Windows;
using System.Windows.Input;
using PeltaLin.CashierManagerModule.ViewModels;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Security;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;

namespace PeltaLin.CashierManagerModule.Views
{
    /// <summary>
    /// CashierLoginPage.xaml 的交互逻辑
    /// </summary>
    public partial class CashierLoginPage : BasePage
    {
        private CashierLoginViewModel _cashierLoginViewModel;
        private readonly ISystemSettingRepository _systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        /// <summary>
        /// Remembers which keyboard instance has the IsVisibleChanged subscription, so that same
        /// instance can be unsubscribed even after the ScreenKeyboard property is cleared.
        /// </summary>
        private ScreenKeyboard _observedScreenKeyboard;
        /// <summary>
        /// Prevents the input-box buttons from being set up twice when the page loads more than
        /// once.
        /// </summary>
        private bool _isLoginKeyboardInitialized;

        public CashierLoginPage()
        {
            InitializeComponent();
        }
        public void SetData(CashierLoginViewModel cashierLoginViewModel)
        {
            this._cashierLoginViewModel = cashierLoginViewModel;
            DataContext = this._cashierLoginViewModel;
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();
            DebuggerProcessLauncher.NotifyCurrentProcessLifecycleEvent(DebuggerProcessLifecycleEvent.CashierLoginReady);

            // Other industry versions get no keyboard wiring, so their keyboard visibility is
            // neither restored nor saved.
            if (IsFreshOrRetailIndustry())
            {
                InitializeLoginKeyboard();
                AttachScreenKeyboard();
                // The handler is attached before the stored visibility is applied, so applying it
                // can raise IsVisibleChanged and write the same value back.
                ApplyKeyboardSetting();
            }

            // 启动时尝试自动登录
            if (_cashierLoginViewModel != null)
            {
                _cashierLoginViewModel.MessageController.SetOwner(this);
                // BeginInvoke queues the auto-login to run after the load handling returns, rather
                // than running it inside that handling.
                Dispatcher.BeginInvoke(new System.Action(() => _cashierLoginViewModel.TryAutoLogin()));
            }
        }

        protected override void OnPageUnloaded()
        {
            // The keyboard is unsubscribed before the base unload runs, because the base unload
            // clears the ScreenKeyboard property.
            DetachScreenKeyboard();
            base.OnPageUnloaded();
        }

        private void LoginKeyDownHandler(object sender, KeyEventArgs e)
        {
            // Checking CanExecute first keeps Enter from running the login command while the
            // command is disabled.
            if (e.Key == Key.Return && this._cashierLoginViewModel != null &&
                this._cashierLoginViewModel.LoginCommand.CanExecute(null))
            {
                this._cashierLoginViewModel.LoginCommand.Execute(null);
                e.Handled = true;
            }
        }

        internal void ShowScreenKeyboard(System.Windows.IInputElement inputElement)
        {
            // Focus moves to the box first so the keyboard's input goes there; if no keyboard is
            // set, only the focus changes.
            Keyboard.Focus(inputElement);
            SetScreenKeyboardVisibility(true);
        }

        private void InitializeLoginKeyboard()
        {
            if (this._isLoginKeyboardInitialized)
            {
                return;
            }

            InitializeLoginKeyboard(this.CashierPasswordLoginContent.KeyboardInputBox);
            InitializeLoginKeyboard(this.CashierPhoneLoginContent.KeyboardInputBox);
            this._isLoginKeyboardInitialized = true;
        }

        private void InitializeLoginKeyboard(TextBoxEx inputBox)
        {
            // FindResource throws when the key is missing from the resource lookup chain, and the
            // as-cast yields null if the resource is not a Style.
            var buttonStyle = inputBox.FindResource("LoginTextBoxKeyboardButtonStyle") as Style;
            // The input box's clear command is replaced, so its button opens the screen keyboard
            // for that box instead.
            inputBox.ClearCommand = new RelayCommand(() => ShowScreenKeyboard(inputBox));
            inputBox.SetValue(TextBoxBaseOptions.CustomButtonStyleProperty, buttonStyle);
        }

        private void AttachScreenKeyboard()
        {
            // Detaching first ensures that repeated loads never leave two subscriptions.
            DetachScreenKeyboard();
            this._observedScreenKeyboard = ScreenKeyboard;
            if (this._observedScreenKeyboard != null)
            {
                this._observedScreenKeyboard.IsVisibleChanged += ScreenKeyboardIsVisibleChangedHandler;
            }
        }

        private void DetachScreenKeyboard()
        {
            if (this._observedScreenKeyboard != null)
            {
                this._observedScreenKeyboard.IsVisibleChanged -= ScreenKeyboardIsVisibleChangedHandler;
                this._observedScreenKeyboard = null;
            }
        }

        private void ScreenKeyboardIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler reads the keyboard's current Visibility rather than the event value; if
            // no keyboard is set, this counts as hidden.
            var isScreenKeyboardVisible = IsScreenKeyboardVisible();

            // 可见状态变化时保存
            SaveKeyboardSetting(isScreenKeyboardVisible);
        }

        private void ApplyKeyboardSetting()
        {
            // A missing setting defaults to "0", so the keyboard starts hidden until it has been
            // shown once.
            var isScreenKeyboardVisible = _systemSettingRepository.GetValue(SystemSettingKey.LoginPageScreenKeyboardVisible, "0") == "1";
            SetScreenKeyboardVisibility(isScreenKeyboardVisible);
        }

        private void SetScreenKeyboardVisibility(bool isVisible)
        {
            if (ScreenKeyboard != null)
            {
                ScreenKeyboard.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void SaveKeyboardSetting(bool isVisible)
        {
            // The setting is stored as "1" or "0", matching the comparison made when it is read
            // back in ApplyKeyboardSetting.
            _systemSettingRepository.Set(
                SystemSettingKey.LoginPageScreenKeyboardVisible,
                isVisible ? "1" : "0",
                "登录界面屏幕键盘是否默认显示（客户端本地设置，不需要同步云端系统设置）");
        }

        private bool IsFreshOrRetailIndustry()
        {
            // The Standard version takes the same keyboard path as Fresh here.
            return PosClientContext.IndustryVersion == IndustryVersion.Fresh
                   || PosClientContext.IndustryVersion == IndustryVersion.Standard;
        }

        private bool IsScreenKeyboardVisible()
        {
            return ScreenKeyboard != null && ScreenKeyboard.Visibility == Visibility.Visible;
        }
    }
}
