/*
 * Prefetches the current member before use. With no member kept it yields null, and attached info
 * under five minutes old is refreshed in place on the same instance. Anything older triggers a
 * full reload by UId, which falls back to the old instance on failure. Every path returns true
 * with an empty message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.PaymentModule.Models
{
    internal class CustomerPrefetchService : DataPrefetchService<Customer>
    {
        private CustomerService _customerService = new CustomerService();
        private Customer _oldCustomer;

        public CustomerPrefetchService(Customer oldCustomer)
        {
            if (oldCustomer != null && oldCustomer.UId > 0)
            {
                _oldCustomer = oldCustomer;
            }
        }

        protected override bool PrefetchCore(out Customer data, out string msg)
        {
            msg = string.Empty;
            if (_oldCustomer == null || _oldCustomer.UId <= 0)
            {
                data = null;
                return true;
            }
            if (_oldCustomer.AttachedInfoResult != null)
            {
                // Age is compared in seconds against 300: info created 4 minutes ago is refreshed,
                // and info created 6 minutes ago is reloaded.
                if ((DateTime.Now - _oldCustomer.AttachedInfoResult.InstanceCreateTime).TotalSeconds < TimeSpan.FromMinutes(5).TotalSeconds)
                {
                    _customerService.RefreshCustomerInfo(_oldCustomer);
                    ObjectsContainer.GetObject<ICustomerServices>()?.RefreshShoppingCards(_oldCustomer);
                    data = _oldCustomer;
                    return true;
                }
            }

            if (!_customerService.GetCustomerWithAttachedInfo(_oldCustomer.UId, out data))
            {
                data = _oldCustomer;
            }
            return true;
        }
    }
}
