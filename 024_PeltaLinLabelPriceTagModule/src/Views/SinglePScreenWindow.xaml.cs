/*
 * Code-behind for a window where the user searches for products, selects some and sets print
 * quantities. The search, selection and confirm logic sits in ScreenSinglePViewModel, which
 * receives the caller's callbacks plus this window's Close. The window takes its owner's size,
 * focuses the search box once loaded, and passes each item image to one ProductImageLoader as the
 * image loads.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.LabelPriceTagModule.ViewModels;
using PeltaLin.LabelPriceTagModule.Views.Controls;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
    /// <summary>
    /// 单排版窗口 - 查询商品、选择商品并设置打印数量
    /// </summary>
    public partial class SinglePScreenWindow : WindowEx
    {
        /// <summary>
        /// 商品图片异步加载器
        /// </summary>
        private readonly ProductImageLoader imageLoader;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="owner">父窗口</param>
        /// <param name="inputKey">编码或名称</param>
        /// <param name="products">已有商品列表</param>
        /// <param name="searchProducts">搜索回调(关键词 -> 商品列表)</param>
        /// <param name="confirmProducts">确认回调(选中商品列表)</param>
        /// <param name="cancelAction">取消回调，可为null</param>
        public SinglePScreenWindow(Window owner, string inputKey,
            IEnumerable<Product> products,
            Func<string, List<Product>> searchProducts,
            Action<List<Product>> confirmProducts,
            Action cancelAction = null)
        {
            // Must run first so that named elements such as txtSearchBox exist before the event
            // handlers use them.
            InitializeComponent();

            // 初始化图片加载器
            imageLoader = new ProductImageLoader();

            // ActualWidth and ActualHeight are 0 while the owner is not laid out yet. Each size is
            // checked on its own, and a zero value leaves that dimension at its XAML default.
            if (owner != null)
            {
                this.Owner = owner;
                if (owner.ActualWidth > 0)
                {
                    this.Width = owner.ActualWidth;
                }
                if (owner.ActualHeight > 0)
                {
                    this.Height = owner.ActualHeight;
                }
            }

            // Close is passed as a delegate so the view model can close the window without holding
            // a reference to it.
            DataContext = new ScreenSinglePViewModel(inputKey, products,
                searchProducts, confirmProducts, this.Close, cancelAction);
        }

        /// <summary>
        /// 窗口加载时，默认选中检索框项
        /// </summary>
        private void SinglePScreenWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus followed by SelectAll means the first keystroke replaces any text the box
            // already holds.
            if (txtSearchBox != null)
            {
                txtSearchBox.Focus();
                txtSearchBox.SelectAll();
            }
        }

        /// <summary>
        /// 图片异步加载 - 使用ProductImageLoader组件
        /// </summary>
        private void Image_Loaded(object sender, RoutedEventArgs e)
        {
            // Images not bound to a SinglePItemViewModel are skipped. A null CurrProduct sends a
            // null path to the loader through the ?. operator.
            if (sender is Image image && image.DataContext is SinglePItemViewModel viewModel)
            {
                imageLoader.CheckProductImagePath(image, Controls.ProductType.Product, viewModel.CurrProduct?.path);
            }
        }
    }
}
