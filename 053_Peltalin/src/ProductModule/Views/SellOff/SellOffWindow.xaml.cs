/*
 * Builds the sell-off window: a product selector goes into the center panel, and the view model
 * from ProductSellOffViewModel.Current() becomes the DataContext. Picks and removals in the
 * selector go through SellOffProductHandler, which forwards the first product of each result to
 * the view model it also gets from Current(). The view model receives this window and loads its
 * data in the constructor. On Loaded, the history detail may open, using the owner passed in at
 * construction.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ProductModule.ViewModels.SellOff;
using PeltaLin.UIKit.Controls;
using System.Linq;
using System.Windows;

namespace PeltaLin.ProductModule.Views.SellOff
{
    /// <summary>
    /// SellOffWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SellOffWindow : WindowEx
    {
        /// <summary>
        /// The owner is handed on to the history detail when it opens on Loaded.
        /// </summary>
        private BaseWindowOwner baseWindowOwner
        {
            get;
            set;
        }
        private readonly ProductSelectorView productSelectorView;
        public SellOffWindow(BaseWindowOwner owner)
        {
            InitializeComponent();
            baseWindowOwner = owner;
            productSelectorView = new ProductSelectorView();
            var productSelectorViewSetting = new ProductSelectorViewSetting
            {
                EnableCategoryHideFromClient = false,
                EnableShowCreateCategoryNode = false,
                EnableShowCreateProductNode = false,
                EnableShowPassProductCategoryNode = false,
                EnableShowPromotionComboNode = false,
                EnableShowNullBarcodeProductNode = false,
                SearchPromotionComboEnabled = false,
                ProductHandler = new SellOffProductHandler(productSelectorView),
                StartMode = ProductSelectorMode.Standard,
            };
            productSelectorView.SetProductHandler(productSelectorViewSetting);
            productCenter.Children.Add(productSelectorView);

            ProductSellOffViewModel viewModel = ProductSellOffViewModel.Current();
            viewModel.SellOffWindow = this;
            base.DataContext = viewModel;
            // InitData runs after the window is assigned and DataContext is set, so the view model
            // can already reach this window while it loads.
            viewModel.InitData();
            this.Loaded += SellOffWindow_Loaded;
        }

        internal void RefreshProducts()
        {
            productSelectorView.RefreshCategoryProducts();
        }
        private void SellOffWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The history detail opens automatically only when neither the Welvebex context nor
            // the Chinese food mode is enabled.
            if (!PosClientContextWelvebex.Enabled && !PosClientContext.IsChineseFood)
            {
                ProductSellOffViewModel.Current().DoOpenHistoryDetail(false, baseWindowOwner);
            }
        }
    }
    /// <summary>
    /// Bridges selector events to ProductSellOffViewModel.Current(): a picked product is added, and
    /// a removed product is removed by its uId.
    /// </summary>
    public class SellOffProductHandler : IProductHandler
    {
        private ProductSelectorView productSelectorView;
        public SellOffProductHandler(ProductSelectorView productSelectorView)
        {
            this.productSelectorView = productSelectorView;
        }

        public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
        {
            //商品被移除之后的方法回调
            if (productSelected.NodeType.Equals("Product") && productSelected is ProductSelectedResult p)
            {
                var resultProducts = p.Products;
                // Only the first product is used, so a result holding two products removes just
                // the first one's uId; a null or empty list does nothing.
                if (resultProducts != null && resultProducts.Count() > 0)
                {
                    var resultProduct = resultProducts.ToList()[0];
                    ProductSellOffViewModel.Current().RemoveItem(resultProduct.uId);
                }
            }
        }

        public bool OnSearchKeyChanged(string keyword)
        {
            //搜索框搜索内容变化时回调
            return false;
        }

        public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
        {
            //商品被选中之后的方法回调
            if (productSelected.NodeType.Equals("Product") && productSelected is ProductSelectedResult p)
            {
                var resultProducts = p.Products;
                if (resultProducts != null && resultProducts.Count() > 0)
                {
                    var resultProduct = resultProducts.ToList()[0];
                    // The whole first product object goes to AddProduct, not just its uId.
                    ProductSellOffViewModel.Current().AddProduct(resultProduct);
                }
            }
        }
    }
}
