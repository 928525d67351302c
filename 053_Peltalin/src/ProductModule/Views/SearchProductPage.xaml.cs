/*
 * Code-behind for a product search window: the user types a barcode, the view model searches, and
 * the results appear in DataGrid_Products, where rows can be added to the return list, shown with
 * other-store stock, or given a different column layout. The view model comes in through the
 * constructor and gets a back-reference to the window. On the first Loaded event the page wires
 * shortcuts and a PropertyChanged handler. On unload it unwires them, stops image refreshing,
 * closes the on-screen keyboard and disposes the view model. Column visibility is stored as a
 * string of ten '0'/'1' flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using static PeltaLin.UIKit.Extensions;
using PeltaLin.ProductModule.Models;
using PeltaLin.ProductModule.Views.Controls;
using System.Windows.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.ProductModule.Views
{
    /// <summary>
    /// SearchProductPage.xaml 的交互逻辑
    /// </summary>
    public partial class SearchProductPage : WindowEx
    {
        /// <summary>
        /// Shared by Image_Loaded, which starts image checks per row, and by the barcode
        /// TextChanged and unload handlers, which stop its refresher.
        /// </summary>
        private readonly ProductModule.Views.Controls.ProductImageLoader imageLoader = new ProductModule.Views.Controls.ProductImageLoader();

        /// <summary>
        /// Kept as fields so the unload handler removes the same instances it registered.
        /// </summary>
        private ShortcutKeyInfo showStockShortcutKey, goBackShortcutKey;
        private readonly SearchProductPageViewModel viewModel;

        public SearchProductPage(SearchProductPageViewModel viewModel)
        {
            this.InitializeComponent();
            this.viewModel = viewModel;

            // 供ViewModel打开新页面后回退删除
            viewModel.window = this;

            this.RegisterPageLifecycle();
            this.BtnShowStock.Content = this.GetShowStockButtonText();
            // Applies the stored on-screen keyboard setting to the barcode box and button before
            // the box takes focus.
            this.RefreshScreenKeyboardState();

            this.txtBarcode.Focus();
        }

        private void RegisterPageLifecycle()
        {
            // The stock shortcut passes null sender and arguments, which ShowStockInBrotherStore
            // does not read.
            this.showStockShortcutKey = new PeltaLinShortcutKeyInfo(HotKeyActionType.Stock, () => ShowStockInBrotherStore(null, null));
            this.goBackShortcutKey = new PeltaLinShortcutKeyInfo(HotKeyActionType.Cancel, Close);

            // The unload task is registered inside the load task, so cleanup is only armed once
            // setup has actually run.
            this.ExecuteOneTimeTaskOnControlLoaded(() =>
            {
                this.AddShortcutKeyPreview(showStockShortcutKey);
                this.AddShortcutKeyPreview(goBackShortcutKey);
                this.viewModel.PropertyChanged += this.ViewModel_PropertyChanged;
                this.ApplyIndustryColumnDisplayIndex();

                this.ExecuteOneTimeTaskOnControlUnloaded(() =>
                {
                    this.RemoveShortcutKeyPreview(showStockShortcutKey);
                    this.RemoveShortcutKeyPreview(goBackShortcutKey);
                    this.viewModel.PropertyChanged -= this.ViewModel_PropertyChanged;
                    this.imageLoader.StopImageRefresher();
                    ScreenKeyboard.Close();
                    // The view model passed to the constructor is disposed when this page unloads.
                    this.viewModel.Dispose();
                });
            });
        }

        private string GetShowStockButtonText()
        {
            // With no hotkey or an empty key value the button shows only the localized label;
            // otherwise the key follows in brackets, e.g. label plus "【F5】".
            var hotKey = ObjectsContainer.GetObject<IHotKeyRepository>().Get(HotKeyActionType.Stock);
            if (hotKey == null || string.IsNullOrEmpty(hotKey.Value))
            {
                return "门店库存".Localize();
            }

            return string.Format("{0}【{1}】", "门店库存".Localize(), hotKey.Value);
        }

        private bool IsScreenKeyboardEnabled()
        {
            // Only a stored "1" counts as enabled; a missing setting defaults to "0", and any
            // other value reads as disabled.
            return ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.IsKeyboard, "0") == "1";
        }

        private void Btn_ShowScreenKeyboard(object sender, RoutedEventArgs e)
        {
            this.txtBarcode.Focus();

            // Flips the persisted flag first, so RefreshScreenKeyboardState below reads the new
            // value.
            bool enable = !this.IsScreenKeyboardEnabled();
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.IsKeyboard, enable ? "1" : "0", "");
            this.RefreshScreenKeyboardState();

            if (enable)
            {
                ScreenKeyboard.Show(this.txtBarcode);
            }
            else
            {
                ScreenKeyboard.Close();
            }
        }

        private void RefreshScreenKeyboardState()
        {
            bool enable = this.IsScreenKeyboardEnabled();
            ScreenKeyboard.SetEnable(this.txtBarcode, enable);
            // A disabled keyboard is shown by dimming the button to 45% opacity, not by disabling
            // it.
            this.BtnScreenKeyboard.Opacity = enable ? 1 : 0.45;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a replaced result list triggers auto-selection; other property changes are
            // ignored.
            if (e.PropertyName != "CurrentProductList")
            {
                return;
            }

            // Queued at Background priority so it runs after higher-priority dispatcher work such
            // as binding and layout, letting the grid's Items reflect the new list first.
            this.Dispatcher.BeginInvoke(new Action(this.SelectFirstProduct), DispatcherPriority.Background);
        }

        private void SelectFirstProduct()
        {
            // An empty result clears any selection left from the previous list.
            if (this.DataGrid_Products.Items.Count <= 0)
            {
                this.DataGrid_Products.SelectedItems.Clear();
                return;
            }

            // Passes false so keyboard focus stays in the barcode box.
            this.SelectProductByIndex(0, false);
        }

        private void ApplyIndustryColumnDisplayIndex()
        {
            // Only the Default and GJL industry versions reorder columns; other versions keep the
            // order declared in XAML.
            switch (PosClientContext.IndustryVersion)
            {
                case IndustryVersion.Default:
                case IndustryVersion.GJL:
                    this.ApplyColumnDisplayIndex(
                        ProductColumn,
                        Attr1Column,
                        Attr2Column,
                        Attr6Column,
                        StockColumn,
                        PriceColumn,
                        DepositColumn,
                        StockPositionColumn);
                    break;
            }
        }

        /// <summary>
        /// A column's position in the argument list becomes its DisplayIndex. A null entry is
        /// skipped but still uses its slot: if Attr1Column were null, Attr2Column would still get
        /// index 2.
        /// </summary>
        private void ApplyColumnDisplayIndex(params DataGridColumn[] columns)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                if (columns[i] != null)
                {
                    columns[i].DisplayIndex = i;
                }
            }
        }

        private void Image_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only for images bound to an SProduct row.
            var img = sender as Image;
            var product = img?.DataContext as SProduct;
            if (img == null || product == null)
            {
                return;
            }

            this.imageLoader.CheckProductImagePath(img, PeltaLin.Domain.Objects.ProductType.Product, product.ProductImagePath);
        }

        private void txtBarcode_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.imageLoader.StopImageRefresher();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up/Down move the grid selection from anywhere in the window, but not while the
            // column settings panel is visible. The key is consumed only when the grid has rows.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (this.HeaderColumnSetting.Visibility != Visibility.Visible)
                {
                    if (this.MoveProductSelectedIndex(e.Key == Key.Down ? 1 : -1))
                    {
                        e.Handled = true;
                    }
                }

                return;
            }

            if (e.Key != Key.Return && e.Key != Key.Enter)
            {
                return;
            }

            var viewModel = this.DataContext as SearchProductPageViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Enter searches when no list exists yet or the trimmed text differs from the last
            // searched barcode (null read as empty). Otherwise it adds the selected rows. Example:
            // results shown for "123", user types "1234", Enter searches; pressing Enter again
            // unchanged adds the selection and closes if AddToReturn succeeds.
            if (viewModel.CurrentProductList == null || ((this.txtBarcode.Text ?? string.Empty).Trim() != (viewModel.CurrBarCode ?? string.Empty)))
            {
                if (viewModel.SearchCommand.CanExecute(null))
                {
                    viewModel.SearchCommand.Execute(null);
                }
            }
            else
            {
                if (viewModel.AddToReturn(this.DataGrid_Products.SelectedItems))
                {
                    this.Close();
                }
            }

            // Enter is consumed whenever a view model is present, even if the search command could
            // not execute.
            e.Handled = true;
        }

        private bool MoveProductSelectedIndex(int offset)
        {
            int count = this.DataGrid_Products.Items.Count;
            if (count <= 0)
            {
                return false;
            }

            // With no selection either key selects the first row. Otherwise the offset is applied
            // and clamped: with 5 rows, Down on index 4 gives 5 and clamps back to 4. It still
            // returns true, so the key is consumed.
            int index = this.DataGrid_Products.SelectedIndex;
            if (index < 0)
            {
                index = 0;
            }
            else
            {
                index += offset;
            }

            if (index < 0)
            {
                index = 0;
            }
            if (index >= count)
            {
                index = count - 1;
            }

            this.SelectProductByIndex(index, false);
            return true;
        }

        private void SelectProductByIndex(int index, bool focusDataGrid)
        {
            // Out-of-range indexes are ignored, so callers need not check the count.
            if (index < 0 || index >= this.DataGrid_Products.Items.Count)
            {
                return;
            }

            var item = this.DataGrid_Products.Items[index];

            // Clearing first leaves exactly one row selected even if several were selected before.
            this.DataGrid_Products.SelectedItems.Clear();
            this.DataGrid_Products.SelectedItem = item;
            this.DataGrid_Products.ScrollIntoView(item);

            if (focusDataGrid)
            {
                this.DataGrid_Products.Focus();
            }
        }
        private void Btn_Close(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as SearchProductPageViewModel;
            if (viewModel != null)
            {
                // Resets ReturnProducts to an empty list before closing, dropping anything set
                // earlier.
                viewModel.ReturnProducts = new List<Domain.Objects.Product>();
            }
            this.Close();
        }
        #region 列表显示设置
        private void Btn_ShowSetting(object sender, RoutedEventArgs e)
        {
            this.HeaderColumnSetting.Visibility = Visibility.Visible;
            var repSystemSetting = ObjectsContainer.GetObject<ISystemSettingRepository>();

            // Ten '1's means every column is visible. A view model default replaces this, and a
            // stored setting overrides both.
            string showColumnStr = "1".PadRight(10, '1');

            var viewModel = this.DataContext as SearchProductPageViewModel;
            if (viewModel != null)
            {
                showColumnStr = viewModel.RefreshShowColumnGetDefault();
            }

            showColumnStr = repSystemSetting.GetValue(SystemSettingKey.商品搜索页面展示字段, showColumnStr);

            // Each flag position maps to one check box. This order must match the append order in
            // Btn_HideSetting, since both read and write the same stored string.
            this.ColShowImage.IsChecked = this.CheckColumnVisiable(showColumnStr, 0);
            this.ColShowBarcode.IsChecked = this.CheckColumnVisiable(showColumnStr, 1);
            this.ColShowAttr4.IsChecked = this.CheckColumnVisiable(showColumnStr, 2);
            this.ColShowAttr6.IsChecked = this.CheckColumnVisiable(showColumnStr, 3);
            this.ColShowAttr1.IsChecked = this.CheckColumnVisiable(showColumnStr, 4);
            this.ColShowAttr2.IsChecked = this.CheckColumnVisiable(showColumnStr, 5);
            this.ColShowPrice.IsChecked = this.CheckColumnVisiable(showColumnStr, 6);
            this.ColShowStock.IsChecked = this.CheckColumnVisiable(showColumnStr, 7);
            this.ColShowStockPosition.IsChecked = this.CheckColumnVisiable(showColumnStr, 8);
            this.ColShowDepositCount.IsChecked = this.CheckColumnVisiable(showColumnStr, 9);

        }

        private bool CheckColumnVisiable(string setting, int index, char equalsValue = '1')
        {
            // A missing or short setting reads as unchecked, e.g. a stored 8-character string
            // leaves the stock position and deposit count boxes unchecked.
            if (string.IsNullOrEmpty(setting))
            {
                return false;
            }
            if (setting.Length <= index)
            {
                return false;
            }
            return setting[index] == equalsValue;
        }
                
        private void Btn_HideSetting(object sender, RoutedEventArgs e)
        {
            this.HeaderColumnSetting.Visibility = Visibility.Collapsed;
            var repSystemSetting = ObjectsContainer.GetObject<ISystemSettingRepository>();
            StringBuilder sb = new StringBuilder();
            sb.Append(this.ColShowImage.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowBarcode.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowAttr4.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowAttr6.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowAttr1.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowAttr2.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowPrice.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowStock.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowStockPosition.IsChecked.Value ? "1" : "0");
            sb.Append(this.ColShowDepositCount.IsChecked.Value ? "1" : "0");
            // The same ten-flag string is persisted and then handed to the view model so the grid
            // updates without reloading.
            repSystemSetting.Set(SystemSettingKey.商品搜索页面展示字段, sb.ToString(), "");

            var viewModel = this.DataContext as SearchProductPageViewModel;
            if (viewModel != null)
            {
                viewModel.RefreshShowColumn(sb.ToString());
            }
            this.txtBarcode.Focus();
        }
        #endregion
        private void ShowStockInBrotherStore(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as SearchProductPageViewModel;
            if (viewModel != null)
            {
                // Index of the last entry in SelectedItems, so with several rows selected only
                // that one product's stock is shown; with none, -1 leads to the prompt below.
                int index = (this.DataGrid_Products.SelectedItems?.Count ?? 0) - 1;
                if (index >= 0)
                {
                    var product = this.DataGrid_Products.SelectedItems[index] as SProduct;
                    if (product != null)
                    {
                        viewModel.ShowStockInBrotherStore(product.UId);
                    }
                }
                else
                {
                    PeltaLin.UIKit.Controls.MessageBox.OKShow(this, "请先选择商品！".Localize(), "提示".Localize());
                }
            }
            // Focus returns to the barcode box whether or not a product was chosen.
            this.txtBarcode.Focus();
        }

        /// <summary>
        /// 添加选中的商品至购物车
        /// </summary>
        private void Btn_AddProductsToCart(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as SearchProductPageViewModel;
            if (viewModel != null)
            {
                // The window closes only when AddToReturn reports success; otherwise the user
                // stays on the search.
                if (viewModel.AddToReturn(this.DataGrid_Products.SelectedItems))
                {
                    this.Close();
                }
                else
                {
                    this.txtBarcode.Focus();
                }
            }
            this.txtBarcode.Focus();
        }

        /// <summary>
        /// Double-clicking the grid adds the selected rows exactly as the add button does.
        /// </summary>
        private void dg_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = this.DataContext as SearchProductPageViewModel;
            if (viewModel != null)
            {
                if (viewModel.AddToReturn(this.DataGrid_Products.SelectedItems))
                {
                    this.Close();
                }
                else
                {
                    this.txtBarcode.Focus();
                }
            }
            this.txtBarcode.Focus();
        }

    }
}
