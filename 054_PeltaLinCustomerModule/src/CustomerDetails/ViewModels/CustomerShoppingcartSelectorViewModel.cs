/*
 * Holds a customer's usable shopping cards as child view models, with their count and total
 * balance for the detail panel. Init rebuilds the list from card DTOs. ShowShoppingcartPage checks
 * that the customer has any cards, loading them through the service if needed, and raises an event
 * to open the shopping-card detail.
 */
namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.UIKit;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class CustomerShoppingcartSelectorViewModel : Bindable
    {
        private int _customerShoppingcardCount;

        private decimal _customerShoppingcartTotalAmount;

        /// <summary>
        /// A read-only wrapper over the private collection, so views see changes but only Init can
        /// change the list.
        /// </summary>
        public ReadOnlyObservableCollection<CustomerShoppingcardViewModel> CustomerShoppingcardViewModels { get; private set; }

        public int CustomerShoppingcardCount
        {
            get { return _customerShoppingcardCount; }
            set
            {
                RaiseNotifyPropertyChanged(ref _customerShoppingcardCount, value, "CustomerShoppingcardCount");
            }
        }
        public decimal CustomerShoppingcartTotalAmount
        {
            get { return _customerShoppingcartTotalAmount; }
            set
            {
                RaiseNotifyPropertyChanged(ref _customerShoppingcartTotalAmount, value, "CustomerShoppingcartTotalAmount");
            }
        }
        private ObservableCollection<CustomerShoppingcardViewModel> _customerShoppingcardViewModels;

        public CustomerShoppingcartSelectorViewModel()
        {
            this._customerShoppingcardViewModels = new ObservableCollection<CustomerShoppingcardViewModel>();
            this.CustomerShoppingcardViewModels = new ReadOnlyObservableCollection<CustomerShoppingcardViewModel>(this._customerShoppingcardViewModels);
        }

        /// <summary>
        /// Always clears first, so cards from an earlier customer never remain. A null argument
        /// resets count and total to 0.
        /// </summary>
        public void Init(IEnumerable<ShoppingCardDto> shoppingCards)
        {
            this._customerShoppingcardViewModels.Clear();
            if (shoppingCards == null)
            {
                this.CustomerShoppingcardCount = 0;
                this.CustomerShoppingcartTotalAmount = 0M;
                return;
            }
            // Keeps only non-null cards with BalanceEx above 0 and Flag 0. For example, cards with
            // BalanceEx 50, 0 and 20 with Flag 1 leave one card, so the count is 1.
            foreach (var item in shoppingCards.Where(o => o != null && o.BalanceEx > 0 && o.Flag == 0).ToList())
            {
                if (item != null)
                {
                    this._customerShoppingcardViewModels.Add(new CustomerShoppingcardViewModel(item));
                }
            }
            this.CustomerShoppingcardCount = this._customerShoppingcardViewModels.Count;
            // The total adds up the Balance of the kept card view models, not of all input cards.
            this.CustomerShoppingcartTotalAmount = this._customerShoppingcardViewModels.Where(o => o != null).Sum(o => o.Balance);
        }

        /// <summary>
        /// Returns false for a null customer, leaving msg empty. This check does not apply Init's
        /// filter, so a customer whose only cards have zero balance still opens the page.
        /// </summary>
        internal bool ShowShoppingcartPage(Customer customer, out string msg)
        {
            msg = "";
            if (customer == null)
            {
                return false;
            }

            var list = customer.ShoppingCards;
            if (list == null)
            {
                ICustomerServices customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                list = customerServices.RefreshShoppingCards(customer);
            }

            if (list == null || list.Count == 0)
            {
                // The message names discount cards in the VersionDiscount version and shopping
                // cards otherwise.
                msg = string.Format(LocalizeExtensions.Localize("当前会员没有{0}", "PeltaLin.CustomerModule"), (PosClientContext.IndustryVersion == IndustryVersion.VersionDiscount ? LocalizeExtensions.Localize("折扣卡！", "PeltaLin.CustomerModule") : LocalizeExtensions.Localize("购物卡！","PeltaLin.CustomerModule")));
                return false;
            }

            var evArgs = new RequestCustomerDetailArgs()
            {
                Customer = customer,
                SelectorStyle = CustomerDetailOperationType.ShoppingCardSelector
            };

            // The page is not opened here; the event asks a subscriber to show the detail with the
            // shopping-card selector.
            new RequestCustomerDetailEvent().RaiseEvent(evArgs);

            return true;
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return this.isSelected; }
            set { this.isSelected = value; RaiseNotifyPropertyChanged("IsSelected"); }
        }
    }
}
