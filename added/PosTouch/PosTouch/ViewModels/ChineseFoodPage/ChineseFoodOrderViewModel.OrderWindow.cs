using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.Views;
using PosTouch.Views.ChildViews.ChineseFoodPage;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The order window of the screen (OrderDetailWindow, opened by OrderWindowManager) and the table's member
    /// shown in its header: picked through the member search, cleared, loaded once the window is shown.
    /// </summary>
    public partial class ChineseFoodOrderViewModel
    {
        private Customer currentCustomer;

        /// <summary>The order window open (null when none).</summary>
        public OrderDetailWindow OrderDetailWindow { get; set; }

        /// <summary>The member of the table's order.</summary>
        public Customer CurrentCustomer
        {
            get { return currentCustomer; }
            set
            {
                currentCustomer = value;
                RaiseNotifyPropertyChanged("CurrentCustomer");
                RaiseNotifyPropertyChanged("IsExistCustomer");
            }
        }

        public bool IsExistCustomer
        {
            get { return CurrentCustomer != null && CurrentCustomer.UId > 0; }
        }

        /// <summary>Picks the member through the member search and puts it on the table and its order.</summary>
        public IViewCommand SelectCustomerCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var args = new RequestCustomerArgs { SelectorStyle = CustomerOperationType.Search };
                    if (OrderDetailWindow != null)
                    {
                        args.OwnerWindow = OrderDetailWindow;
                    }
                    new RequestCustomerEvent().RaiseEvent(args);
                    if (args.Customer != null && args.Customer.UId != 0)
                    {
                        SetCustomer(args.Customer);
                    }
                });
            }
        }

        /// <summary>Takes the member off the table and its order.</summary>
        public IViewCommand ClearCustomerCommand
        {
            get { return new ActionCommand(obj => SetCustomer(new Customer())); }
        }

        private void SetCustomer(Customer customer)
        {
            CurrentCustomer = customer;
            if (TableStatus != null)
            {
                TableStatus.CustomerUid = customer.UId;
                TableStatus.CustomerCategoryUid = customer.CustomerCategoryUId;
            }
            if (PendingOrderExtend?.Order != null)
            {
                PendingOrderExtend.Order.CustomerUid = customer.UId;
            }
        }

        /// <summary>
        /// The data the window loads once it is shown: the member of the table (its status, else its order),
        /// queried from the member service in the background.
        /// </summary>
        public void AsyncData(PendingOrderExtend pendingOrder, TableStatus status)
        {
            long customerUid = status != null && status.CustomerUid > 0 ? status.CustomerUid : (pendingOrder?.Order?.CustomerUid ?? 0);
            if (customerUid <= 0)
            {
                CurrentCustomer = null;
                return;
            }
            Task.Run(() =>
            {
                var customer = ObjectsContainer.GetObject<ICustomerServices>().QueryCustomerByUid(customerUid, 0)?.data;
                if (customer != null && customer.UId > 0)
                {
                    CurrentCustomer = customer;
                }
            });
        }

        /// <summary>
        /// Adds dishes to the order by a platform (third-party) coupon: the till's coupon scan is opened over the
        /// restaurant floor; the cart's "thirdCoupon" input takes the scanned coupon's dishes.
        /// </summary>
        public void AddOrderItemsByThirdCoupon(bool useFastConsume)
        {
            var args = new FastScanCouponEventArgs
            {
                OwnerHandle = ChineseFoodSpaceManageViewModel.Current.WindowHandle,
                UseFastConsume = useFastConsume
            };
            new FastScanCouponEvent().RaiseEvent(args);
        }
    }
}
