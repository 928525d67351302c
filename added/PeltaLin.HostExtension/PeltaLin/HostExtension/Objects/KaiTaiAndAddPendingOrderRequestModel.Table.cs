using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The table session, order lines and stock lock flag of the open-and-order request are those of
    /// its order part (the session as the till's Domain record, the lines as the host's records).
    /// </summary>
    public partial class KaiTaiAndAddPendingOrderRequestModel
    {
        [JsonIgnore]
        public PeltaLin.Domain.Objects.TableStatus TableStatus
        {
            get { return AddPendingOrderRequestModel?.TableStatus; }
        }

        [JsonIgnore]
        public IEnumerable<PendingOrderItem> OrderItems
        {
            get { return AddPendingOrderRequestModel?.OrderItems; }
        }

        [JsonIgnore]
        public bool IsUseInventoryLock
        {
            get { return AddPendingOrderRequestModel?.IsUseInventoryLock ?? false; }
        }
    }
}
