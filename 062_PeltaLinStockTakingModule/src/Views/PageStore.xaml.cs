/*
 * Code-behind for a maximized stock-taking page. The view model passed to the constructor becomes
 * the DataContext and gets back and close callbacks. Most handlers forward a button or key press
 * to the view model, then return keyboard focus to the search or scan box through
 * SetSearchTextBoxFocus. After a product search, queued dispatcher work scrolls the matching row
 * into view and, in search mode, focuses the text box in columnStock; row selection does the same,
 * and the two paths coordinate through FinishSelected under SelectObj. In the Baking industry
 * version, grid columns are listed, passed through CustomGridColumnSettingEvent, and reapplied by
 * visibility and display order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.PluginManage;
using PeltaLin.StockTakingModule.ViewModels;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.WPFControls;

namespace PeltaLin.StockTakingModule.Views
{
    /// <summary>
    /// Interaction logic for PageStore.xaml
    /// </summary>
    public partial class PageStore : WindowPage
    {
        /// <summary>
        /// Set in Grid_Loaded from two view-model flags: 7 when both IsStocktakingLookOrginal and
        /// IsApparel are true, 6 when exactly one is, and 5 when neither is.
        /// </summary>
        private int DataGridTextBoxIndex = 0;
        /// <summary>
        /// Stays null outside the Baking version, so CustomizeHeader_PreviewMouseDown does nothing
        /// there.
        /// </summary>
        private List<CustomGridColumnSettingItem> customColumnSettings;

        public PageStore(PageStoreViewModel viewModel)
        {
            InitializeComponent();
            WindowState = WindowState.Maximized;
            CurrViewModel = viewModel;
            // The view model can navigate back or close this page through these delegates without
            // holding a reference to the view.
            CurrViewModel.WindowPageBack = () => GoBack();
            CurrViewModel.WindowPageClose = () => CloseWindow();
            DataContext = CurrViewModel;
            this.SizeChanged+=new SizeChangedEventHandler(PageStoreSizeChanged);
        }

        private void PageStoreSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double width = e.NewSize.Width;
            if (double.IsNaN(width))
            {
                return;
            }
            // A width of 1024 or less gives 120-wide check-box items, and anything wider gives
            // 160; for example, 1024 gives 120 and 1025 gives 160.
            if (width <= 1024)
            {
                this.CheckBoxGroup.ItemWidth = 120;
            }
            else
            {
                this.CheckBoxGroup.ItemWidth = 160;
            }
        }


        /// <summary>
        /// Reset at the start of each search and set once a row's stock text box has been focused.
        /// This lets the queued search callbacks stop when row selection has already done the
        /// focusing.
        /// </summary>
        private bool FinishSelected { get; set; }
        private object SelectObj = new object();
        private PageStoreViewModel CurrViewModel;

        /// <summary>
        /// Clears the view model reference, so handlers using CurrViewModel?. skip their work, then
        /// releases the controller's multiple data report before the base close handling.
        /// </summary>
        protected override void OnWindowClosed()
        {
            CurrViewModel = null;
            StockTakingController.Current.SetMultipleDataReportDispose();
            base.OnWindowClosed();
        }
        #region 按键处理
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            SetSearchTextBoxFocus();
            // Escape goes through the same path as the close button, with null arguments.
            this.AddShortcutKeyPreview(new ShortcutKeyInfo(new KeyGesture(Key.Escape), () => Btn_Close(null, null)));

            var pageViewModel = CurrViewModel;
            if (pageViewModel != null)
            {
                if (pageViewModel.IsStocktakingLookOrginal && pageViewModel.IsApparel)
                {
                    DataGridTextBoxIndex = 7;
                }
                else if (pageViewModel.IsStocktakingLookOrginal || pageViewModel.IsApparel)
                {
                    DataGridTextBoxIndex = 6;
                }
                else
                {
                    DataGridTextBoxIndex = 5;
                }
            }
            // InitializeCustomColumns returns at once outside the Baking version, so other
            // versions keep the markup's column layout.
            InitializeCustomColumns();
        }

        private void InitializeCustomColumns()
        {
            if (PosClientContext.IndustryVersion != IndustryVersion.Baking) return;
            var columnSettings = new List<CustomGridColumnSettingItem>();
            AddColumnSetting(columnSettings, 0, "__Index", "序号".Localize(), true);
            AddColumnSetting(columnSettings, 1, "Barcode", "商品条码".Localize());
            AddColumnSetting(columnSettings, 2, "Name", "品名".Localize());
            // NewStock, at grid index 7, is added out of index order, so by default it appears
            // right after Name. Grid index 3 has no setting.
            AddColumnSetting(columnSettings, 7, "NewStock", "盘后库存".Localize());
            AddColumnSetting(columnSettings, 4, "CategoryName", "分类".Localize());
            AddColumnSetting(columnSettings, 5, "SellPrice", "单价(元)".Localize());
            AddColumnSetting(columnSettings, 6, "OldStock", "盘前库存".Localize());
            AddColumnSetting(columnSettings, 8, "DifferenceStock", "差异库存".Localize());
            AddColumnSetting(columnSettings, 9, "DifferenceAmount", "差异金额(元)".Localize());
            AddColumnSetting(columnSettings, 10, "Unit", "单位".Localize());
            var args = new CustomGridColumnSettingEventArgs
            {
                SettingKey = GetCustomColumnSettingKey(),
                Settings = columnSettings,
                ShowWindow = false
            };
            // args.Settings is read back after raising the event, so whatever list the handlers
            // leave there becomes the active settings.
            CustomGridColumnSettingEvent.Current.RaiseEvent(args);
            customColumnSettings = args.Settings;
            ApplyCustomColumns();
        }

        /// <summary>
        /// Indexes past the grid's column count are skipped. Columns already hidden at this point
        /// are also skipped unless required, so they never enter the setting list. Every added item
        /// starts visible.
        /// </summary>
        private void AddColumnSetting(List<CustomGridColumnSettingItem> settings, int columnIndex, string name, string caption, bool isRequired = false)
        {
            if (columnIndex >= PageStoreDataGrid.Columns.Count) return;
            var column = PageStoreDataGrid.Columns[columnIndex];
            if (!isRequired && column.Visibility != Visibility.Visible) return;
            settings.Add(new CustomGridColumnSettingItem
            {
                Name = name,
                Caption = caption,
                IsVisible = true,
                IsRequired = isRequired,
            });
        }

        private string GetCustomColumnSettingKey()
        {
            // The key includes the cashier's UId, so the stored settings are looked up per
            // cashier.
            return "BakingPageStoreColumns_" + Cashier.Current.UId;
        }

        /// <summary>
        /// Maps a setting name back to the same fixed grid index used in InitializeCustomColumns.
        /// An unknown name, or an index past the column count, gives null.
        /// </summary>
        private DataGridColumn FindCustomColumn(string name)
        {
            var columnMapping = new Dictionary<string, int>
            {
                {"__Index", 0},
                {"Barcode", 1},
                {"Name", 2},
                {"CategoryName", 4},
                {"SellPrice", 5},
                {"OldStock", 6},
                {"NewStock", 7},
                {"DifferenceStock", 8},
                {"DifferenceAmount", 9},
                {"Unit", 10}
            };
            int columnIndex;
            if (!columnMapping.TryGetValue(name, out columnIndex) || columnIndex >= PageStoreDataGrid.Columns.Count)
            {
                return null;
            }
            return PageStoreDataGrid.Columns[columnIndex];
        }

        private void ApplyCustomColumns()
        {
            // The index column is always shown at display position 0 with width 48, whatever its
            // setting says.
            var indexColumn = PageStoreDataGrid.Columns[0];
            indexColumn.Visibility = Visibility.Visible;
            indexColumn.Width = new DataGridLength(48);
            indexColumn.DisplayIndex = 0;

            int displayIndex = 1;
            // Other settings get consecutive display positions from 1 in list order, hidden ones
            // included. For example, Barcode, Name (hidden) and NewStock get 1, 2 (collapsed) and
            // 3. A name with no matching column is skipped without using up a position.
            foreach (var setting in customColumnSettings.Where(item => item.Name != "__Index"))
            {
                var column = FindCustomColumn(setting.Name);
                if (column == null) continue;
                column.Visibility = setting.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                column.DisplayIndex = displayIndex++;
            }
        }

        private void CustomizeHeader_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The dialog is shown with the service's current window as owner. Returned settings
            // are applied only when DialogResult is true; past this check the mouse-down is always
            // marked handled.
            if (PosClientContext.IndustryVersion != IndustryVersion.Baking || customColumnSettings == null) return;
            var args = new CustomGridColumnSettingEventArgs
            {
                SettingKey = GetCustomColumnSettingKey(),
                Settings = customColumnSettings,
                ShowWindow = true,
                OwnerWindow = StockTakingController.Current.StockTakingService.CurrentWindow
            };
            CustomGridColumnSettingEvent.Current.RaiseEvent(args);
            if (args.DialogResult == true)
            {
                customColumnSettings = args.Settings;
                ApplyCustomColumns();
            }
            e.Handled = true;
        }

        private void SetSearchTextBoxFocus()
        {
            var pageViewModel = CurrViewModel;
            if (pageViewModel != null)
            {
                // In search mode productSearch gets focus, otherwise productScan does. Once the
                // view model is cleared on close, nothing is focused.
                if (pageViewModel.IsSearchMode)
                    productSearch.Focus();
                else
                    productScan.Focus();
            }
        }

        private void BtnShowHelpInfo(object sender, RoutedEventArgs e)
        {
            HelpInfoView helpInfoView = new HelpInfoView();
            // The callback only hides the host control; the help view stays as its Content until
            // the next view replaces it.
            helpInfoView.CloseCallback = () =>
            {
                ChildContentControl.Visibility = Visibility.Hidden;
                helpInfoView = null;
                SetSearchTextBoxFocus();
            };
            ShowChildContentControl(helpInfoView);
        }

        private void BtnShowSetting(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as PageStoreViewModel;
            // Settings need the page's view model, so nothing opens if DataContext is not a
            // PageStoreViewModel.
            if (viewModel == null) return;
            SettingView settingView = new SettingView(viewModel);
            settingView.CloseCallback = () =>
               {
                   ChildContentControl.Visibility = Visibility.Hidden;
                   settingView = null;
                   SetSearchTextBoxFocus();
               };
            ShowChildContentControl(settingView);
        }

        private void ShowChildContentControl(UserControl userControl)
        {
            ChildContentControl.Content = userControl;
            ChildContentControl.Visibility = Visibility.Visible;
        }

        private void BtnMin(object sender, RoutedEventArgs e)
        {
            this.MinimizeWindow();
        }

        private void ProductSearchMouseDown(object sender, KeyEventArgs e)
        {
            // In WPF, Key.Enter and Key.Return are the same value, so either test matches the
            // Enter key.
            if (e.Key.Equals(Key.Enter) || e.Key.Equals(Key.Return))
            {
                Btn_ProductSearchMouseDown(sender, null);
            }
        }

        private void Btn_ProductSearchMouseDown(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is PageStoreViewModel)
            {
                var pageStoreViewModel = (this.DataContext as PageStoreViewModel);
                // The result is the row to move to; a negative value sends focus straight back to
                // the search box.
                int indexRow = pageStoreViewModel.ProductSearchCommand();
                lock (SelectObj)
                {
                    // Reset before any work is queued, so the callbacks below can tell whether row
                    // selection has already focused the stock cell since this search.
                    FinishSelected = false;
                }

                if (indexRow >= 0)
                {
                    // Deferred at Background priority, behind pending layout work, so the grid's
                    // items reflect the search result before the index is checked.
                    PageStoreDataGrid.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        lock (SelectObj)
                        {
                            if (FinishSelected)
                            {
                                return;
                            }
                        }
                        // The items may have changed while this was queued; an index at or past
                        // Count, such as 5 with 5 items, ends the work.
                        if (PageStoreDataGrid.Items.Count <= indexRow || indexRow < 0)
                        {
                            return;
                        }
                        PageStoreDataGrid.ScrollIntoView(this.PageStoreDataGrid.Items[indexRow]);
                        if (CurrViewModel?.IsSearchMode == true)
                        {
                            // A second deferral at ContextIdle gives the scrolled row time to be
                            // generated before ContainerFromIndex is asked for it. FinishSelected
                            // is tested and set under the lock, so only one of this callback and
                            // PageStoreDataGrid_Selected focuses the cell.
                            PageStoreDataGrid.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                lock (SelectObj)
                                {
                                    if (FinishSelected)
                                    {
                                        return;
                                    }
                                    FinishSelected = true;
                                }
                                var row = PageStoreDataGrid.ItemContainerGenerator.ContainerFromIndex(indexRow) as DataGridRow;
                                if (row != null)
                                {
                                    var content = columnStock.GetCellContent(row);
                                    if (content != null)
                                    {
                                        SetFocus(content);
                                        return;
                                    }
                                    // When the stock column's content is not available, the cell
                                    // is found through the row's cells presenter by the column's
                                    // display position.
                                    var cell = GetCell(row, indexRow, columnStock.DisplayIndex);
                                    SetFocus(cell);
                                }
                            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
                        }
                        else
                        {
                            SetSearchTextBoxFocus();
                        }
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
                else
                {
                    SetSearchTextBoxFocus();
                }
            }
        }

        public DataGridCell GetCell(DataGridRow row, int rowIndex, int columnIndex)
        {
            // The cell is found by its position among the containers of the row's
            // DataGridCellsPresenter. The result is null when the presenter or that container has
            // not been generated.
            var cellsPresenter =  row.FindChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>();
            if (cellsPresenter == null) return null;
            return cellsPresenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
        }

        private void Btn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            SetSearchTextBoxFocus();
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is PageStoreViewModel)
            {
                var pageStoreViewModel = (this.DataContext as PageStoreViewModel);
                // Ctrl state is read from Keyboard rather than the event. Ctrl+Shift+Z is tested
                // first and clears stocked items. Shift is not checked for P and D, so
                // Ctrl+Shift+P still prints.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        if (e.Key.Equals(Key.Z))
                        {
                            pageStoreViewModel.ClearHaveStockItems();
                            SetSearchTextBoxFocus();
                            e.Handled = true;
                            return;
                        }
                    }
                }

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (e.Key.Equals(Key.P))
                    {
                        pageStoreViewModel.PrintTakingList();
                        SetSearchTextBoxFocus();
                        e.Handled = true;
                        return;
                    }
                }

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (e.Key.Equals(Key.D))
                    {
                        pageStoreViewModel.ExportCSV();
                        SetSearchTextBoxFocus();
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        private void NewStockTxt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move editing to the stock cell of the previous or next row; at the first
            // or last row nothing moves, since -1 or Count is out of range. The key is marked
            // handled either way, so the text box and grid do not act on it as well.
            if (e.Key.Equals(Key.Up) || e.Key.Equals(Key.Down))
            {
                var textBox = sender as System.Windows.Controls.Primitives.TextBoxBase;
                if (PageStoreDataGrid == null || textBox == null) return;
                int rowIndex = PageStoreDataGrid.Items.IndexOf(textBox.DataContext);
                rowIndex += e.Key.Equals(Key.Up) ? -1 : 1;
                if (rowIndex >= 0 && rowIndex < PageStoreDataGrid.Items.Count)
                {
                    FocusNewStock(rowIndex);
                }
                e.Handled = true;
            }
            else if (e.Key.Equals(Key.Enter) || e.Key.Equals(Key.Return))
            {
                // Enter ends editing of a count and returns focus to the search or scan box for
                // the next product.
                SetSearchTextBoxFocus();
                e.Handled = true;
            }
        }

        private void FocusNewStock(int rowIndex)
        {
            object item = PageStoreDataGrid.Items[rowIndex];
            PageStoreDataGrid.SelectedItem = item;
            PageStoreDataGrid.ScrollIntoView(item, columnStock);
            // UpdateLayout makes the newly scrolled row generate its cells now, so GetCellContent
            // can return content; without it, SetFocus could get null and do nothing.
            PageStoreDataGrid.UpdateLayout();
            SetFocus(columnStock.GetCellContent(item));
        }

        private void ShowAllClick(object sender, RoutedEventArgs e)
        {
            (this.DataContext as PageStoreViewModel)?.ShowModeChanged(ItemShowMode.All);
            SetSearchTextBoxFocus();
        }

        private void ShowStockedClick(object sender, RoutedEventArgs e)
        {
            (this.DataContext as PageStoreViewModel)?.ShowModeChanged(ItemShowMode.Stocked);
            SetSearchTextBoxFocus();
        }

        private void ShowUnStockedClick(object sender, RoutedEventArgs e)
        {
            (this.DataContext as PageStoreViewModel)?.ShowModeChanged(ItemShowMode.UnStocked);
            SetSearchTextBoxFocus();
        }

        private void Btn_QucikStockTaking(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as PageStoreViewModel)?.QuickStockTaking();
            SetSearchTextBoxFocus();
        }
        private void Btn_Import_ExcelFile(object sender, MouseButtonEventArgs e)
        {
            // The click is counted before any other check, even when DataContext is not the page
            // view model.
            StockTakingController.Current.MultipleDataReport.AddReportCount(DataReportKey.Click_StockBackupImportExcel);

            var pageStore = this.DataContext as PageStoreViewModel;
            if (pageStore == null) return;
            try
            {
                // The view model's dispatcher timer stays stopped for the whole modal import, and
                // the finally block restarts it even if the dialog throws.
                pageStore.StopDispatcherTimer();
                // The duplicate-product question is asked only while IsExistAddProduct is null.
                // The negated box result is stored and saved under
                // ImportConflictingProductStrategy as "1" for true and "0" for false.
                if (pageStore.IsExistAddProduct == null)
                {
                    bool rst = !StockTakingController.Current.AppMessageBox_Show("请先设置导入重复商品时是否另增一行！\r\n点击[另增一行]在列表中再次记录本商品。\r\n点击[更换库存]直接覆盖使用最新库存。".Localize(), "设置导入重复商品".Localize(), "更换库存".Localize(), "另增一行".Localize());
                    pageStore.IsExistAddProduct = rst;
                    ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.ImportConflictingProductStrategy,
                      rst ? "1" : "0");
                }

                var importFileView = new ImportFileView(pageStore);
                importFileView.Owner = StockTakingController.Current.StockTakingService.CurrentWindow;
                // ShowDialog blocks until the import window closes, so focus is restored and the
                // timer restarted only afterwards.
                importFileView.ShowDialog();

                SetSearchTextBoxFocus();
            }
            finally
            {
                pageStore.StartDispatcherTimer();
            }
        }

        private void PageStoreDataGrid_Selected(object sender, RoutedEventArgs e)
        {
            // Attached per row in DataGrid_LoadingRow, so sender is the selected row.
            PageStoreDataGrid.ScrollIntoView(sender);
            if (CurrViewModel.IsSearchMode)
            {
                var row = sender as DataGridRow;
                if (row != null)
                {
                    // When the stock content is already generated, focusing it here sets
                    // FinishSelected, so the pending search callback does not focus it again.
                    // Otherwise the flag stays false and that callback can still do it.
                    var content = columnStock.GetCellContent(row);
                    if (content != null)
                    {
                        lock (SelectObj)
                        {
                            FinishSelected = true;
                        }
                        SetFocus(content);
                        return;
                    }
                }
            }
            else
            {
                SetSearchTextBoxFocus();
            }
        }

        private void SetFocus(FrameworkElement cell)
        {
            if (cell == null) return;
            var txt = cell.FindChild<System.Windows.Controls.Primitives.TextBoxBase>();
            if (txt != null)
            {
                // Focus and SelectAll are deferred through the dispatcher, so they run after the
                // current selection or input handling. With the old value selected, a typed count
                // replaces it.
                this.Dispatcher.BeginInvoke(() =>
                {
                    txt.Focus();
                    txt.SelectAll();
                });
            }
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Each handler attached here is removed in DataGrid_UnloadingRow, so a row container
            // that is loaded again does not collect duplicate handlers.
            e.Row.Selected += PageStoreDataGrid_Selected;
        }

        private void DataGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Selected -= PageStoreDataGrid_Selected;
        }

        private void NewStock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as PageStoreViewModel)?.ResetNewStockSort();
            SetSearchTextBoxFocus();
        }

        private void DiffStock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as PageStoreViewModel)?.ResetDiffStockSort();
            SetSearchTextBoxFocus();
        }

        private void Btn_Close(object sender, RoutedEventArgs e)
        {
            // The view model handles its close logic before the window itself closes.
            CurrViewModel?.CloseCommand(null);
            CloseWindow();
        }
        private void Btn_PrintTakingList(object sender, MouseButtonEventArgs e)
        {
            CurrViewModel?.PrintTakingList();
            SetSearchTextBoxFocus();
        }

        #endregion
    }
}
