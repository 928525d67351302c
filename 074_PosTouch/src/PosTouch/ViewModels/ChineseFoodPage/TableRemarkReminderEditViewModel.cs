/*
 * Backs the table remark reminder dialog. The view binds ReminderContent, and the three commands
 * end the dialog through the shared Close helper. Confirm normalizes the text with
 * TableRemarkReminderPolicy and closes with true. Clear empties the text and also closes with
 * true. Close leaves the text as it is and closes with false. The caller must assign Window,
 * otherwise the commands change the text but close nothing.
 */
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using System;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 桌台备注提醒编辑窗口 ViewModel
    /// </summary>
    public class TableRemarkReminderEditViewModel : BaseWinFormViewModel<TableRemarkReminderEditViewModel>
    {
        private string reminderContent;

        /// <summary>
        /// 本窗口对象自身
        /// </summary>
        public TableRemarkReminderWindow Window { get; set; }

        /// <summary>
        /// 桌台备注提醒内容
        /// </summary>
        public string ReminderContent
        {
            get
            {
                return this.reminderContent;
            }
            set
            {
                this.reminderContent = value;
                this.NotifyPropertyChanged(o => o.ReminderContent);
            }
        }

        #region 命令
        /// <summary>
        /// 关闭
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    this.Close(false);
                });
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    // Normalizing before closing means the caller reads the policy's form of the
                    // text, not the raw input.
                    this.ReminderContent = TableRemarkReminderPolicy.Normalize(this.ReminderContent);
                    this.Close(true);
                });
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        public IViewCommand ClearCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    this.ReminderContent = string.Empty;
                    // Clearing counts as a confirmed result, so the caller gets true with an empty
                    // string rather than a cancel.
                    this.Close(true);
                });
            }
        }
        #endregion

        #region Private Method
        private void Close(bool dialogResult)
        {
            if (this.Window == null)
            {
                return;
            }

            // DialogResult is set before Close so the window's dialog call returns this value.
            this.Window.DialogResult = dialogResult;
            this.Window.Close();
        }
        #endregion
    }
}
