using System;

namespace PeltaLin.PaymentModule
{
    // The order operations of the payment page (discounts, free order, points ...): selecting one opens its
    // editing panel on the page, confirming or unselecting closes it. The page shows the panel of
    // CurrentOrderOperate. Kept in its own file so the controller builds while OrderOperateViewModel is out.
    public partial class PaymentViewController
    {
        private OrderOperateViewModel _currentOrderOperate;

        public OrderOperateViewModel CurrentOrderOperate
        {
            get { return _currentOrderOperate; }
            private set
            {
                if (!ReferenceEquals(_currentOrderOperate, value))
                {
                    _currentOrderOperate = value;
                    CurrentOrderOperateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler CurrentOrderOperateChanged;

        internal virtual void SelectOrderOperate(OrderOperateViewModel orderOperateViewModel)
        {
            CurrentOrderOperate = orderOperateViewModel;
        }

        public virtual void UnselectOrderOperatet(OrderOperateViewModel orderOperateViewModel)
        {
            if (ReferenceEquals(CurrentOrderOperate, orderOperateViewModel))
            {
                CurrentOrderOperate = null;
            }
        }

        public virtual void ConfirmOrderOperate(OrderOperateViewModel orderOperateViewModel)
        {
            if (ReferenceEquals(CurrentOrderOperate, orderOperateViewModel))
            {
                CurrentOrderOperate = null;
            }
        }
    }
}
