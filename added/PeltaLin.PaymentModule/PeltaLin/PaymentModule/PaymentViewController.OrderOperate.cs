using System;
using PeltaLin.PaymentModule.ViewModels.PaymentPages;
using PeltaLin.PaymentModule.Views;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The order operation (discount, remark, free order ...) being edited on the payment page and the
    /// member selection. Written from the callers (OrderOperateViewModel, CustomerEditViewModel): the
    /// page shows the editing panel of CurrentOrderOperate and closes it when it is confirmed or
    /// undone.
    /// </summary>
    public partial class PaymentViewController
    {
        private OrderOperateViewModel _currentOrderOperate;

        /// <summary>The operation whose editing panel is open; null when none is.</summary>
        public OrderOperateViewModel CurrentOrderOperate
        {
            get { return _currentOrderOperate; }
            private set
            {
                if (ReferenceEquals(_currentOrderOperate, value))
                {
                    return;
                }
                _currentOrderOperate = value;
                CurrentOrderOperateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CurrentOrderOperateChanged;

        internal virtual void SelectOrderOperate(OrderOperateViewModel orderOperate)
        {
            CurrentOrderOperate = orderOperate;
        }

        public virtual void UnselectOrderOperatet(OrderOperateViewModel orderOperate)
        {
            if (ReferenceEquals(CurrentOrderOperate, orderOperate))
            {
                CurrentOrderOperate = null;
            }
        }

        public virtual void ConfirmOrderOperate(OrderOperateViewModel orderOperate)
        {
            UnselectOrderOperatet(orderOperate);
        }

        /// <summary>Opens the member selection over the payment window; true when a member was chosen.</summary>
        public bool OpenSelectCustomerDialog(CustomerEditViewModel customerEditViewModel)
        {
            var page = new SelectCustomerPage();
            page.SetPageData(customerEditViewModel);
            ShowDialog(page);
            return customerEditViewModel.HasCustomer;
        }
    }
}
