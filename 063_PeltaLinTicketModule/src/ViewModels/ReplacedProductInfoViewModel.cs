/*
 * Holds bindable fields for one replaced-product line: a row number, a ProductViewModel, a
 * discounted price, the replaced quantity and a total amount. Each setter stores its value and
 * raises a change notification through Bindable. Only Number and ReplacedQuantity have public
 * setters.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.ViewModels
{
    class ReplacedProductInfoViewModel : Bindable
    {
        int _number;
        ProductViewModel _productViewModel;
        decimal? _productDiscountedPrice;
        int _replacedQuantity;
        decimal _totalAmountOfReplacedProducts;

        /// <summary>
        /// The product argument is neither stored nor read. Every field therefore starts at its
        /// default: a null view model, a null price and zeros.
        /// </summary>
        public ReplacedProductInfoViewModel(Product product)
        {
        }

        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
                RaiseNotifyPropertyChanged("Number");
            }
        }

        public ProductViewModel ProductViewModel
        {
            get
            {
                return _productViewModel;
            }
            private set
            {
                _productViewModel = value;
                RaiseNotifyPropertyChanged("ProductViewModel");
            }
        }

        public decimal? ProductDiscountedPrice
        {
            get
            {
                return _productDiscountedPrice;
            }
            private set
            {
                _productDiscountedPrice = value;
                RaiseNotifyPropertyChanged("ProductDiscountedPrice");
            }
        }

        public int ReplacedQuantity
        {
            get
            {
                return _replacedQuantity;
            }
            set
            {
                // Assigning the current value returns early without a notification. This
                // comparison runs before clamping, so setting -3 when the value is already 0
                // passes the check, is clamped to 0, is stored and still raises a notification.
                if (value == _replacedQuantity)
                {
                    return;
                }
                // Negative quantities are clamped to zero.
                if (value < 0)
                {
                    value = 0;
                }
                _replacedQuantity = value;
                RaiseNotifyPropertyChanged("ReplacedQuantity");
            }
        }

        public decimal TotalAmountOfReplacedProducts
        {
            get
            {
                return _totalAmountOfReplacedProducts;
            }
            private set
            {
                _totalAmountOfReplacedProducts = value;
                RaiseNotifyPropertyChanged("TotalAmountOfReplacedProducts");
            }
        }
    }
}
