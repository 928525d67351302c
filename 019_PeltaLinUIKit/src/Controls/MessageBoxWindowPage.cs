/*
 * Page shown as a message box with either an OK button or OK and Cancel buttons. Its two commands
 * record a DialogResult and close the hosting window. ConfigureWindowShortcutKeys binds Return to
 * OK and binds Escape according to the button kind given to the constructor. When the window
 * closes, OnWindowClosed settles the final DialogResult and calls the OnOk or OnCancel hook that
 * subclasses can override. Any button kind other than OK or OKCancel throws when the window
 * closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit.Util;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 消息窗体
    /// </summary>
    public class MessageBoxWindowPage : MessageBoxBaseWindowPage
    {
        #region Dependency Properties

        /// <summary>
        /// OKButtonCaption的依赖属性
        /// </summary>
        public static readonly DependencyProperty OKButtonCaptionProperty =
            DependencyProperty.Register("OKButtonCaption", typeof(string), typeof(MessageBoxWindowPage), new PropertyMetadata("确定"));

        /// <summary>
        /// CancelButtonCaption的依赖属性
        /// </summary>
        public static readonly DependencyProperty CancelButtonCaptionProperty =
            DependencyProperty.Register("CancelButtonCaption", typeof(string), typeof(MessageBoxWindowPage), new PropertyMetadata("取消"));

        #endregion

        #region Members

        /// <summary>
        /// 消息按钮类型
        /// </summary>
        private MessageBoxButton _messageBoxButton;

        /// <summary>
        /// 消息窗体默认构造方法，不可缺少
        /// </summary>
        /// <param name="messageBoxButton"></param>
        public MessageBoxWindowPage(MessageBoxButton messageBoxButton)
        {
            // The result is set before the window is closed, so OnWindowClosed already sees OK.
            // Without a hosting service only the result is recorded.
            OKCommand = new RelayCommand(() =>
            {
                DialogResult = MessageBoxResult.OK;

                NavigationWindowService?.CloseWindow();
            });

            AutomationProperties.SetAutomationId(this, nameof(MessageBoxWindowPage));

            CancelCommand = new RelayCommand(() =>
            {
                DialogResult = MessageBoxResult.Cancel;

                NavigationWindowService?.CloseWindow();
            });

            // Escape is bound in ConfigureWindowShortcutKeys instead, so it goes through a command
            // and always records a result.
            CloseWindowOnPressEscEnabled = false;

            _messageBoxButton = messageBoxButton;

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// OK操作Command
        /// </summary>
        public ICommand OKCommand { get; private set; }

        /// <summary>
        /// Cancel操作Command
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// OK按钮显示名
        /// </summary>
        public string OKButtonCaption
        {
            get { return (string)GetValue(OKButtonCaptionProperty); }
            set { SetValue(OKButtonCaptionProperty, value); }
        }

        /// <summary>
        /// Cancel按钮显示名
        /// </summary>
        public string CancelButtonCaption
        {
            get { return (string)GetValue(CancelButtonCaptionProperty); }
            set { SetValue(CancelButtonCaptionProperty, value); }
        }

        /// <summary>
        /// OK响应方法
        /// </summary>
        protected virtual void OnOk()
        {

        }

        /// <summary>
        /// Cancel响应方法
        /// </summary>
        protected virtual void OnCancel()
        {

        }

        /// <summary>
        /// 窗体加载完成时注册快捷键集合
        /// </summary>
        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            List<ShortcutKeyInfo> shortcutKeyInfos = new List<ShortcutKeyInfo>();

            // In an OK/Cancel box Escape cancels. In an OK-only box there is nothing to cancel, so
            // Escape runs OK. Other button kinds get no Escape binding.
            if (_messageBoxButton == MessageBoxButton.OKCancel)
            {
                shortcutKeyInfos.Add(new ShortcutKeyInfo(new KeyGesture(Key.Escape), () =>
                {
                    CommandExecutor.RunCommand(CancelCommand, null);
                }));
            }
            else if (_messageBoxButton == MessageBoxButton.OK)
            {
                shortcutKeyInfos.Add(new ShortcutKeyInfo(new KeyGesture(Key.Escape), () =>
                {
                    CommandExecutor.RunCommand(OKCommand, null);
                }));
            }


            // Return always runs the OK command, whatever the button kind.
            shortcutKeyInfos.Add(new ShortcutKeyInfo(new KeyGesture(Key.Return), () =>
            {
                CommandExecutor.RunCommand(OKCommand, null);

            }));

            return shortcutKeyInfos;
        }

        /// <summary>
        /// 窗体关闭事件处理
        /// </summary>
        protected internal override void OnWindowClosed()
        {
            // The base handling runs first. An OK/Cancel box that closes with no result, for
            // example through the window's close button, is turned into Cancel before OnCancel
            // runs.
            base.OnWindowClosed();

            if (_messageBoxButton == MessageBoxButton.OKCancel)
            {
                if (DialogResult == MessageBoxResult.OK)
                {
                    OnOk();
                }
                else if (DialogResult == MessageBoxResult.None)
                {
                    DialogResult = MessageBoxResult.Cancel;
                    OnCancel();
                }
                else if (DialogResult == MessageBoxResult.Cancel)
                {
                    OnCancel();
                }
            }
            else if (_messageBoxButton == MessageBoxButton.OK)
            {
                // An OK-only box always ends as OK, even if the cancel command had set Cancel.
                DialogResult = MessageBoxResult.OK;

                OnOk();
            }
            else
            {
                throw new System.NotImplementedException();
            }
        }
        #endregion

    }
}
