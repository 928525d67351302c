using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A hung order as kept online: details is the JSON of the order with its items.
    /// </summary>
    public class HangOrderTemp
    {
        public long uid { get; set; }
        public string details { get; set; }
        public DateTime hangTime { get; set; }
        public string orderNo { get; set; }
        public int status { get; set; }
        public string tableNo { get; set; }
        public string hostExtensionVersion { get; set; }
        /// <summary>The table state the order is kept under (a split-off unpaid part is sent with 20).</summary>
        public int tableState { get; set; }
        /// <summary>The uid of the order this one was split from (0: none).</summary>
        public long groupUid { get; set; }
        /// <summary>When a mini program began paying the order online (null: no online payment under way).</summary>
        public DateTime? miniAppLockTime { get; set; }
    }
}
