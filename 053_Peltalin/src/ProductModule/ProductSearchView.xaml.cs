/*
 * Runs a modal product search window. The search box drives the query, and each result is a
 * checkbox whose focus or click selects a ProductSearchItemViewModel. Enter or a click closes the
 * window with DialogResult true. The view model is shared as DataContext and is handed
 * SearchGetFocus so it can send focus back to the search box. Result thumbnails go through one
 * ProductImageLoader, whose refresher is stopped when the search text changes and when the window
 * closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;

namespace PeltaLin.ProductModule
{
    /// <summary>
    /// ProductSearchView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSearchView : PeltaLin.UIKit.Controls.WindowEx
    {
        /// <summary>
        /// Same instance as DataContext; every handler reaches the view model through this field.
        /// </summary>
        private ProductSearchViewModel tempViewModel;
        
        private readonly Views.Controls.ProductImageLoader imageLoader = new Views.Controls.ProductImageLoader();

        public ProductSearchView(ProductSearchViewModel viewModel)
        {
            this.InitializeComponent();
            this.WindowState = WindowState.Normal;
            tempViewModel = viewModel;
            this.DataContext = tempViewModel;
            // Data is cleared at construction, so a reused view model does not open with the
            // previous search's data.
            tempViewModel.ClearData();

            // Deferred until the controls load. The caret goes to the end of any existing text
            // with nothing selected, and the focus callback is handed over only once txtSearch
            // exists.
            this.ExecuteOneTimeTaskOnControlLoaded(() =>
            {
                this.txtSearch.Select(txtSearch.Text.Length, 0);
                tempViewModel.SelectProductGetFocus = new Action(SearchGetFocus);
            });
        }

        #region 事件处理逻辑
        private void productBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null) return;
            var clickModel = checkBox.DataContext as ProductSearchItemViewModel;
            if (clickModel == null) return;
            // A click runs the item's own select command, then sets DialogResult and closes the
            // window as accepted.
            clickModel.SelectCommand?.Execute(null);
            this.DialogResult = true;
            this.Close();
        }
        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up or Down moves focus into the product list and clears the current selection; the
            // return keeps that key out of the Enter check.
            if (e.Key.Equals(Key.Down) || e.Key.Equals(Key.Up))
            {
                product.Focus();
                tempViewModel.ClearCommand?.Execute(null);
                return;
            }
            if (e.Key.Equals(Key.Return))
            {
                // Enter confirms with whatever item is currently selected; sender and args are
                // unused, so nulls are passed.
                Btn_Confirm(null, null);
            }
        }
        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit to the query stops the image refresher started for the earlier results.
            this.imageLoader.StopImageRefresher();
        }

        private void Image_Loaded(object sender, RoutedEventArgs e)
        {
            Image image = sender as Image;
            ProductSearchItemViewModel item = image?.DataContext as ProductSearchItemViewModel;
            if (image == null || item == null) return;

            // A thumbnail path, when present, is loaded directly. Otherwise the loader checks the
            // full image path, which is null when Product is null.
            string minPicPath = item.Product?.minPicPath;
            if (!string.IsNullOrEmpty(minPicPath))
            {
                var bitmap = Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(minPicPath, false, false);
                this.imageLoader.RefreshProductImage(image, ProductType.Normal, bitmap);
            }
            else
            {
                this.imageLoader.CheckProductImagePath(image, ProductType.Normal, item.Product?.path);
            }
        }
        #endregion

        #region private method
        /// <summary>
        /// 根据用户操作，设置搜索框获取焦点
        /// </summary>
        private void SearchGetFocus()
        {
            this.txtSearch.Focus();
            var len = txtSearch.Text.Length;
            this.txtSearch.SelectionStart = len;
        }

        private void productCheckBox_GotFocus(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null) return;
            var productSearchItemViewModel = checkBox.DataContext as ProductSearchItemViewModel;
            if (productSearchItemViewModel == null) return;
            // The previous selection is cleared first, so the focused item ends up the only one
            // marked selected and becomes SelectItem.
            this.tempViewModel.ClearCommand?.Execute(null);
            productSearchItemViewModel.IsSelected = true;
            this.tempViewModel.SelectItem = productSearchItemViewModel;
        }
        #endregion

        private void Btn_Confirm(object sender, RoutedEventArgs e)
        {
            this.tempViewModel?.ConfirmCommand();
            this.DialogResult = true;
            this.Close();
        }

        private void Btn_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void productCheckBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Return))
            {
                Btn_Confirm(null, null);
            }
        }

        /// <summary>
        /// Stops the loader so no image refresh keeps running after the window is gone.
        /// </summary>
        protected override void OnClosed()
        {
            imageLoader.StopImageRefresher();
            base.OnClosed();
        }
    }
}
