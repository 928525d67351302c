/*
 * Shows a customer's prepaid cards as rows, together with a card count, a total balance and a flag
 * that decides whether the bind-card button appears. Init clears the rows and recomputes both
 * totals from scratch on every call, so the figures always match the latest list. The rows sit in
 * a private observable collection exposed through a read-only wrapper, and each row only keeps its
 * card.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    using CustomerPrepaidCard = PeltaLin.Domain.Objects.CustomerPrepaidCard;
    public class CustomerPrepaidSelectorViewModel : Bindable
    {
        private int _customerPrepaidcardCount;
        private decimal _customerPrepaidTotalAmount;
        private ObservableCollection<CustomerPrepaidViewModel> _customerPrepaidViewModels;
        public CustomerPrepaidSelectorViewModel()
        {
            _customerPrepaidViewModels = new ObservableCollection<CustomerPrepaidViewModel>();
            CustomerPrepaidViewModels = new ReadOnlyObservableCollection<CustomerPrepaidViewModel>(_customerPrepaidViewModels);
        }

        /// <summary>
        /// 是否显示关联储值卡按钮
        /// </summary>
        public bool IsShowBindPrepaidCard
        {
            get
            {
                // Evaluated on every read, and true only for the Leisure industry version. No
                // change notification is raised for it.
                return PosClientContext.IndustryVersion == IndustryVersion.Leisure;
            }
        }

        public void Init(IEnumerable<CustomerPrepaidCard> prepaidCards)
        {
            _customerPrepaidViewModels.Clear();
            if (prepaidCards == null)
            {
                // A null list zeroes both totals, so figures from an earlier call are not kept.
                CustomerPrepaidcardCount = 0;
                CustomerPrepaidTotalAmount = 0;
                return;
            }
            // The sequence is enumerated three times here, by Count, Sum and the loop. Balances
            // 100.50 and 20 give a count of 2 and a total of 120.50.
            CustomerPrepaidcardCount = prepaidCards.Count();
            CustomerPrepaidTotalAmount = prepaidCards.Sum(o => o.Balance);
            foreach (var item in prepaidCards)
            {
                _customerPrepaidViewModels.Add(
                    new CustomerPrepaidViewModel(item));
            }
        }

        public int CustomerPrepaidcardCount
        {
            get => _customerPrepaidcardCount;
            set => RaiseNotifyPropertyChanged(ref _customerPrepaidcardCount, value);
        }

        public decimal CustomerPrepaidTotalAmount
        {
            get => _customerPrepaidTotalAmount;
            set => RaiseNotifyPropertyChanged(ref _customerPrepaidTotalAmount, value);
        }

        public ReadOnlyObservableCollection<CustomerPrepaidViewModel> CustomerPrepaidViewModels { get;private set; }
    }

    public class CustomerPrepaidViewModel : Bindable
    {
        private CustomerPrepaidCard _customerPrepaidCard;

        public CustomerPrepaidViewModel(CustomerPrepaidCard customerPrepaidCard)
        {
            _customerPrepaidCard = customerPrepaidCard;
        }
    }
}
