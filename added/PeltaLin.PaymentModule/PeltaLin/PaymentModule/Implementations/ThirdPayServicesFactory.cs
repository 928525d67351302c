using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// Gives the third-party pay service the payment methods call (pay, query, cancel, refund): the
    /// one mapped for IThirdPayServices in the object container (the host maps it, as 041
    /// ObjectsContainerConfig does), else the module's own ThirdPayServices (the pay server's unified
    /// payment API). Held in no part: written from its callers.
    /// </summary>
    internal static class ThirdPayServicesFactory
    {
        public static IThirdPayServices Create()
        {
            return ObjectsContainer.GetObject<IThirdPayServices>(true) ?? new ThirdPayServices();
        }
    }
}
