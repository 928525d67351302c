/*
 * A dialog view model for entering or checking a text value, such as a password, whose window is
 * reached through windowService. Confirm depends on ValidType: validatePassword runs CheckValid
 * and closes with DialogResult true only when it passes, and every other type closes with true at
 * once. Close has one exception: a validatePassword dialog with a non-empty ValidatePwd and
 * IsAllowClose false stays open, and the shell's ToggleDesktop is invoked instead. Messages go
 * through the window service while its window is open, and otherwise through a standalone
 * MessageBox.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Reflection;

namespace PeltaLin.CommonModule.ViewModels
{
    public class EditDomainViewModel : Bindable
    {
        private string password;
        private string getText;
        private string confirmText;
        private bool isKeyboard;
        private string textMask;
        private EditDomainValidEnum validType;
        private bool isShowKeyBoard;

        public int MaxLength { get; set; } = 200;

        /// <summary>
        /// Seeds the keyboard flags from GlobalProperty.IsKeyboard, which the IsKeyboard setter
        /// writes straight back. The on-screen keyboard starts shown exactly when keyboard mode is
        /// on.
        /// </summary>
        public EditDomainViewModel()
        {
            this.IsKeyboard = GlobalProperty.IsKeyboard;
            this.IsShowKeyBoard = this.IsKeyboard;
        }

        /// <summary>
        /// Close, Confirm and the message overloads reach the window only through this service.
        /// While it is null, Close and Confirm do nothing and messages fall back to MessageBox.
        /// </summary>
        public INavigationWindowService windowService { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 提示
        /// </summary>
        public string Prompts { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                this.RaiseNotifyPropertyChanged("Password");
            }
        }

        /// <summary>
        /// 获取文本
        /// </summary>
        public string GetText
        {
            get { return getText; }
            set
            {
                getText = value;
                this.RaiseNotifyPropertyChanged("GetText");
            }
        }

        /// <summary>
        /// 确认文本
        /// </summary>
        public string ConfirmText
        {
            get { return confirmText; }
            set
            {
                confirmText = value;
                this.RaiseNotifyPropertyChanged("ConfirmText");
            }
        }

        /// <summary>
        /// 是否键盘
        /// </summary>
        public bool IsKeyboard
        {
            get { return isKeyboard; }
            set
            {
                // Writing through to GlobalProperty.IsKeyboard makes a change here the starting
                // value for every EditDomainViewModel created afterwards.
                isKeyboard = value;
                GlobalProperty.IsKeyboard = isKeyboard;
                this.RaiseNotifyPropertyChanged("IsKeyboard");
            }
        }

        /// <summary>
        /// 验证密码
        /// </summary>
        public string ValidatePwd { get; set; }

        /// <summary>
        /// 水印
        /// </summary>
        public string TextMask
        {
            get { return textMask; }
            set
            {
                textMask = value;
                this.RaiseNotifyPropertyChanged("TextMask");
            }
        }

        /// <summary>
        /// 验证类型
        /// </summary>
        public EditDomainValidEnum ValidType
        {
            get { return validType; }
            set
            {
                validType = value;
                this.RaiseNotifyPropertyChanged("ValidType");
            }
        }

        /// <summary>
        /// 是否允许关闭
        /// </summary>
        public bool IsAllowClose { get; set; }

        /// <summary>
        /// 是否显示键盘
        /// </summary>
        public bool IsShowKeyBoard
        {
            get { return isShowKeyBoard; }
            set
            {
                isShowKeyBoard = value;
                this.RaiseNotifyPropertyChanged("IsShowKeyBoard");
            }
        }

        /// <summary>
        /// 打开键盘指令
        /// </summary>
        public IViewCommand OpenKeyBoardCommand
        {
            get
            {
                // Each read of the property builds a new ActionCommand. Its action flips
                // IsShowKeyBoard, so two invocations restore the first state.
                return new ActionCommand(() =>
                {
                    IsShowKeyBoard = !IsShowKeyBoard;
                });
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(() =>
                {
                    // Only this combination keeps the dialog open. With an empty ValidatePwd, with
                    // IsAllowClose true, or with any other ValidType, the window closes with
                    // DialogResult false.
                    if (ValidType == EditDomainValidEnum.validatePassword && !string.IsNullOrEmpty(ValidatePwd) && !IsAllowClose)
                    {
                        // A whitespace-only password is cleared to an empty string. A null
                        // Password yields null here, which is not 0, so it stays null.
                        if (Password?.Trim().Length == 0)
                        {
                            Password = "";
                        }
                        // Instead of closing, creates the Shell.Application COM object by ProgID
                        // and calls its ToggleDesktop method through late binding.
                        Type type = Type.GetTypeFromProgID("Shell.Application");
                        object obj = Activator.CreateInstance(type);
                        type.InvokeMember("ToggleDesktop", BindingFlags.InvokeMethod, null, obj, null);
                    }
                    else
                    {
                        Close(false);
                    }
                });
            }
        }

        /// <summary>
        /// Sets DialogResult before closing so the code that opened the dialog can read the
        /// outcome. Does nothing when there is no service or no current window.
        /// </summary>
        private void Close(bool DialogResult)
        {
            if (this.windowService?.CurrentWindow != null)
            {
                this.windowService.CurrentWindow.DialogResult = DialogResult;
                this.windowService.CurrentWindow.Close();
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(() =>
                {
                    // Only validatePassword is gated by CheckValid. inputPassword, input,
                    // inputAndValidate and any unlisted value share the default branch and accept
                    // whatever was typed, even nothing.
                    switch (this.ValidType)
                    {
                        case EditDomainValidEnum.validatePassword:
                            var result = CheckValid();
                            if (result)
                            {
                                Close(true);
                            }
                            break;
                        case EditDomainValidEnum.inputPassword:
                        case EditDomainValidEnum.input:
                        case EditDomainValidEnum.inputAndValidate:
                        default:
                            if (this.windowService?.CurrentWindow != null)
                            {
                                this.windowService.CurrentWindow.DialogResult = true;
                                this.windowService.CurrentWindow.Close();
                            }
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// 验证输入业务是否通过
        /// </summary>
        /// <returns></returns>
        private bool CheckValid()
        {
            // This local shadows the field and holds the trimmed Password passed through ToDBC. A
            // null Password makes the value handed to ToDBC null.
            var password = (this.Password?.Trim()).ToDBC();
            if (string.IsNullOrEmpty(password))
            {
                // TextMask doubles as the empty-input message; the localized default prompt
                // appears only when TextMask is null.
                ShowMessage(TextMask ?? "请输入内容".Localize());
                return false;
            }

            switch (ValidType)
            {
                case EditDomainValidEnum.validatePassword:
                    // An empty ValidatePwd skips the comparison, so any non-empty input passes.
                    // Example: with ValidatePwd "1234", typing " 1234 " trims to "1234" and
                    // passes, while "12345" shows the retry message and returns false.
                    if (!string.IsNullOrEmpty(ValidatePwd) && password != ValidatePwd)
                    {
                        ShowMessage("密码输入有误，请重试！".Localize());
                        return false;
                    }
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="msg"></param>
        internal void ShowMessage(string msg)
        {
            var title = "提示".Localize();
            ShowMessage(msg, title);
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="msg"></param>
        internal void ShowMessage(string msg, string caption)
        {
            // A null or empty message shows nothing.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            PeltalinApplication.Invoke(new Action(() =>
            {
                if (this.windowService != null && !this.windowService.IsWindowClosed())
                {
                    this.windowService.ShowMessageBox(msg, caption, MessageBoxButton.OK);
                }
                else
                {
                    // The fallback box has no owner window and uses the localized default title,
                    // not caption.
                    MessageBox.OKShow(null, msg, "提示".Localize());
                }
            }));
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="msg"></param>
        internal bool ShowMessage(string msg,string cancelButtonCaption, string okButtonCaption)
        {
            // Unlike the two-argument overload, this one runs directly rather than through
            // PeltalinApplication.Invoke and returns the user's choice. The box is owned by the
            // current window only while the service reports that window open; otherwise
            // currentWindow stays null.
            System.Windows.Window currentWindow = null;
            if (this.windowService != null && !this.windowService.IsWindowClosed())
            {
                currentWindow = this.windowService.CurrentWindow;

            }
           // The captions arrive cancel first but are passed to OKCancelShow as OK, then cancel.
           // The method returns true only for MessageBoxResult.OK.
           return MessageBox.OKCancelShow(currentWindow, msg, "提示".Localize(), okButtonCaption, cancelButtonCaption) == MessageBoxResult.OK;
        }
    }
}
