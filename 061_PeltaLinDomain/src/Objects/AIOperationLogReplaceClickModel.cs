/*
 * Carries one replace click: the detected barcode, the click point X and Y, the ReplaceData list,
 * the chosen replacement barcode, an image path and a scan batch Guid.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects {
    public class AIOperationLogReplaceClickModel {
        public string DetectBarCode { get; set; }
        public int X { get; set; }
        public int Y { get; set; }

        public List<string> ReplaceData { get; set; }

        public string ReplaceBarCode { get; set; }

        public string imagePath { get; set; }

        public Guid CurrentScanBacth { get; set; }
    }
}
