/*
 * Product list for choosing among several discount card search matches. When it becomes visible,
 * the search box takes focus and its text is selected; when it is hidden or unloaded, the shared
 * image loader stops refreshing. Each row image is checked against its product's path as it loads.
 * A left-click on a row runs that row's ClickCommand, except when the click landed inside a
 * CheckBox, which handles its own toggle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode;
using PeltaLin.LabelPriceTagModule.Views.Controls;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views.DiscountCode
{
    /// <summary>
    /// 打折卡批量商品选择View
    /// </summary>
    public partial class DiscountCodeProductSearchView : UserControl
    {
        /// <summary>
        /// 商品图片读取工具
        /// </summary>
        private readonly ProductImageLoader productImageLoader;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DiscountCodeProductSearchView()
        {
            this.InitializeComponent();
            this.productImageLoader = new ProductImageLoader();
        }

        #region 事件响应

        /// <summary>
        /// 显示状态改变
        /// </summary>
        private void DiscountCodeProductSearchView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Showing the list moves focus into the search box so typing starts a search right
            // away.
            if (this.IsVisible)
            {
                if (this.txtProductSelectorSearchBox != null)
                {
                    this.txtProductSelectorSearchBox.Focus();
                    this.txtProductSelectorSearchBox.SelectAll();
                }

                return;
            }

            // Reached only when the control is hidden; image refreshing stops until rows load
            // again.
            this.productImageLoader.StopImageRefresher();
        }

        private void DiscountCodeProductSearchView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.productImageLoader.StopImageRefresher();
        }

        /// <summary>
        /// 图片加载后手动刷新
        /// </summary>
        private void ProductSelectorImage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is Image productImage))
            {
                return;
            }

            // A row whose Product is null passes a null path to the loader.
            if (productImage.DataContext is DiscountCodeProductSearchItemViewModel productItem)
            {
                this.productImageLoader.CheckProductImagePath(
                    productImage,
                    Controls.ProductType.Product,
                    productItem.Product?.path);
            }
        }

        /// <summary>
        /// 列表项鼠标点击事件
        /// </summary>
        private void ProductSelectorItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks inside a row's CheckBox are skipped so the row command does not run alongside
            // the toggle.
            if (FindParent<CheckBox>(e.OriginalSource as DependencyObject) != null)
            {
                return;
            }

            // The clicked row is found through the sender's DataContext; other DataContext types
            // are ignored.
            DiscountCodeProductSearchItemViewModel productItem = (sender as FrameworkElement)?.DataContext as DiscountCodeProductSearchItemViewModel;
            if (productItem != null)
            {
                LabelPricePrintHelper.RunCommand(productItem.ClickCommand, null);
            }
        }

        /// <summary>
        /// 在视觉树中查找父级元素
        /// </summary>
        /// <typeparam name="T">查找的类型</typeparam>
        /// <param name="source">起始元素</param>
        private static T FindParent<T>(DependencyObject source) where T : DependencyObject
        {
            // The search starts at the source itself, so a source that is already a T is returned.
            DependencyObject current = source;
            while (current != null)
            {
                if (current is T parent)
                {
                    return parent;
                }

                current = VisualTreeHelper.GetParent(current);
            }

            // Null means the walk reached the root of the visual tree without meeting a T, or the
            // source was null.
            return null;
        }

        #endregion
    }
}
