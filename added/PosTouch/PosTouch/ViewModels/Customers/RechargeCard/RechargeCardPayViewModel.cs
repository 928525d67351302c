using System.Windows;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

namespace PosTouch.ViewModels.Customers.RechargeCard
{
    /// <summary>
    /// Paying a member-card recharge (RechargePayPage); RechargePayTypeTemplateSelector picks the recharge-payment
    /// template for it (and for its subclasses). The page gives it its window (NavigationWindowService) and shows the
    /// payment methods of PaymentModuleProxy: the payment module's panel for a recharge order of RechargeAmount
    /// (RechargePayment), asked for once, with the page's window as the owner. Remark is the recharge's remark.
    /// </summary>
    public class RechargeCardPayViewModel : BaseWinFormViewModel<RechargeCardPayViewModel>
    {
        private PaymentModuleProxy paymentModuleProxy;
        private string remark;

        public WindowPage NavigationWindowService { get; set; }

        public decimal RechargeAmount { get; set; }

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                NotifyPropertyChanged(o => o.Remark);
            }
        }

        public PaymentModuleProxy PaymentModuleProxy
        {
            get
            {
                if (paymentModuleProxy == null)
                {
                    long uid = UIdGenerator.CreateNew();
                    var context = new RechargePayment(new RechargeOrder { OrderUid = uid, OrderSN = uid.ToString(), OrderAmount = RechargeAmount, Remark = Remark }, PaymentEntrance.Recharge);
                    Window owner = NavigationWindowService?.CurrentWindow;
                    paymentModuleProxy = PaymentModuleProxy.CreateInstance(context, PaymentEntrance.Recharge, owner);
                }
                return paymentModuleProxy;
            }
        }
    }
}
