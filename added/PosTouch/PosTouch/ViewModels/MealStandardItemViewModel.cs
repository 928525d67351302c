using PeltaLin.Core;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// One dish of the banquet meal standard (MealStandardViewModel.AllMealStandardItems): the dish's line
    /// editor, its quantity, its list price and subtotal, and the price and subtotal the meal standard's
    /// allocation gives it. A dish whose discount is disabled (fixed price) keeps its own price.
    /// </summary>
    public class MealStandardItemViewModel : Bindable
    {
        private decimal quantity;
        private decimal price;
        private decimal totalAmount;
        private int showIndex;

        public MealStandardItemViewModel(MealStandardViewModel owner, TicketItemForRetailViewModel ticketItemViewModel)
        {
            Owner = owner;
            TicketItemViewModel = ticketItemViewModel;
            var item = ticketItemViewModel.TicketItem;
            ProductUId = ticketItemViewModel.CurrentProduct != null ? ticketItemViewModel.CurrentProduct.uId : item.ProductUId;
            Name = ticketItemViewModel.ProductName;
            OriginalPrice = item.Price;
            quantity = item.Quantity;
            IsFixedPriceProduct = ProductSettingManager.GetIsDisable(ProductUId);
        }

        public MealStandardViewModel Owner { get; private set; }

        /// <summary>The dish's line (its ticket item is what is ordered).</summary>
        public TicketItemForRetailViewModel TicketItemViewModel { get; private set; }

        public long ProductUId { get; private set; }

        public string Name { get; private set; }

        /// <summary>The dish's list price.</summary>
        public decimal OriginalPrice { get; private set; }

        /// <summary>Fixed-price dish: takes no share of the meal standard, keeps its own subtotal.</summary>
        public bool IsFixedPriceProduct { get; private set; }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                RaiseNotifyPropertyChanged(nameof(Quantity));
                RaiseNotifyPropertyChanged(nameof(OriginalTotalAmount));
            }
        }

        /// <summary>List price times quantity, before the allocation.</summary>
        public decimal OriginalTotalAmount
        {
            get { return OriginalPrice * Quantity; }
        }

        /// <summary>The unit price the allocation gives the dish; the line is sold at it.</summary>
        public decimal Price
        {
            get { return price; }
            set
            {
                price = value;
                if (TicketItemViewModel?.TicketItem != null)
                {
                    TicketItemViewModel.TicketItem.PromotionalPrice = value;
                }
                RaiseNotifyPropertyChanged(nameof(Price));
            }
        }

        /// <summary>The subtotal the allocation gives the dish.</summary>
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                RaiseNotifyPropertyChanged(nameof(TotalAmount));
            }
        }

        /// <summary>The row number shown (from 1).</summary>
        public int ShowIndex
        {
            get { return showIndex; }
            set
            {
                showIndex = value;
                RaiseNotifyPropertyChanged(nameof(ShowIndex));
            }
        }
    }
}
