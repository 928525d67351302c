/*
 * Lists payments for an entrance, optionally with disabled ones and packages, and groups a payment
 * list into packages of the given types.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IPaymentServices
    {
        IEnumerable<IPayment> GetPayments(PaymentEntrance entrance, bool includeDisabled = false, bool includePaymentPackage = false);
        IEnumerable<IPayment> BuildPaymentPackage(IEnumerable<IPayment> payments, IEnumerable<PaymentPackageType> packageTypes);
    }
}
