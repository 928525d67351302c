using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// Gives the third-party pay service the payment methods call (pay, query, cancel, refund): the
    /// one mapped for IThirdPayServices in the object container (the host maps it, as 041
    /// ObjectsContainerConfig does). Held in no part: written from its callers. The module's own
    /// ThirdPayServices can't be built (it needs the PosTouch customer managers), so nothing else is
    /// offered; with no service mapped the callers' error handling reports the pay as failed.
    /// </summary>
    internal static class ThirdPayServicesFactory
    {
        public static IThirdPayServices Create()
        {
            return ObjectsContainer.GetObject<IThirdPayServices>(false);
        }
    }
}
