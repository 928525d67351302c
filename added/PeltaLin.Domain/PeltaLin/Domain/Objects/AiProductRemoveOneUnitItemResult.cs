using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One unit of an AI-recognised product taken off (NodeType "AiProductRemoveOneUnitItemResult"):
    /// the product's barcode and the scan batch it came in.
    /// </summary>
    [Serializable]
    public class AiProductRemoveOneUnitItemResult : NodeSelectedResult
    {
        public AiProductRemoveOneUnitItemResult()
        {
            NodeType = "AiProductRemoveOneUnitItemResult";
        }

        public string Barcode { get; set; }

        public Guid AiScanBatchId { get; set; }
    }
}
