using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The products an AI scan recognised (NodeType "AiProduct"): the scan batch they belong to, and for a
    /// rescan the batch they replace.
    /// </summary>
    [Serializable]
    public class AiProductSelectedResult : ProductSelectedResult
    {
        public Guid AiScanBatchId { get; set; }

        /// <summary>
        /// A rescan: the products replace those of the batch RescanBatchId (AiScanProductHandler removes
        /// that batch first).
        /// </summary>
        public bool Rescan { get; set; }

        public Guid RescanBatchId { get; set; }
    }
}
