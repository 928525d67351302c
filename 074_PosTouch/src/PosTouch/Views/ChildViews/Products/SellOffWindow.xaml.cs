/*
 * Opens the sell-off window over the shared SellOffViewModel instance, registering the window on
 * it and initialising its data. It also hosts a category product selector whose optional nodes and
 * add entries are switched off. Close(bool) lets the view model optionally clear its cache, then
 * refresh its product identifiers, before the window closes.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Products;

namespace PosTouch.Views.ChildViews.Products
{
    /// <summary>
    /// SellOffWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SellOffWindow : Window
    {
        public SellOffWindow()
            : base()
        {
            this.InitializeComponent();
            SellOffViewModel.Current().SellOffWindow = this;
            SellOffViewModel.Current().InitData();
            this.DataContext = SellOffViewModel.Current();


            var categoryProductSelector = new CategoryProductSelectorViewModel
            {
                EnableAddNoneBarcodeProduct = false,
                DisableShowPassProductNode = true,
                DisableShowPromotionComboNode = true,
                EnableShowAddProductEntry = false,
                EnableShowAddCategoryEntry = false,
                IsMergeSpecProduct = false,
                EnableHideFromClient = false
            };

            //向CategoryProductSelectorViewModel注入SellOffProductInput类，用于独立展示类别商品
            categoryProductSelector.ProductInput = new SellOffProductInput();
            // Load runs only after ProductInput is set, so the selector loads with the sell-off
            // input already in place.
            categoryProductSelector.Load();
            productCenter.DataContext = categoryProductSelector;
        }

        public void Close(bool isClearCache)
        {
            if(isClearCache) SellOffViewModel.Current().ClearCache();
            SellOffViewModel.Current().RefreshSellOffProductUids();
            this.Close();
        }
    }
}
