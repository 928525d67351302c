using System.Collections.Generic;
using System.Drawing;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One box found by the AI image recognition: where it is, the recognised category (a full
    /// barcode) with its score, the lower-ranked candidates, and the product it was mapped to.
    /// </summary>
    public class ProductImageRecognitionResponseModel
    {
        /// <summary>
        /// Confidence of a box a user drew by hand; recognised boxes never carry it.
        /// </summary>
        public const float ManualAdd = -1f;

        private string aiScanProductName;

        public RectangleF Location { get; set; }

        /// <summary>
        /// The box, compared to tell areas of the same barcode apart.
        /// </summary>
        public RectangleF Area => Location;

        public string Barcode { get; set; }

        public string IdentityId { get; set; }

        /// <summary>
        /// The recognised name; the category (IdentityId) unless set.
        /// </summary>
        public string AIScanProductName
        {
            get => aiScanProductName ?? IdentityId;
            set => aiScanProductName = value;
        }

        public float XCoefficient { get; set; }

        public float YCoefficient { get; set; }

        public float Score { get; set; }

        public float Confidence { get; set; }

        /// <summary>
        /// 1-based rank of the candidate that was finally taken.
        /// </summary>
        public int TopNumPorduct { get; set; }

        public List<ProductImageRecognitionResponseModel> SimilarItems { get; set; }

        public Product Product { get; set; }

        public Product OriginalProduct { get; set; }

        public List<DetectResult> DetectResultList { get; set; }

        public DetectResultLogModel DetectResultLogs { get; set; }
    }
}
