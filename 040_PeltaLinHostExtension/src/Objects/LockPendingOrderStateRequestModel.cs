/*
 * Names one pending order by uid, together with a PendingOrderState value called LockState.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class LockPendingOrderStateRequestModel
    {
        public long PendingOrderUid { get; set; }
        public PendingOrderState LockState { get; set; }
    }
}
