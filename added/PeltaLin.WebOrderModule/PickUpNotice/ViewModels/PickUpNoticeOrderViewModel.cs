using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.WebOrderModule.PickUpNotice.ViewModels
{
    /// <summary>
    /// One row of the pick-up notice list (held in no part; written from PickUpNoticeViewModel and
    /// PickUpNoticeWindow.xaml): the order's id and its check box. Checking a row adds the order to
    /// the list's selection through PickUpNoticeViewModel.SelectOrder.
    /// </summary>
    public class PickUpNoticeOrderViewModel : Bindable
    {
        public PickUpNoticeOrderViewModel(SocketOrder order)
        {
            Order = order;
        }

        public SocketOrder Order { get; private set; }

        public long OrderId
        {
            get { return Order.Id; }
        }

        bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected == value)
                {
                    return;
                }
                isSelected = value;
                RaiseNotifyPropertyChanged("IsSelected");
                PickUpNoticeViewModel.Current?.SelectOrder(value, new OrderInfo(OrderId, Order.OrderNO));
            }
        }
    }
}
