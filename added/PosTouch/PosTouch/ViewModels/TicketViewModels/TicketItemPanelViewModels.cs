using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The sizes panel of the ticket item editor (ProductSizeAllView): the products sold under the
    /// line's barcode (one per size/series), the chosen one marked. Held in no part; written from
    /// the editor's template selectors.
    /// </summary>
    public class ProductSizeAllViewModel : BaseWinFormViewModel<ProductSizeAllViewModel>
    {
        private Product selectedProduct;

        public ProductSizeAllViewModel(Product product)
        {
            selectedProduct = product;
            var products = string.IsNullOrEmpty(product.barcode)
                ? Enumerable.Empty<Product>()
                : ObjectsContainer.GetObject<IProductRepository>().GetProductByBarcode(product.barcode) ?? Enumerable.Empty<Product>();
            Products = new ObservableCollection<Product>(products);
        }

        public ObservableCollection<Product> Products { get; private set; }

        public Product SelectedProduct
        {
            get { return selectedProduct; }
            set
            {
                selectedProduct = value;
                NotifyPropertyChanged(o => o.SelectedProduct);
            }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(o => { var product = o as Product; if (product != null) SelectedProduct = product; }); }
        }
    }

    /// <summary>
    /// A choice among colours or sizes of the store's colour/size lists (ProductColorSize) for the
    /// ticket item editor's colour and size panels.
    /// </summary>
    public abstract class ProductColorSizeChoiceViewModel<TViewModel> : BaseWinFormViewModel<TViewModel>
        where TViewModel : class
    {
        private ProductColorSize selectedItem;

        protected ProductColorSizeChoiceViewModel(IEnumerable<ProductColorSize> items, string selectedName)
        {
            Items = new ObservableCollection<ProductColorSize>((items ?? Enumerable.Empty<ProductColorSize>()).OrderBy(o => o.orderNumber ?? 0));
            selectedItem = Items.FirstOrDefault(o => o.name == selectedName);
        }

        public ObservableCollection<ProductColorSize> Items { get; private set; }

        public ProductColorSize SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                NotifyPropertyChanged("SelectedItem");
            }
        }

        public IViewCommand SelectCommand
        {
            get { return new ActionCommand(o => { var item = o as ProductColorSize; if (item != null) SelectedItem = item; }); }
        }
    }

    /// <summary>The colour panel of the ticket item editor (ProductColorGroupView). Held in no part.</summary>
    public class ProductMoreColorViewModel : ProductColorSizeChoiceViewModel<ProductMoreColorViewModel>
    {
        public ProductMoreColorViewModel(IEnumerable<ProductColorSize> colors, string selectedColor)
            : base(colors, selectedColor)
        {
        }
    }

    /// <summary>The size panel of the ticket item editor (ProductSizeGroupView). Held in no part.</summary>
    public class ProductMoreSizeViewModel : ProductColorSizeChoiceViewModel<ProductMoreSizeViewModel>
    {
        public ProductMoreSizeViewModel(IEnumerable<ProductColorSize> sizes, string selectedSize)
            : base(sizes, selectedSize)
        {
        }
    }

    /// <summary>
    /// The discount panel of the DQ edition's ticket item editor (DQOrderProductDiscountView): fixed
    /// discount rates, a tap sets the edited line's rate. Held in no part.
    /// </summary>
    public class DQOrderProductDiscount : BaseWinFormViewModel<DQOrderProductDiscount>
    {
        private readonly TicketItemForRetailViewModel ticketItem;

        public DQOrderProductDiscount(TicketItemForRetailViewModel ticketItem, IEnumerable<decimal> rates)
        {
            this.ticketItem = ticketItem;
            Rates = new ObservableCollection<decimal>(rates ?? Enumerable.Empty<decimal>());
        }

        public ObservableCollection<decimal> Rates { get; private set; }

        public IViewCommand SelectRateCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (o is decimal)
                    {
                        ticketItem.DiscountRate = (decimal)o;
                    }
                });
            }
        }
    }
}
