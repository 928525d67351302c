/*
 * Holds the outcome of an AI product scan: a success flag and message, the recognized product
 * areas, an optional new image, model version, feature bytes, threshold, and per-result names and
 * scores.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PeltaLin.Domain.Objects
{
    public class AIProductScanResponseModel
    {
        public bool Result { get; set; }

        public IEnumerable<ProductImageRecognitionResponseModel> ProductAreas { get; set; }

        public Image NewImage { get; set; }

        public string CurrentModeVersion { get; set; }

        public string Msg { get; set; }

        public int StudyImageCount { get; set; }
        public byte[] ImageFeature { get; set; }

        public float Threshold { get; set; }

        public List<string> ScanResultNameList { get; set; }

        public List<float> ScanResultScoresList { get; set; }
    }
}
