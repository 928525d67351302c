using System;
using System.Collections.Generic;

namespace PeltaLin.ProductModule
{
    /// <summary>
    /// The result of one AI recognition scan (IAIProductDataProvider.Scan): the scan batch it
    /// answers, the image sent and the products recognised with their scores.
    /// </summary>
    public class AIScanResult
    {
        public Guid BatchId { get; set; }

        public byte[] ScanImageData { get; set; }

        public IEnumerable<AIScanProductItemResult> Items { get; set; }
    }

    /// <summary>
    /// One recognised product of a scan: its barcode and the recognition score.
    /// </summary>
    public class AIScanProductItemResult
    {
        public string Barcode { get; set; }

        public float Score { get; set; }
    }

    /// <summary>
    /// The products an AI scan task found in a bitmap (IAIProductDataProvider.GetAIScanProducts).
    /// </summary>
    public class AiProductTaskResult
    {
        public Guid BatchId { get; set; }

        public IEnumerable<NodeViewModel> Products { get; set; }
    }
}
