using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The data the payment page reads from the server while it opens (PaymentPageViewModel.PrefetchService).
    /// Held in no part: written from its callers — the payment method list reads the supplier's payment
    /// switches (专项稽核佣金 entrance), the default payment choice reads the member's deposits — each
    /// read once per page through the Domain services and kept.
    /// </summary>
    public class PaymentPagePrefetchService
    {
        private readonly PaymentPageViewModel _paymentPageViewModel;
        private List<SupplierPayMethodSwitch> _supplierPayMethodSwitchs;
        private List<DepositDTO> _deposits;
        private bool _depositsQueried;

        public PaymentPagePrefetchService(PaymentPageViewModel paymentPageViewModel)
        {
            _paymentPageViewModel = paymentPageViewModel;
        }

        /// <summary>The payment switches of the supplier; false with the server's message when they could not be read.</summary>
        public bool GetSupplierPayMethodSwitchs(out List<SupplierPayMethodSwitch> payMethodSwitchs, out string msg)
        {
            msg = string.Empty;
            if (_supplierPayMethodSwitchs == null)
            {
                var service = ObjectsContainer.GetObject<ISupplierPaymentService>(false);
                List<SupplierPayMethodSwitch> switchs = null;
                if (service == null || !service.GetPayMethodSwitchs(out switchs, out msg))
                {
                    payMethodSwitchs = new List<SupplierPayMethodSwitch>();
                    return false;
                }
                _supplierPayMethodSwitchs = switchs ?? new List<SupplierPayMethodSwitch>();
            }
            payMethodSwitchs = _supplierPayMethodSwitchs;
            return true;
        }

        /// <summary>The deposits of the order's member (by the member's phone); null when the order has no member or they could not be read.</summary>
        public List<DepositDTO> GetDeposits()
        {
            if (!_depositsQueried)
            {
                _depositsQueried = true;
                var phone = _paymentPageViewModel?.Context?.Customer?.Tel;
                var service = ObjectsContainer.GetObject<IDepositServices>(false);
                if (!string.IsNullOrWhiteSpace(phone) && service != null)
                {
                    List<DepositDTO> deposits;
                    string msg;
                    if (service.QueryDepositList(new DepositQueryRequestModel { phone = phone }, out deposits, out msg))
                    {
                        _deposits = deposits;
                    }
                }
            }
            return _deposits;
        }
    }
}
