/*
 * Carries the inputs of one AI product scan or study request: raw image bytes, barcodes, study,
 * append and backup flags, recognition results, scaling coefficients and identity features. It is
 * a plain property bag with no logic, so every rule about which fields matter lies with the code
 * that fills and reads it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PeltaLin.Domain.Objects
{
    public class AIProductScanRequestModel
    {
        public byte[] Buffer { get; set; }
        public string BarCode { get; set; }

        public AISettingsEnum AISettingsEnum { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add barcodes without a null check;
        /// IdentityIdList and IdentityIdFeatures start empty in the same way.
        /// </summary>
        public List<string> BarCodeList { get; set; } = new List<string>();

        public string RequestId { get; set; }

        public bool IsAutoBak { get; set; }

        public bool IsStudy { get; set; }

        public bool IsAppend { get; set; }

        public LearnProduct LearnProduct { get; set; }

        public Image ScanImage { get; set; }
        public IEnumerable<ProductImageRecognitionResponseModel> ProductAreas { get; set; }
        public ProductImageRecognitionResponseModel RecognitionResult { get; set; }
        public Product Product { get; set; }

        public string ImageName { get; set; }

        public byte[] AreaImageBuffer { get; set; }

        public int AuditOperateType { get; set; }

        public float XCoefficient { get; set; }

        public float YCoefficient { get; set; }

        public float CheckScore { get; set; }

        public bool IsSameClientType { get; set; }

        public bool IsCoverage { get; set; }

        public SyncStoreTypeEnum SyncStoreType { get; set; }

        public string AISyncUserId { get; set; }

        public string AISyncDeviceId { get; set; }
        public bool IsAIManage { get; set; }
        public string IdentityId { get; set; }
        public string modelType { get; set; }
        public List<string> IdentityIdList { get; set; } = new List<string>();
        public Dictionary<string,byte[]> IdentityIdFeatures { get; set; } = new Dictionary<string, byte[]>();

        public bool ScanStudyView { get; set; }
    }
}
