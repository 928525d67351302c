using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The products an AI scan recognised (NodeType "AiProduct"): the scan batch they belong to,
    /// and, for a rescan, the earlier batch the new one replaces.
    /// </summary>
    [Serializable]
    public class AiProductSelectedResult : ProductSelectedResult
    {
        public Guid AiScanBatchId { get; set; }

        public bool Rescan { get; set; }

        public Guid RescanBatchId { get; set; }
    }
}
