using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>The till's member look-ups that go to the store server (the Domain's ICustomerServices).</summary>
    internal static partial class CustomerManager
    {
        /// <summary>
        /// The member of the member number as the store server holds it (ICustomerServices.SyncCustomerInfo,
        /// which signs in with the store's account); null with the reason in msg when not found.
        /// </summary>
        internal static Customer SyncCustomerInfo(Owner user, string customerNumber, out string msg)
        {
            return ObjectsContainer.GetObject<ICustomerServices>(false).SyncCustomerInfo(customerNumber, out msg);
        }
    }
}
