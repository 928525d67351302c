/*
 * Main discount card print window: the constructor creates its own DiscountCodePrintViewModel and
 * fills the view model's delegates (close, multi-match search, print queue, row detail) with code
 * that opens dialogs owned by this window. While the window is open, its handle is kept in the
 * static LabelPricePrintHelper.owner field, which OnClosed resets to IntPtr.Zero after disposing
 * the view model. Keyboard and checkbox handlers push user actions into the view model, and focus
 * returns to the search box after clearing or searching. The detail dialog reference is kept in a
 * field, so repeated requests activate the open dialog instead of stacking copies.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode;
using PeltaLin.LabelPriceTagModule.Views.PrintQueue;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views.DiscountCode
{
    /// <summary>
    ///  打折卡打印界面
    /// </summary>
    public partial class DiscountCodePrintView : WindowEx
    {
        /// <summary>
        /// Null when no detail dialog is open; set in ShowProductDetailWindow and cleared by
        /// ProductDetailWindow_Closed.
        /// </summary>
        private DiscountCodeProductDetailWindow productDetailWindow;

        public DiscountCodePrintView()
        {
            this.InitializeComponent();

            DiscountCodePrintViewModel viewModel = new DiscountCodePrintViewModel();
            // The view model reaches the UI only through these delegates, so every dialog it asks
            // for is created here with this window as owner.
            viewModel.CloseCommand = new PeltaLin.Core.ActionCommand(obj =>
            {
                this.Close();
            });
            viewModel.ShowProductSearchAction = (key, products) =>
            {
                this.ShowProductSearchWindow(viewModel, key, products);
            };
            viewModel.ShowPrintQueueAction = options =>
            {
                // A null options object is ignored, and no print queue dialog opens.
                if (options == null)
                {
                    return;
                }

                PrintQueueWindowService.ShowDialog(this, options);
            };
            viewModel.ShowProductDetailAction = () =>
            {
                this.ShowProductDetailWindow(viewModel);
            };

            this.DataContext = viewModel;
        }

        #region 重写方法

        /// <summary>
        /// 重写窗口加载方法
        /// </summary>
        protected override void OnLoaded()
        {
            // Set before base.OnLoaded so the print helper already has an owner handle when load
            // work runs.
            LabelPricePrintHelper.owner = this.Handle;
            base.OnLoaded();
        }

        /// <summary>
        /// 重写关闭方法
        /// </summary>
        protected override void OnClosed()
        {
            // The view model was created by this window's constructor, so the window disposes it
            // when it closes.
            if (this.DataContext is DiscountCodePrintViewModel viewModel)
            {
                viewModel.Dispose();
            }

            base.OnClosed();
            // Reset after base.OnClosed so no later caller uses the handle of a closed window.
            LabelPricePrintHelper.owner = IntPtr.Zero;
        }

        #endregion

        #region 事件响应

        private void DiscountCodePrintView_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetSearchTextBoxFocus();
        }

        private void DiscountCodePrintView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The two early returns mean only Ctrl+Shift+Z is handled; either left or right Ctrl
            // and Shift count.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                return;
            }

            if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
            {
                return;
            }

            if (e.Key.Equals(Key.Z))
            {
                if (this.DataContext is DiscountCodePrintViewModel viewModel)
                {
                    // The clear command receives a null parameter.
                    LabelPricePrintHelper.RunCommand(viewModel.ClearCommand, null);
                }

                this.SetSearchTextBoxFocus();

                // Marking the preview event handled stops the Z keystroke from reaching the
                // focused text box.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 将输入焦点设置到搜索框
        /// </summary>
        private void SetSearchTextBoxFocus()
        {
            if (this.txtSearchBox != null)
            {
                this.txtSearchBox.Focus();
                // Selecting the existing text lets the next typed or scanned code replace it.
                this.txtSearchBox.SelectAll();
            }
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        private void Check_AllCheckClick(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox checkBox && this.DataContext is DiscountCodePrintViewModel viewModel)
            {
                // IsChecked is nullable; the indeterminate (null) state counts as not selected.
                viewModel.IsSelectAll = checkBox.IsChecked == true;
            }
        }

        /// <summary>
        /// 列表复选框点击
        /// </summary>
        private void ProductCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox checkBox) || !(this.DataContext is DiscountCodePrintViewModel viewModel))
            {
                return;
            }

            // The checkbox's DataContext is its row; if it is not a
            // DiscountCodePrintItemViewModel, the selection becomes null.
            viewModel.SelectedProductItem = checkBox.DataContext as DiscountCodePrintItemViewModel;
        }

        /// <summary>
        /// 导入云端任务按钮
        /// </summary>
        private void CloudTaskButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(this.DataContext is DiscountCodePrintViewModel viewModel))
            {
                return;
            }

            //打开云端任务界面
            Window importWindow = new CloudTaskWindow(viewModel.AddProductsFromCloudTask);
            // Owning the import dialog keeps it above this window while ShowDialog blocks.
            importWindow.Owner = this;
            importWindow.ShowDialog();
        }

        /// <summary>
        /// 显示多商品匹配选择
        /// </summary>
        private void ShowProductSearchWindow(
            DiscountCodePrintViewModel viewModel,
            string key,
            IEnumerable<DiscountCodeProductSearchMatch> matches)
        {
            // Matches chosen in the dialog are passed to viewModel.AddProductsFromProductSearch.
            Window searchWindow = new DiscountCodeProductSearchWindow(key, matches, viewModel.AddProductsFromProductSearch);
            searchWindow.Owner = this;
            // The search dialog is laid exactly over this window; ActualWidth and ActualHeight
            // give its rendered size.
            searchWindow.Left = this.Left;
            searchWindow.Top = this.Top;
            searchWindow.Width = this.ActualWidth;
            searchWindow.Height = this.ActualHeight;

            // ShowDialog blocks until the dialog closes, then focus goes back to the search box
            // without selecting its text.
            searchWindow.ShowDialog();
            if (this.txtSearchBox != null)
            {
                this.txtSearchBox.Focus();
            }
        }

        /// <summary>
        /// 显示本行明细编辑弹窗
        /// </summary>
        private void ShowProductDetailWindow(DiscountCodePrintViewModel viewModel)
        {
            // Nothing opens unless the view model currently reports the detail as visible.
            if (viewModel == null || !viewModel.IsProductDetailVisible)
            {
                return;
            }

            if (this.productDetailWindow != null)
            {
                this.productDetailWindow.Activate();
                return;
            }

            this.productDetailWindow = new DiscountCodeProductDetailWindow(viewModel);
            this.productDetailWindow.Owner = this;
            // The handler is attached before ShowDialog, because ShowDialog does not return until
            // the dialog has closed.
            this.productDetailWindow.Closed += this.ProductDetailWindow_Closed;
            this.productDetailWindow.ShowDialog();
        }

        /// <summary>
        /// 商品明细弹窗关闭后清理引用
        /// </summary>
        private void ProductDetailWindow_Closed(object sender, EventArgs e)
        {
            if (this.productDetailWindow != null)
            {
                // Detaching the handler frees the closed dialog before the field is cleared, so
                // the next request creates a new one.
                this.productDetailWindow.Closed -= this.ProductDetailWindow_Closed;
            }

            this.productDetailWindow = null;
        }

        #endregion
    }
}
