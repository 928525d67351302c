/*
 * Backs a dialog for setting discard reasons in bulk: it holds a list of per-type items, two
 * mutually exclusive fill-mode flags, and confirm and cancel commands that report the outcome
 * through the RequestClose callback. Setting either flag to true clears the other and raises
 * change notifications for both, so controls bound to them stay in step. FillMode folds the pair
 * into one enum value for the caller to read once the dialog has closed with true.
 */
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// 批量设置废弃原因对话框ViewModel
    /// </summary>
    public class BatchDiscardReasonSettingViewModel : BaseWinFormViewModel<BatchDiscardReasonSettingViewModel>
    {
        #region 属性

        /// <summary>
        /// These defaults make fill-blank-only the starting mode.
        /// </summary>
        private bool isFillBlankOnly = true;
        private bool isOverwriteSameType = false;

        /// <summary>
        /// 类型条目列表
        /// </summary>
        public ObservableCollection<BatchDiscardReasonTypeItemViewModel> TypeItems { get; set; }

        /// <summary>
        /// 是否填补空白（仅填充无废弃原因的商品）
        /// </summary>
        public bool IsFillBlankOnly
        {
            get { return isFillBlankOnly; }
            set
            {
                isFillBlankOnly = value;
                // Only a true value clears the other flag; assigning false leaves both flags
                // false, and FillMode then still reports FillBlankOnly because it looks only at
                // IsOverwriteSameType.
                if (value)
                {
                    // Writes the other backing field directly instead of its property, so the two
                    // setters never call each other.
                    isOverwriteSameType = false;
                    NotifyPropertyChanged(o => o.IsOverwriteSameType);
                }
                NotifyPropertyChanged(o => o.IsFillBlankOnly);
            }
        }

        /// <summary>
        /// 是否覆盖同类型
        /// </summary>
        public bool IsOverwriteSameType
        {
            get { return isOverwriteSameType; }
            set
            {
                isOverwriteSameType = value;
                if (value)
                {
                    isFillBlankOnly = false;
                    NotifyPropertyChanged(o => o.IsFillBlankOnly);
                }
                NotifyPropertyChanged(o => o.IsOverwriteSameType);
            }
        }

        /// <summary>
        /// 当前选择的填充模式
        /// </summary>
        public BatchDiscardReasonFillMode FillMode
        {
            // Derived from IsOverwriteSameType alone, e.g. both flags false gives FillBlankOnly
            // and only overwrite true gives OverwriteSameType.
            get { return IsOverwriteSameType ? BatchDiscardReasonFillMode.OverwriteSameType : BatchDiscardReasonFillMode.FillBlankOnly; }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 确认命令
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // True reports confirmation and false in the cancel command reports cancel;
                    // the null-conditional call does nothing if no handler has been attached.
                    RequestClose?.Invoke(true);
                });
            }
        }

        /// <summary>
        /// 取消命令
        /// </summary>
        public IViewCommand CancelCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    RequestClose?.Invoke(false);
                });
            }
        }

        #endregion

        /// <summary>
        /// 关闭请求事件
        /// </summary>
        public Action<bool?> RequestClose;
    }
}
