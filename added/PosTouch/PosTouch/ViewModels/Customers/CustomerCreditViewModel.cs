using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch.ViewModels.Customers
{
    /// <summary>
    /// The member's credit dialog (CustomerCreditPage): borrowing on the member's account (isBorrow) or paying it
    /// back. It lists the store's guiders (GuiderItemViewModel, one selected at a time) and the enabled pay methods
    /// (PaymentItemsViewModel, whose select command records SelectPayMethodCode).
    /// </summary>
    public class CustomerCreditViewModel : BaseWinFormViewModel<CustomerCreditViewModel>
    {
        private int selectPayMethodCode;

        public CustomerCreditViewModel(Customer customer, bool isBorrow)
        {
            Customer = customer;
            IsBorrow = isBorrow;
            SelectGuiders = new ObservableCollection<GuiderItemViewModel>(
                (GuiderManager.GetAllGuiders() ?? Enumerable.Empty<Guider>().ToList()).Select(o => new GuiderItemViewModel(o, this)));
            PaymethodList = new ObservableCollection<PaymentItemsViewModel>(
                PayMethodSwitchService.GetPayMethodSwitchs().Select(o => new PaymentItemsViewModel(this) { PayMethodCode = o.PayMethodCode, ShowText = o.PayName }));
        }

        public Customer Customer { get; private set; }

        /// <summary>True when the member borrows, false when the member pays the credit back.</summary>
        public bool IsBorrow { get; private set; }

        public ObservableCollection<GuiderItemViewModel> SelectGuiders { get; private set; }

        public ObservableCollection<PaymentItemsViewModel> PaymethodList { get; private set; }

        public int SelectPayMethodCode
        {
            get { return selectPayMethodCode; }
            set
            {
                selectPayMethodCode = value;
                NotifyPropertyChanged(o => o.SelectPayMethodCode);
            }
        }
    }
}
