using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    /// <summary>
    /// One recharge of a member and its refund (held in no part; written from CustomerRechargeLogDetailView, which shows
    /// it and calls RechargeRefund): the refund is validated by the store first (ICustomerServices.RechargeRefundValidate),
    /// then sent under a new refund uid.
    /// </summary>
    public class CustomerRechargeLogDetailViewModel : Bindable
    {
        public CustomerRechargeLogDetailViewModel(RechargeDetails rechargeDetails)
        {
            RechargeDetails = rechargeDetails;
        }

        public RechargeDetails RechargeDetails { get; private set; }

        public bool RechargeRefund(out string msg)
        {
            msg = string.Empty;
            if (RechargeDetails == null)
            {
                return false;
            }
            var services = ObjectsContainer.GetObject<ICustomerServices>();
            long refundRechargeUid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            if (!services.RechargeRefundValidate(RechargeDetails, refundRechargeUid, out msg))
            {
                return false;
            }
            return services.RechargeRefund(RechargeDetails, refundRechargeUid, out msg);
        }
    }
}
