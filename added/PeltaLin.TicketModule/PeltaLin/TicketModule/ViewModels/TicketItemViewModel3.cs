using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.ViewModels
{
    /// <summary>
    /// One sold line of a ticket shown in the ticket history (TicketViewModel3's
    /// TicketItemViewModels): the stored line, its place in the list, whether it is a packaging
    /// line of the ticket and how much of it has been returned. Held in no part; written from its
    /// callers (TicketViewModel3, TicketViewModel3FromTicketQuery, TicketReturnPartialProductViewModel,
    /// ProductListView, whose ProductItemView shows it).
    /// </summary>
    public class TicketItemViewModel3 : Bindable
    {
        private int? _number;
        private bool _isPackageItem;
        private long _sourcePackageItemId;
        private decimal? _returnQuantity;
        private decimal? _returnTotalAmount;
        private ProductViewModel _productViewModel;

        public TicketItemViewModel3(TicketViewModel3 ticketViewModel, TicketItem ticketItem, bool enableShowOrderAmount)
        {
            TicketViewModel = ticketViewModel;
            TicketItem = ticketItem;
            EnableShowOrderAmount = enableShowOrderAmount;
        }

        /// <summary>
        /// The ticket the line belongs to.
        /// </summary>
        public TicketViewModel3 TicketViewModel { get; private set; }

        /// <summary>
        /// The stored line.
        /// </summary>
        public TicketItem TicketItem { get; internal set; }

        /// <summary>
        /// The product sold on the line, as the return and exchange pages describe it (null when
        /// the product is no longer in the catalogue).
        /// </summary>
        public ProductViewModel ProductViewModel
        {
            get
            {
                if (_productViewModel == null && TicketItem != null)
                {
                    var product = ObjectsContainer.GetObject<IProductRepository>(false)?.GetProductByUId(TicketItem.ProductUId);
                    if (product != null)
                    {
                        _productViewModel = new ProductViewModel(product);
                    }
                }
                return _productViewModel;
            }
        }

        /// <summary>
        /// Whether the cashier may see the line's amounts (false under blind hand-over).
        /// </summary>
        public bool EnableShowOrderAmount { get; private set; }

        /// <summary>
        /// 1-based place of the line in the ticket.
        /// </summary>
        public int? Number
        {
            get { return _number; }
            set
            {
                _number = value;
                RaiseNotifyPropertyChanged("Number");
            }
        }

        /// <summary>
        /// Whether the line is a packaging line (打包盒) of the ticket; SourcePackageItemId is its
        /// package item on the server.
        /// </summary>
        public bool IsPackageItem
        {
            get { return _isPackageItem; }
            set
            {
                _isPackageItem = value;
                RaiseNotifyPropertyChanged("IsPackageItem");
            }
        }

        public long SourcePackageItemId
        {
            get { return _sourcePackageItemId; }
            set
            {
                _sourcePackageItemId = value;
                RaiseNotifyPropertyChanged("SourcePackageItemId");
            }
        }

        /// <summary>
        /// Quantity of the line already returned (null while unknown).
        /// </summary>
        public decimal? ReturnQuantity
        {
            get { return _returnQuantity; }
            set
            {
                _returnQuantity = value;
                RaiseNotifyPropertyChanged("ReturnQuantity");
            }
        }

        /// <summary>
        /// Amount already refunded for the line.
        /// </summary>
        public decimal? ReturnTotalAmount
        {
            get { return _returnTotalAmount; }
            set
            {
                _returnTotalAmount = value;
                RaiseNotifyPropertyChanged("ReturnTotalAmount");
            }
        }
    }
}
