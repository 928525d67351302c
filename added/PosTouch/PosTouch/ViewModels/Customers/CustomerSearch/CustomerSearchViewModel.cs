using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Customers.CustomerSearch
{
    /// <summary>
    /// The member search dialog (CustomerSearchPage, CustomerSearchRetailPage, CustomerSearchWithHistoryPage and the
    /// member search views). Search asks the store for the members matching Keyword (number, phone or name:
    /// CustomerManagerEx.QueryCustomer, the first page of matches) and lists them; with selectWhenSingle, a single
    /// match is taken at once (CurrentCustomer) and the dialog closes with OK. SearchKey is the search of the Enter
    /// key. Current is the dialog's view model the member screens share.
    /// </summary>
    public class CustomerSearchViewModel : BaseWinFormViewModel<CustomerSearchViewModel>
    {
        private static CustomerSearchViewModel current;
        private string keyword;
        private string message;
        private CustomerSearchItemViewModel currentCustomer;
        private ObservableCollection<CustomerSearchItemViewModel> customers = new ObservableCollection<CustomerSearchItemViewModel>();

        public static CustomerSearchViewModel Current
        {
            get { return current ?? (current = new CustomerSearchViewModel()); }
        }

        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                NotifyPropertyChanged(o => o.Keyword);
            }
        }

        /// <summary>Why the last search found nobody (the store's answer), empty when it found members.</summary>
        public string Message
        {
            get { return message; }
            private set
            {
                message = value;
                NotifyPropertyChanged(o => o.Message);
            }
        }

        public ObservableCollection<CustomerSearchItemViewModel> Customers
        {
            get { return customers; }
            private set
            {
                customers = value;
                NotifyPropertyChanged(o => o.Customers);
            }
        }

        public CustomerSearchItemViewModel CurrentCustomer
        {
            get { return currentCustomer; }
            set
            {
                currentCustomer = value;
                NotifyPropertyChanged(o => o.CurrentCustomer);
            }
        }

        public void SearchKey()
        {
            Search(true);
        }

        /// <summary>
        /// Searches the members matching Keyword; returns whether any was found. An empty keyword searches nothing.
        /// </summary>
        public bool Search(bool selectWhenSingle)
        {
            CurrentCustomer = null;
            var key = Keyword?.Trim();
            if (string.IsNullOrEmpty(key))
            {
                Customers = new ObservableCollection<CustomerSearchItemViewModel>();
                Message = "请输入会员号/手机号".Localize();
                return false;
            }
            string msg;
            var page = CustomerManagerEx.QueryCustomer(SecurityContext.Account, key, out msg);
            var found = page?.result ?? Enumerable.Empty<Customer>().ToList();
            Customers = new ObservableCollection<CustomerSearchItemViewModel>(found.Select(o => new CustomerSearchItemViewModel(o)));
            Message = found.Count > 0 ? string.Empty : (string.IsNullOrEmpty(msg) ? "没有找到对应会员".Localize() : msg);
            if (selectWhenSingle && found.Count == 1)
            {
                CurrentCustomer = Customers[0];
                if (CurrentPage != null)
                {
                    CurrentPage.PageDialogResult = DialogResult.OK;
                    ViewLocator?.Back();
                }
            }
            return found.Count > 0;
        }
    }

    /// <summary>
    /// One member found by the search.
    /// </summary>
    public class CustomerSearchItemViewModel : BaseWinFormViewModel<CustomerSearchItemViewModel>
    {
        public CustomerSearchItemViewModel(Customer customer)
        {
            Customer = customer;
        }

        public Customer Customer { get; private set; }
    }
}
