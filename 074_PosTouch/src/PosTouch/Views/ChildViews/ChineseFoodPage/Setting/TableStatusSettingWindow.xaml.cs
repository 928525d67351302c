/*
 * Code-behind for a dialog that owns a TableStatusSettingViewModel and lets the user reorder its
 * Items by drag and drop. Mouse-down on an item Border records the start point and the item.
 * Mouse-move starts a drag once the pointer passes the system drag threshold. Drag-over chooses
 * the cursor effect, and drop moves the item within Items. Items that are not CanEdit can neither
 * be dragged nor act as drop targets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage.Setting;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.Setting
{
    /// <summary>
    /// TableStatusSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TableStatusSettingWindow : WindowEx
    {
        private TableStatusSettingViewModel viewModel;
        /// <summary>
        /// Point where the left button went down, relative to the root element because GetPosition
        /// is given null; later moves are compared against it.
        /// </summary>
        private Point _dragStartPoint;
        /// <summary>
        /// Item captured at mouse-down; it stays null when the press was not on an editable item,
        /// which keeps mouse-move from starting a drag.
        /// </summary>
        private TableStatusSettingItemViewModel _draggedItem;
        /// <summary>
        /// True only while DoDragDrop runs inside the move handler.
        /// </summary>
        private bool _isDragging = false;

        public TableStatusSettingWindow()
        {
            InitializeComponent();
            viewModel = new TableStatusSettingViewModel();
            this.DataContext = viewModel;
        }

        private void btnCancel_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnConfirm_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (viewModel == null)
                return;

            viewModel.Confirm();
            this.DialogResult = true;
            this.Close();
        }

        #region 拖拽排序相关方法

        private void Item_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStartPoint = e.GetPosition(null);
            Border border = sender as Border;
            if (border != null)
            {
                _draggedItem = border.DataContext as TableStatusSettingItemViewModel;
                if (_draggedItem != null)
                {
                    // 不可编辑的项不允许拖拽
                    if (!_draggedItem.CanEdit)
                    {
                        _draggedItem = null;
                    }
                }
            }
        }

        private void Item_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _draggedItem == null)
                return;

            Point currentPosition = e.GetPosition(null);
            Vector diff = _dragStartPoint - currentPosition;

            // Either axis alone is enough: if the threshold were 4, moving 3 pixels right and 5
            // down would start a drag because the Y distance exceeds it.
            if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                _isDragging = true;
                Border border = sender as Border;
                if (border != null)
                {
                    DataObject dragData = new DataObject("TableStatusItem", _draggedItem);
                    // DoDragDrop blocks until the drop completes or is cancelled, so the flag
                    // reset below runs after the drag ends.
                    DragDrop.DoDragDrop(border, dragData, DragDropEffects.Move);
                }
                _isDragging = false;
            }
        }

        private void Item_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("TableStatusItem"))
            {
                var draggedItem = e.Data.GetData("TableStatusItem") as TableStatusSettingItemViewModel;
                var dropTarget = (sender as Border)?.DataContext as TableStatusSettingItemViewModel;

                if (draggedItem != null && dropTarget != null && draggedItem != dropTarget)
                {
                    // 不可编辑的项不允许被拖拽到，也不允许拖拽到不可编辑的项
                    if (!draggedItem.CanEdit || !dropTarget.CanEdit)
                    {
                        return;
                    }

                    int draggedIndex = viewModel.Items.IndexOf(draggedItem);
                    int targetIndex = viewModel.Items.IndexOf(dropTarget);

                    if (draggedIndex >= 0 && targetIndex >= 0)
                    {
                        // Move shifts the item to the target's slot and slides the items in
                        // between: with A,B,C,D, dropping A on C gives B,C,A,D, and dropping D on
                        // B gives A,D,B,C.
                        viewModel.Items.Move(draggedIndex, targetIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Handled is set on every path, so the chosen effect, None or Move, is the cursor feedback
        /// shown over this Border.
        /// </summary>
        private void Item_DragOver(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("TableStatusItem"))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            var draggedItem = e.Data.GetData("TableStatusItem") as TableStatusSettingItemViewModel;
            var dropTarget = (sender as Border)?.DataContext as TableStatusSettingItemViewModel;

            // 不允许拖拽不可编辑的项，也不允许拖拽到不可编辑的项上
            if (draggedItem == null || dropTarget == null || !draggedItem.CanEdit || !dropTarget.CanEdit)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        #endregion
    }
}
