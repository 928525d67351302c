using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Keyboards
{
    /// <summary>
    /// All members are get-only, so the keyboard reads the paging, view-switch commands and button
    /// text from the host and cannot replace them.
    /// </summary>
    public interface IEnableKeyboardNavigation
    {
        /// <summary>
        /// 用于为键盘提供翻页功能
        /// </summary>
        IViewCommand NextPageCommand { get; }

        /// <summary>
        /// 用于为键盘提供翻页功能
        /// </summary>
        IViewCommand PreviousPageCommand { get; }

        /// <summary>
        /// 内部视图切换
        /// </summary>
        IViewCommand ChangeViewCommand { get; }

        /// <summary>
        /// 键盘的自定义按钮的属性
        /// </summary>
        string KeyboardCustomButtonText { get; }
    }
}
