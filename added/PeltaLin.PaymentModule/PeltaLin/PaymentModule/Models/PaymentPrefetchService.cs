using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// What the payment page reads from the servers while it opens (PaymentPageViewModel.PrefetchService):
    /// the deposits of the order's member, which the default payment method selects when one has a balance
    /// (SelectDefaultPaymentMethodViewModel; looked up by the member's phone, as the deposit payment
    /// searches them), and the supplier's payment switches the special inspection fee pays with
    /// (PaymentMethodsViewModel).
    /// </summary>
    internal class PaymentPrefetchService
    {
        private readonly DepositPrefetchService _deposits;

        public PaymentPrefetchService(Customer customer)
        {
            _deposits = new DepositPrefetchService(customer);
            _deposits.Start();
        }

        /// <summary>
        /// The member's deposits, or null when the order has no member or the query failed.
        /// </summary>
        public List<DepositDTO> GetDeposits()
        {
            List<DepositDTO> deposits;
            string msg;
            return _deposits.GetData(out deposits, out msg) ? deposits : null;
        }

        public bool GetSupplierPayMethodSwitchs(out List<SupplierPayMethodSwitch> payMethodSwitches, out string msg)
        {
            var service = ObjectsContainer.GetObject<ISupplierPaymentService>(true);
            if (service == null)
            {
                payMethodSwitches = new List<SupplierPayMethodSwitch>();
                msg = "获取供应商支付方式失败！".Localize();
                return false;
            }
            return service.GetPayMethodSwitchs(out payMethodSwitches, out msg);
        }

        private class DepositPrefetchService : DataPrefetchService<List<DepositDTO>>
        {
            private readonly string _phone;

            public DepositPrefetchService(Customer customer)
            {
                _phone = customer != null && customer.UId > 0 ? customer.Tel : null;
            }

            protected override bool PrefetchCore(out List<DepositDTO> data, out string msg)
            {
                data = null;
                msg = string.Empty;
                if (string.IsNullOrWhiteSpace(_phone))
                {
                    return false;
                }
                var services = ObjectsContainer.GetObject<IDepositServices>(true);
                if (services == null || !services.QueryDepositList(new DepositQueryRequestModel { phone = _phone }, out data, out msg))
                {
                    return false;
                }
                data = (data ?? new List<DepositDTO>()).Where(o => o.balance > 0).ToList();
                return true;
            }
        }
    }
}
