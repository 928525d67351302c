/*
 * Defines a payment package of type CustomerAmount whose localized display name is passed to the
 * base class.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations
{
    public class CustomerAmountPaymentPackage : BasePaymentPackage
    {
        public CustomerAmountPaymentPackage()
            :base("储值卡".Localize(), PaymentPackageType.CustomerAmount)
        {
        }
    }
}
