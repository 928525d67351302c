using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The quick-cashier product panel (RapiCashierProductView): the products set up for quick
    /// sale (IProductRapiCashierRepository, in their sort order) page by page, the page size given
    /// by the view's height, with the no-barcode product first. A product chosen goes to
    /// AddProductAction; a no-barcode sale's price to AddNoneProductAction.
    /// </summary>
    public class ProductRapiCashierViewModel : BaseWinFormViewModel<ProductRapiCashierViewModel>
    {
        public ProductRapiCashierViewModel()
        {
            Pager = new ViewPager<ProductRapiCashierItemViewModel> { UseAsyncLoad = false };
            Pager.LoadPage = LoadPage;
        }

        public ViewPager<ProductRapiCashierItemViewModel> Pager { get; private set; }

        /// <summary>
        /// Sells a quick-cashier product (set by the cart that shows the panel).
        /// </summary>
        public Action<Product> AddProductAction { get; set; }

        /// <summary>
        /// Sells a product without barcode at the price typed.
        /// </summary>
        public Action<decimal> AddNoneProductAction { get; set; }

        private IEnumerable<ProductRapiCashierItemViewModel> LoadPage(ViewPager<ProductRapiCashierItemViewModel> pager)
        {
            var items = new List<ProductRapiCashierItemViewModel>();
            var pageNum = Math.Max(1, pager.CurrentPageNum);
            var pageSize = Math.Max(1, pager.PageSize);
            if (pageNum == 1)
            {
                items.Add(new NoneBarcodeProductRapiCashierItemViewModel(this));
            }
            int count;
            var entries = ObjectsContainer.GetObject<IProductRapiCashierRepository>(false)?.Get(pageNum, pageSize, out count) ?? Enumerable.Empty<ProductRapiCashier>();
            var products = ObjectsContainer.GetObject<IProductRepository>(false);
            foreach (var entry in entries.Where(T => T.Enable != 0))
            {
                var product = products?.GetProductByUId(entry.ProductUId);
                if (product != null)
                {
                    items.Add(new ProductRapiCashierItemViewModel(this, product));
                }
            }
            return items;
        }
    }

    /// <summary>
    /// One product of the quick-cashier panel: its name, price and picture.
    /// </summary>
    public class ProductRapiCashierItemViewModel : BaseWinFormViewModel<ProductRapiCashierItemViewModel>
    {
        public ProductRapiCashierItemViewModel(ProductRapiCashierViewModel productRapiCashierViewModel)
        {
            ParentViewModel = productRapiCashierViewModel;
        }

        public ProductRapiCashierItemViewModel(ProductRapiCashierViewModel productRapiCashierViewModel, Product product)
            : this(productRapiCashierViewModel)
        {
            Product = product;
            ProductName = product.name;
            Price = product.sellPrice;
            ProductImage = PeltaLin.Domain.Objects.ProductImage.GetProductImageSourceWithIndustryVersion(product.minPicPath);
        }

        public ProductRapiCashierViewModel ParentViewModel { get; private set; }

        public Product Product { get; private set; }

        public string ProductName { get; set; }

        public decimal Price { get; set; }

        public ImageSource ProductImage { get; set; }

        public IViewCommand ProductSelectCommand
        {
            get { return new ActionCommand(obj => { if (Product != null) ParentViewModel.AddProductAction?.Invoke(Product); }); }
        }
    }

    /// <summary>
    /// The price of a sale without barcode (NoneBarcodeEditPage): confirming takes a price above 0
    /// (NoneBarcodeProductPrice) and closes the page with OK.
    /// </summary>
    public class NoneBarcodeEditViewModel : BaseWinFormViewModel<NoneBarcodeEditViewModel>
    {
        private string priceText;

        public string PriceText
        {
            get { return priceText; }
            set
            {
                priceText = value;
                NotifyPropertyChanged(o => o.PriceText);
            }
        }

        public decimal NoneBarcodeProductPrice { get; private set; }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    decimal price;
                    if (!decimal.TryParse(PriceText, out price) || price <= 0)
                    {
                        return;
                    }
                    NoneBarcodeProductPrice = price;
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                        CurrentPage.Back();
                    }
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                        CurrentPage.Back();
                    }
                });
            }
        }
    }
}
