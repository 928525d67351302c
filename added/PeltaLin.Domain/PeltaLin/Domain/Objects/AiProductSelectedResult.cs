using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The products an AI scan recognised (NodeType "AiProduct"): the scan batch they belong to.
    /// </summary>
    [Serializable]
    public class AiProductSelectedResult : ProductSelectedResult
    {
        public Guid AiScanBatchId { get; set; }
    }
}
