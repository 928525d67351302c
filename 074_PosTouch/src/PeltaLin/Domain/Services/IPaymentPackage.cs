/*
 * A payment that groups other payments under a package type, is given its current member payments
 * and builds ticket payment records.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IPaymentPackage : IPayment, ITicketPaymentBuildable
    {
        PaymentPackageType PackageType { get; }
        void SetCurrentPackagePayment(IEnumerable<IPayment> payments);
        bool PaymentInPackage(IPayment payment);
    }
}
