/*
 * A customer-amount payment package with a fixed code and a localized name; all of its behaviour
 * comes from BasePaymentPackage.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Implementations
{
    public class CustomerAmountPaymentPackage : BasePaymentPackage
    {
        public CustomerAmountPaymentPackage() : base(-1654, "储值卡".Localize(), PaymentPackageType.CustomerAmount)
        { }
    }
}
