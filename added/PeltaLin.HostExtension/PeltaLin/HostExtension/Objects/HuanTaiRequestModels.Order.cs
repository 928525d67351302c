using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// What the till's move-table screen sends beside the table it moves: the row version of the table state it
    /// read and the lines moved.
    /// </summary>
    public partial class HuanTaiRequestModel
    {
        public long RowVersion { get; set; }

        public IEnumerable<PendingOrderItem> PendingOrderItems { get; set; }
    }

    /// <summary>
    /// The merged order of a move onto an occupied table, set through its order and lines (NewPendingOrderExtend).
    /// </summary>
    public partial class HuanTaiAndModifyPendingOrderRequestModel
    {
        [JsonIgnore]
        public PendingOrder Order
        {
            get { return NewPendingOrderExtend?.Order; }
            set { (NewPendingOrderExtend ?? (NewPendingOrderExtend = new PendingOrderExtend())).Order = value; }
        }

        [JsonIgnore]
        public IEnumerable<PendingOrderItem> Items
        {
            get { return NewPendingOrderExtend?.Items; }
            set { (NewPendingOrderExtend ?? (NewPendingOrderExtend = new PendingOrderExtend())).Items = value; }
        }
    }
}
