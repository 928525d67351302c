using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels
{
    /// <summary>
    /// The module's cart screen over one cart (IShoppingcart): its lines (ShoppingcartItemViewModel,
    /// a pass product line as ShoppingcartPassProductItemViewModel) rebuilt as the cart changes,
    /// the selected line, the totals, the member bar, the guider choice, hang order and clearing.
    /// Held in no part; written from its callers (the line view models, the cart header and hang
    /// order views).
    /// </summary>
    public class ShoppingcartViewModel : Bindable
    {
        private readonly IShoppingcart shoppingcart;
        private ShoppingcartItemViewModel selectedItem;
        private decimal totalQuantity;
        private decimal totalAmount;

        public ShoppingcartViewModel(IShoppingcart shoppingcart)
        {
            this.shoppingcart = shoppingcart;
            Items = new ObservableCollection<ShoppingcartItemViewModel>();
            CustomerBar = new CustomerBarViewModel(shoppingcart);
            SelectGuiderCommand = new ActionCommand(OnSelectGuider);
            if (shoppingcart != null)
            {
                shoppingcart.ShoppingcartChanged += (sender, e) => PeltalinApplication.BeginInvoke(Reload);
                shoppingcart.CustomerChanged += (sender, e) => CustomerBar.Refresh();
            }
            Reload();
        }

        public IShoppingcart Shoppingcart
        {
            get { return shoppingcart; }
        }

        public ObservableCollection<ShoppingcartItemViewModel> Items { get; private set; }

        public CustomerBarViewModel CustomerBar { get; private set; }

        public ShoppingcartItemViewModel SelectedItem
        {
            get { return selectedItem; }
            private set { selectedItem = value; RaiseNotifyPropertyChanged(nameof(SelectedItem)); }
        }

        public decimal TotalQuantity
        {
            get { return totalQuantity; }
            private set { totalQuantity = value; RaiseNotifyPropertyChanged(nameof(TotalQuantity)); }
        }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            private set { totalAmount = value; RaiseNotifyPropertyChanged(nameof(TotalAmount)); }
        }

        public IViewCommand SelectGuiderCommand { get; private set; }

        /// <summary>
        /// The lines again from the cart (a pass product line shows its remaining uses).
        /// </summary>
        public void Reload()
        {
            var lines = shoppingcart?.Shoppingcart?.Items?.ToList() ?? new System.Collections.Generic.List<V_TicketItem>();
            Items.Clear();
            var timingProducts = InstanceFactory.Current.GetInstance<IProductExtendedPropertyRepository>(null, false, null);
            foreach (var line in lines)
            {
                V_TimingProduct timing = null;
                if (timingProducts != null && shoppingcart.IsTimingProduct(line))
                {
                    timing = timingProducts.GetTimingProduct(line.ProductUId);
                }
                Items.Add(timing != null && timing.AtLeastAmount.HasValue
                    ? new ShoppingcartPassProductItemViewModel(timing, line, shoppingcart, this)
                    : new ShoppingcartItemViewModel(line, shoppingcart, this));
            }
            TotalQuantity = lines.Sum(o => o.Quantity);
            TotalAmount = lines.Sum(o => o.Subtotal);
        }

        /// <summary>
        /// A line was (de)selected on screen: it becomes the selected line and the others are
        /// cleared.
        /// </summary>
        public void OnSelectedItem(ShoppingcartItemViewModel item)
        {
            if (item == null || !item.IsSelected)
            {
                if (item == SelectedItem)
                {
                    SelectedItem = null;
                }
                return;
            }
            foreach (var other in Items.Where(o => o != item && o.IsSelected).ToList())
            {
                other.IsSelected = false;
            }
            SelectedItem = item;
        }

        public IHangOrderHandler GetHangOrderHandler()
        {
            return shoppingcart?.GetHangOrderHandler();
        }

        /// <summary>
        /// Hangs the cart's order (挂单) through the cart's hang order handler.
        /// </summary>
        public void OnHangOrder(IntPtr owner)
        {
            var handler = GetHangOrderHandler();
            if (handler == null)
            {
                return;
            }
            string msg;
            if (!handler.DoHangOrder(out msg))
            {
                Alert(owner, msg);
            }
        }

        /// <summary>
        /// Empties the cart when the cart allows it and the cashier confirms.
        /// </summary>
        public void OnClearShoppingcart(IntPtr owner)
        {
            if (shoppingcart == null || !shoppingcart.EnableClear())
            {
                return;
            }
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(owner);
            if (messageController.OKCancel("确定要清空购物车吗？".Localize()) == MessageBoxResult.OK)
            {
                shoppingcart.UserClear();
            }
        }

        /// <summary>
        /// The guiders of the order, chosen in the guider selector.
        /// </summary>
        private void OnSelectGuider()
        {
            if (shoppingcart == null)
            {
                return;
            }
            var args = new SelectGuiderEventArgs { IsMultiSelectEnabled = true };
            SelectGuiderEvent.Current.RaiseEvent(args);
            if (args.IsSuccess)
            {
                shoppingcart.SetTicketGuiders((args.SelectedGuiders ?? new Guider[0]).Select(o => o.ToSaleGuider()).ToList());
            }
        }

        private static void Alert(IntPtr owner, string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(owner);
            messageController.Alert(msg);
        }
    }

    /// <summary>
    /// The member bar of the cart screen: the cart's member (name, number, phone) and the member
    /// selector it opens, whose choice becomes the cart's member. Held in no part; written from its
    /// caller (CustomerBarView).
    /// </summary>
    public class CustomerBarViewModel : Bindable, ICustomerSelectorActionHander
    {
        private readonly IShoppingcart shoppingcart;

        public CustomerBarViewModel(IShoppingcart shoppingcart)
        {
            this.shoppingcart = shoppingcart;
        }

        public Customer Customer
        {
            get { return shoppingcart?.Customer; }
        }

        public bool HasCustomer
        {
            get { return Customer != null && Customer.UId != 0; }
        }

        public string CustomerName
        {
            get { return Customer?.Name; }
        }

        public string CustomerNumber
        {
            get { return Customer?.Number; }
        }

        public string CustomerTel
        {
            get { return Customer?.Tel; }
        }

        /// <summary>
        /// Opens the member selector for the cart.
        /// </summary>
        public void Open()
        {
            new RequestCustomerEvent().RaiseEvent(new RequestCustomerArgs
            {
                SelectorStyle = CustomerOperationType.Search,
                CustomerSelectorActionHander = this
            });
        }

        public bool ChangeCustomer(Customer customer, out string msg)
        {
            msg = string.Empty;
            if (shoppingcart == null)
            {
                return false;
            }
            shoppingcart.SetCustomer(customer, ShoppingcartCheckoutMode.AsyncCheckout);
            Refresh();
            return true;
        }

        public bool OnCustomerChanging(Customer currentCustomer, Customer newCustomer)
        {
            return true;
        }

        public void OnCustomerChanged(Customer previousCustomer, Customer currentCustomer)
        {
            Refresh();
        }

        internal void Refresh()
        {
            RaiseNotifyPropertyChanged(nameof(Customer));
            RaiseNotifyPropertyChanged(nameof(HasCustomer));
            RaiseNotifyPropertyChanged(nameof(CustomerName));
            RaiseNotifyPropertyChanged(nameof(CustomerNumber));
            RaiseNotifyPropertyChanged(nameof(CustomerTel));
        }
    }
}
