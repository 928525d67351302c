/*
 * Table-lock request that also names the pending order being paid.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    public class PayLockRequestModel : TableLockRequestModel
    {
        public long PendingOrderUid { get; set; }
    }
}
