/*
 * Puts keyboard focus back where it was after the time combo box's drop-down closes. The first
 * GotKeyboardFocus records the element that held focus before, and DropDownClosed restores it and
 * clears the record.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// TimeSpanCategory.xaml 的交互逻辑
    /// </summary>
    public partial class TimeSpanCategory : UserControl
    {
        /// <summary>
        /// 使用空格键聚焦到时间选择框时，其外层需嵌套容器ItemsControl，
        /// 需监听预览键盘事件，实现空格键可正常聚焦。
        /// 为了实现在下拉框激活时，不影响外层容器的正常事件逻辑监听，
        /// 此处需要在GotKeyboardFocus事件中，将焦点记录为OldFocus，
        /// 以便下拉框关闭时，将焦点恢复OldFocus，恢复原来位置。
        /// </summary>
        private System.Windows.IInputElement _lastFocusElement = null;

        public TimeSpanCategory()
        {
            InitializeComponent();
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (_lastFocusElement != null)
            {
                Keyboard.Focus(_lastFocusElement);
                _lastFocusElement = null;
            }
        }

        private void cb_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Only the first focus change is recorded, so later focus changes before the drop-down
            // closes do not overwrite it.
            if (_lastFocusElement == null)
            {
                _lastFocusElement = e.OldFocus;
            }
        }
    }
}
