using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// What the till's move-dishes screen sends beside the two orders: the lines moved and the row versions of
    /// the two table states it read (the host's action takes the orders).
    /// </summary>
    public partial class ZhuanCaiRequestModel
    {
        public IEnumerable<PendingOrderItem> TransferItems { get; set; }

        public long FromTableStatusRowVersion { get; set; }

        public long ToTableStatusRowVersion { get; set; }
    }
}
