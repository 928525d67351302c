/*
 * Code-behind for the single-product label view. On Loaded it focuses the search box and installs
 * three callbacks on LabelSingleProductViewModel. These let the view model scroll the grid to a
 * row, reorder its product list to match the grid's current sort, and refocus the search box. The
 * other handlers pass check-all, Enter and Down-key actions on to view-model commands, and
 * Ctrl+Shift+Z empties both the product list and the searched UID list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
    /// <summary> 单品标签 </summary>
    public partial class SingleProductView : UserControl
    {

        public  SingleProductView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Each run assigns the callbacks instead of adding to them, so running Loaded again
        /// replaces the earlier ones.
        /// </summary>
        private void SinglePView_Loaded(object sender, RoutedEventArgs e)
        {
            if (txtSearchBox != null)
            {
                txtSearchBox.Focus();
                txtSearchBox.SelectAll();

            }

            if (this.DataContext is LabelSingleProductViewModel)
            {
                var dataContext = (this.DataContext as LabelSingleProductViewModel);
                dataContext.Grid_FocusRowAction = new Action<object>((obj) =>
                {
                    // Queued on the grid's dispatcher rather than run inline, so the scroll
                    // happens after the caller's current work; arguments that are not
                    // ProductItemViewModel are ignored.
                    SingleProduct_DataGrid.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (obj != null && obj is ProductItemViewModel)
                        {
                            SingleProduct_DataGrid.ScrollIntoView(obj);
                        }
                    }), new object[] { });
                });

                dataContext.DataGrid_Sorting = new Action<object>((obj) =>
                {
                    // With no sort applied in the grid, the view model's list is left in its
                    // existing order.
                    var descriptions = SingleProduct_DataGrid.Items.SortDescriptions;
                    if (descriptions == null || !descriptions.Any())
                    {
                        return;
                    }
                    // A new collection is built by ordering each item by its index in the grid's
                    // sorted view. For example, if the grid shows C, A, B, the list becomes C, A,
                    // B. OrderBy is stable, and any item missing from the view gets index -1 and
                    // moves to the front.
                    if (obj != null && obj is LabelSingleProductViewModel)
                    {
                        (obj as LabelSingleProductViewModel).CurrentProductList = new ObservableCollection<ProductItemViewModel>((
                            (obj as LabelSingleProductViewModel).CurrentProductList.OrderBy(o =>
                                SingleProduct_DataGrid.Items.IndexOf(o))));
                    }
                });


                dataContext.SearchTextboxGetFocus = new Action(() =>
                {
                    this.SetSearchTextBoxFocus();
                });
            }
        }

        /// <summary>
        /// Sends the header checkbox state to AllCheckCommand; the indeterminate state counts as
        /// unchecked.
        /// </summary>
        private void SinglePViewCheck_AllCheckClick(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null && this.DataContext != null && this.DataContext is LabelSingleProductViewModel)
            {
                var dc = this.DataContext as LabelSingleProductViewModel;
                dc.AllCheckCommand(cb.IsChecked ?? false);//IsChecked==null会报错
            }
        }

        private void SearchClick(object sender, RoutedEventArgs e)
        {
            // 搜索后自动光标定位到搜寻框
            this.SetSearchTextBoxFocus();
        }

        /// <summary>
        /// Moves keyboard focus to the search box, then runs FocusLastInItemCommand with false,
        /// while the Down key passes true.
        /// </summary>
        private void SingleP_PressEnter(object sender, EventArgs e)
        {
            if (this.txtSearchBox != null)
            {
                System.Windows.Input.Keyboard.Focus(this.txtSearchBox);
                LabelPricePrintHelper.RunCommand((this.DataContext as LabelSingleProductViewModel).FocusLastInItemCommand, false);
            }
        }

        /// <summary> 搜寻框按键快捷键</summary>
        private void SearchBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Down))
            {
                LabelPricePrintHelper.RunCommand((this.DataContext as LabelSingleProductViewModel).FocusLastInItemCommand, true);
                // Marked handled so the Down key does not also act inside the search box.
                e.Handled = true;
            }
        }


        /// <summary> 设置搜索框焦点 </summary>
        private void SetSearchTextBoxFocus()
        {
            if (this.txtSearchBox != null)
            {
                this.txtSearchBox.Focus();
            }
        }

        /// <summary>按键事件 </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is LabelSingleProductViewModel)
            {
                var viewModel = this.DataContext as LabelSingleProductViewModel;
                // ctrl+shift+z  全部清空
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        if (e.Key.Equals(Key.Z))
                        {
                            // Both lists are cleared together so the shown products and the
                            // searched UIDs stay in step.
                            viewModel.CurrentProductList.Clear();
                            viewModel.SearchedProductUidList.Clear();
                            this.SetSearchTextBoxFocus();
                            e.Handled = true;
                        }
                    }
                }
            }
        }
    }
}
