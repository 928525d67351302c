using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public partial class V_TicketItem
    {
        [NonSerialized]
        private List<AIScanItem> aiScanItems;

        /// <summary>
        /// The AI scan batches this line's quantity came from (AiScanProductHandler removes a rescanned
        /// batch or one unit of it by them). A line added by a scan (ScanBatch set) starts with its whole
        /// quantity under that batch.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public List<AIScanItem> AIScanItems
        {
            get
            {
                if (aiScanItems == null && ScanBatch != Guid.Empty)
                {
                    aiScanItems = new List<AIScanItem> { new AIScanItem { ItemScanBatch = ScanBatch, Quantity = Quantity } };
                }
                return aiScanItems;
            }
            set { aiScanItems = value; }
        }
    }

    /// <summary>
    /// The part of a cart line one AI scan batch added.
    /// </summary>
    [Serializable]
    public class AIScanItem
    {
        public Guid ItemScanBatch { get; set; }

        public decimal Quantity { get; set; }
    }
}
