/*
 * Wraps one AcrossStorePickupInfo in a request that also carries the BaseApiModel members.
 */
namespace PeltaLin.Domain.Objects
{
    public class AcrossStorePickupRequestModel : BaseApiModel
    {
        public AcrossStorePickupInfo pickupInfo { get; set; }
    }
}
