/*
 * Page for returning part of a ticket's products, driven largely from the keyboard over a grid
 * whose numeric column holds return quantities. After the page loads, focus goes to the quantity
 * cell of the first enabled row. Up and Down move between quantity cells. Enter first pushes the
 * typed text into its bindings, then commits the grid edit, then runs the view model's
 * start-return command. Small visual-tree helpers find the focused row, the cell and the editing
 * TextBox, and the item loaded handler builds product description tags the same way as the replace
 * page.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Text;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace PeltaLin.TicketModule.Views
{
    /// <summary>
    /// ReturnProductPage.xaml 的交互逻辑
    /// </summary>
    public partial class ReturnProductPage : WindowPage
    {
        /// <summary>
        /// Set only by SetPageData with a non-null argument; the load, close and confirm paths all
        /// check it for null.
        /// </summary>
        private TicketReturnPartialProductViewModel _ticketReturnProductViewModel;
        private bool _isRestoringReturnQuantityValue = false;

        public ReturnProductPage()
        {
            InitializeComponent();
            this.TitleBar.BackCommand = new ActionCommand(() =>
            {
                this.CloseWindow();
            });
        }

        /// <summary>
        /// A null argument is ignored, so any earlier view model and DataContext stay in place.
        /// </summary>
        internal void SetPageData(TicketReturnPartialProductViewModel ticketReturnProductViewModel)
        {
            if (ticketReturnProductViewModel != null)
            {
                _ticketReturnProductViewModel = ticketReturnProductViewModel;
                DataContext = _ticketReturnProductViewModel;
            }
        }

        #region Events

        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (_ticketReturnProductViewModel != null)
            {
                _ticketReturnProductViewModel.MessageController = new MessageController();
                _ticketReturnProductViewModel.MessageController.SetOwner(CurrentWindow);
            }

            // Background priority runs after the pending layout and render work, so the grid's row
            // containers exist by the time the focus search runs.
            this.Dispatcher.BeginInvoke(new Action(FocusFirstReturnQuantityCell), System.Windows.Threading.DispatcherPriority.Background);
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();
            if (_ticketReturnProductViewModel != null)
            {
                // The replacement controller is never given an owner, so the view model no longer
                // holds one tied to the closed window.
                _ticketReturnProductViewModel.MessageController = new MessageController();
            }
        }

        /// <summary>
        /// Rows are tried in item order until one can take focus; disabled or unrealized rows are
        /// passed over. Nothing happens when the grid has no numeric column.
        /// </summary>
        private void FocusFirstReturnQuantityCell()
        {
            if (ReturnedProductDataGrid == null || ReturnedProductDataGrid.Items == null)
            {
                return;
            }

            var quantityColumn = GetReturnQuantityColumn(ReturnedProductDataGrid);
            if (quantityColumn == null)
            {
                return;
            }

            for (int i = 0; i < ReturnedProductDataGrid.Items.Count; i++)
            {
                var item = ReturnedProductDataGrid.Items[i];
                if (FocusReturnQuantityCell(ReturnedProductDataGrid, item, quantityColumn))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Runs in the tunnelling preview phase, so these keys reach this code before the focused
        /// editor or the DataGrid's own navigation. Only unmodified Up, Down and Enter are handled;
        /// Key.Return and Key.Enter share one value.
        /// </summary>
        private void ReturnedProductDataGridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.None)
            {
                return;
            }

            if (e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Enter && e.Key != Key.Return)
            {
                return;
            }

            var dataGrid = sender as DataGrid;
            if (dataGrid == null)
            {
                return;
            }

            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Enter is marked handled only when the command actually ran; otherwise the grid's
                // default Enter behaviour still applies.
                if (ConfirmReturnProducts(dataGrid))
                {
                    e.Handled = true;
                }
                return;
            }

            // Up maps to -1 and Down to +1. At the first or last usable row nothing is found, so
            // the key is left unhandled.
            var direction = e.Key == Key.Up ? -1 : 1;
            if (MoveReturnQuantityFocus(dataGrid, direction))
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Barcode Confirm

        /// <summary>
        /// The order matters. The focused editor's text is written to its source first, then the
        /// cell edit and the row edit are committed, so that CanExecute and Execute see the
        /// quantity just typed. Returns true only when the command ran.
        /// </summary>
        private bool ConfirmReturnProducts(DataGrid dataGrid)
        {
            UpdateFocusedInputSource();

            if (dataGrid != null)
            {
                dataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                dataGrid.CommitEdit(DataGridEditingUnit.Row, true);
            }

            if (_ticketReturnProductViewModel == null || _ticketReturnProductViewModel.StartReturnProductProcessCommand == null)
            {
                return false;
            }

            var command = _ticketReturnProductViewModel.StartReturnProductProcessCommand;
            if (!command.CanExecute(null))
            {
                return false;
            }

            command.Execute(null);
            return true;
        }

        /// <summary>
        /// UpdateSource pushes the value even when the binding would normally wait for focus loss.
        /// </summary>
        private void UpdateFocusedInputSource()
        {
            var focusedTextBox = Keyboard.FocusedElement as TextBox;
            if (focusedTextBox != null)
            {
                var bindingExpression = focusedTextBox.GetBindingExpression(TextBox.TextProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }

            // Afterwards the enclosing NumericUpDown's Value binding is pushed too. When the
            // focused element is not a TextBox, the parent search starts from null and finds
            // nothing.
            var focusedNumericUpDown = FindVisualParent<NumericUpDown>(focusedTextBox);
            if (focusedNumericUpDown != null)
            {
                var bindingExpression = focusedNumericUpDown.GetBindingExpression(NumericUpDown.ValueProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }
        }

        #endregion

        #region Return Quantity Navigation

        /// <summary>
        /// The starting row is the one holding keyboard focus, or else the selected one. With no
        /// current row, the start is -1 going down or Count going up, so the search begins at the
        /// first or last row. For example, with 5 items and nothing selected, Up starts at index 4.
        /// Rows that cannot take focus are skipped, and the search stops at either end.
        /// </summary>
        private bool MoveReturnQuantityFocus(DataGrid dataGrid, int direction)
        {
            if (dataGrid == null || dataGrid.Items == null || dataGrid.Items.Count == 0)
            {
                return false;
            }

            var currentItem = GetCurrentReturnedProductItem(dataGrid);
            var currentIndex = currentItem == null ? dataGrid.SelectedIndex : dataGrid.Items.IndexOf(currentItem);
            if (currentIndex < 0)
            {
                currentIndex = direction > 0 ? -1 : dataGrid.Items.Count;
            }

            var quantityColumn = GetReturnQuantityColumn(dataGrid);
            if (quantityColumn == null)
            {
                return false;
            }

            for (int i = currentIndex + direction; i >= 0 && i < dataGrid.Items.Count; i += direction)
            {
                var item = dataGrid.Items[i];
                if (FocusReturnQuantityCell(dataGrid, item, quantityColumn))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks up from the keyboard focus to the enclosing DataGridRow. The walk stops at the
        /// first parent that is not a FrameworkElement, and in that case it falls back to
        /// SelectedItem.
        /// </summary>
        private object GetCurrentReturnedProductItem(DataGrid dataGrid)
        {
            var focusedElement = Keyboard.FocusedElement as FrameworkElement;
            while (focusedElement != null)
            {
                var row = focusedElement as DataGridRow;
                if (row != null)
                {
                    return row.Item;
                }

                focusedElement = VisualTreeHelper.GetParent(focusedElement) as FrameworkElement;
            }

            return dataGrid.SelectedItem;
        }

        /// <summary>
        /// The first DataGridNumericUpDownColumn is treated as the quantity column; when there is
        /// none, all keyboard navigation returns false.
        /// </summary>
        private DataGridColumn GetReturnQuantityColumn(DataGrid dataGrid)
        {
            foreach (var column in dataGrid.Columns)
            {
                if (column is DataGridNumericUpDownColumn)
                {
                    return column;
                }
            }

            return null;
        }

        private bool FocusReturnQuantityCell(DataGrid dataGrid, object item, DataGridColumn column)
        {
            // With row virtualization the row container may not exist until it is scrolled into
            // view and layout runs; until then ContainerFromItem returns null.
            dataGrid.ScrollIntoView(item, column);
            dataGrid.UpdateLayout();

            var row = dataGrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
            if (row == null || !row.IsEnabled)
            {
                return false;
            }

            dataGrid.SelectedItem = item;
            dataGrid.CurrentCell = new DataGridCellInfo(item, column);
            // BeginEdit followed by a second layout pass makes the editing template exist before
            // the TextBox is searched for.
            dataGrid.BeginEdit();
            dataGrid.UpdateLayout();

            var cell = GetCell(row, column);
            if (cell == null)
            {
                return false;
            }

            cell.Focus();

            var textBox = FindVisualChild<TextBox>(cell);
            if (textBox != null)
            {
                textBox.Focus();
                // SelectAll means the next typed digits replace the existing quantity. The method
                // reports success once the cell has focus, even when no TextBox is found.
                textBox.SelectAll();
            }

            return true;
        }

        /// <summary>
        /// A row that has not applied its template yet has no cells presenter, so the template is
        /// applied and the search runs once more. The cell is then looked up by the column's
        /// DisplayIndex.
        /// </summary>
        private DataGridCell GetCell(DataGridRow row, DataGridColumn column)
        {
            var presenter = FindVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null)
            {
                row.ApplyTemplate();
                presenter = FindVisualChild<DataGridCellsPresenter>(row);
            }

            if (presenter == null)
            {
                return null;
            }

            return presenter.ItemContainerGenerator.ContainerFromIndex(column.DisplayIndex) as DataGridCell;
        }

        /// <summary>
        /// Depth-first search that tests each child before descending into it, and returns the
        /// first match; a null parent gives null.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var result = child as T;
                if (result != null)
                {
                    return result;
                }

                result = FindVisualChild<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Starts from the parent, so the given element itself is never returned; gives null when
        /// no ancestor matches.
        /// </summary>
        private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            while (child != null)
            {
                var parent = VisualTreeHelper.GetParent(child);
                var result = parent as T;
                if (result != null)
                {
                    return result;
                }

                child = parent;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Same tag rules as the replace page: guiders need both fields and are appended without a
        /// separator, and product attributes come from the item's ProductViewModel.
        /// </summary>
        private void ProductItemLoadedHandler(object sender, RoutedEventArgs e)
        {
            var productItemView = sender as ProductColumnView;
            productItemView?.ProductDescriptionTags.Clear();
            var ticketItem1 = (productItemView?.DataContext as ReturnedProductInfoViewModel)?.TicketItemViewModel;

            if (ticketItem1 != null)
            {
                var ticketItem = ticketItem1.TicketItem;
                if (ticketItem != null && ticketItem.saleGuiderList != null && ticketItem.saleGuiderList.Any())
                {
                    var guider = new StringBuilder();
                    foreach (var item in ticketItem.saleGuiderList)
                    {
                        if (!string.IsNullOrEmpty(item.GuiderName) && !string.IsNullOrEmpty(item.GuiderJobNumber))
                        {
                            guider.Append($"{item.GuiderName} {item.GuiderJobNumber}");
                        }
                    }
                    // The guider tag is added only when at least one guider had both fields.
                    if (!string.IsNullOrEmpty(guider.ToString()))
                    {
                        productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { TagName = "导购", Content = guider.ToString() });
                    }
                }

              

                if (ticketItem1.ProductViewModel != null)
                {
                    var product = ticketItem1.ProductViewModel.Product;
                    if (product != null)
                    {
                        if (!string.IsNullOrEmpty(product.attribute1) && product.attribute1 != "y" && product.attribute1 != "n")
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute1 });
                        }
                        if (!string.IsNullOrEmpty(product.attribute2))
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute2 });
                        }
                        if (!string.IsNullOrEmpty(product.attribute3))
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute3 });
                        }
                        if (!string.IsNullOrEmpty(product.attribute5) && product.attribute8 == "1")
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute5 });
                        }
                        if (!string.IsNullOrEmpty(product.attribute6))
                        {
                            productItemView.ProductDescriptionTags.Add(new ProductDescriptionTag { Content = product.attribute6 });
                        }
                    }
                }
            }
        }
    }

#pragma warning restore
}
