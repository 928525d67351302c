using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public partial class OrderBatch
    {
        /// <summary>
        /// The table moves the batch went through, oldest first (OrderBatchTableTransferHistoryHelper appends,
        /// the order screens show the latest as "moved in from").
        /// </summary>
        public List<TableTransferRecord> TableTransferHistory { get; set; }
    }
}
