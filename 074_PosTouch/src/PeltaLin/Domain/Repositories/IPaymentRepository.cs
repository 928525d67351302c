/*
 * Declares reads of payment methods: third-party, custom, default and user-fixed lists, a single
 * switch by pay method name, and all switches together.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPaymentRepository
    {
        /// <summary>
        /// Both flags default to false when omitted; GetAllPayments has the same two defaults.
        /// </summary>
        IEnumerable<PayMethodSwitch> GetThirdPayments(bool includeWebPay = false, bool includeDisabled = false);

        IEnumerable<CustomPaymethod> GetCustomPayments(bool includeDisable = false);

        IEnumerable<PayMethodSwitch> GetDefaultPayments(bool includeDisable = false);

        IEnumerable<UserFixedPaymethod> GetAllUserFixedPaymethod();

        PayMethodSwitch GetPayMethodSwitch(string payMethod);

        IEnumerable<PayMethodSwitch> GetAllPayments(bool includeWebPay = false, bool includeDisabled = false);
    }
}
