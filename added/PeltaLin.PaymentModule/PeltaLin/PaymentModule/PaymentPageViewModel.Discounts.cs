using System.Collections.ObjectModel;

namespace PeltaLin.PaymentModule
{
    // The order discounts in effect on the page (manual discount, wipe zero, auto discount ...): each
    // discount adds itself when it takes effect. Kept in its own file so the page builds without the
    // discount view models while they are left out.
    public partial class PaymentPageViewModel
    {
        private readonly ObservableCollection<OrderDiscountOperateViewModel> _discounts = new ObservableCollection<OrderDiscountOperateViewModel>();

        public ObservableCollection<OrderDiscountOperateViewModel> Discounts => _discounts;
    }
}
