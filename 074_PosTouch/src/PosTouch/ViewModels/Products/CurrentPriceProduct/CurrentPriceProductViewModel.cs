/*
 * Drives a small modal input dialog. The view binds InputKey and the three commands. Sure
 * validates the text and then closes the window with DialogResult true, while Close uses false, so
 * the caller learns from the dialog result whether to read InputKey. The caller must set
 * navigationWindowService before the commands can close anything. The view supplies setFocus to
 * put the cursor back into the input.
 */
namespace PosTouch.ViewModels.Products.CurrentPriceProduct
{
    using PeltaLin;
    using PeltaLin.Core;
    using PeltaLin.UIKit.Controls;
    using System.Windows.Forms;

    public class CurrentPriceProductViewModel : Bindable
    {
        /// <summary>
        /// When this is left null, Sure and Close change nothing and the dialog stays open.
        /// </summary>
        public INavigationWindowService navigationWindowService { get; set; }
        /// <summary>
        /// 聚焦事件非vm绑定需求或功能
        /// </summary>
        public System.Action setFocus { get; set; }
        public CurrentPriceProductViewModel()
        {
            this.SureCommand = new ActionCommand(this.Sure);
            this.CloseCommand = new ActionCommand(this.Close);
            this.ClearCommand = new ActionCommand(this.ClearInputKey);
        }

        #region 标题
        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                this.RaiseNotifyPropertyChanged("Title");
            }
        }
        #endregion

        #region 输入的值
        private string inputKey;
        /// <summary>
        /// 输入的值
        /// </summary>
        public string InputKey
        {
            get { return this.inputKey; }
            set
            {
                this.inputKey = value;
                this.RaiseNotifyPropertyChanged("InputKey");
            }
        }
        #endregion

        #region 操作类型
        /// <summary>
        /// Only when this is true is InputKey checked as a number; otherwise any text, including
        /// empty, is accepted.
        /// </summary>
        public bool IsMoney { get; set; }

        #endregion

        #region 判断输入的值是否有效
        /// <summary>
        /// In money mode, empty text or text that decimal.TryParse rejects under the current
        /// culture shows a localized error and fails. For example, "12.5" passes and "abc" fails.
        /// The parsed value is discarded, so callers must parse InputKey again.
        /// </summary>
        private bool isValidate()
        {
            if (this.IsMoney)
            {
                decimal val;
                if (string.IsNullOrEmpty(this.InputKey) || !decimal.TryParse(this.InputKey, out val))
                {
                    AppMessageBox.Show("输入的值有误！".Localize(), FormStartPosition.CenterScreen);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 命令（修改，取消，清除）
        public IViewCommand SureCommand { get; }

        public IViewCommand CloseCommand { get; }

        public IViewCommand ClearCommand { get; }

        /// <summary>
        /// If input is invalid, the message has already been shown, focus goes back to the input
        /// and the dialog stays open. DialogResult is set before CloseWindow so the caller sees
        /// true once the window closes.
        /// </summary>
        public void Sure()
        {
            if (!this.isValidate())
            {
                this.setFocus?.Invoke();
                return;
            }
            if (this.navigationWindowService != null)
            {
                this.navigationWindowService.CurrentWindow.DialogResult = true;
                this.navigationWindowService.CloseWindow();
            }
        }

        public void Close()
        {
            if (this.navigationWindowService != null)
            {
                this.navigationWindowService.CurrentWindow.DialogResult = false;
                this.navigationWindowService.CloseWindow();
            }
        }

        /// <summary>
        /// Clearing also refocuses the input so the user can type again at once.
        /// </summary>
        public void ClearInputKey()
        {
            this.InputKey = string.Empty;
            this.setFocus?.Invoke();
        }
        #endregion

    }
}
