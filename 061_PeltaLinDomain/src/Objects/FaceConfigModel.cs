/*
 * Face-recognition settings: on/off and type codes, platform, two cloud credential blocks, default
 * threshold, optional encryption flag, probability and minimum-face-size limits, and quality
 * control.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class FaceConfigModel
    {
        public int IsOpen { get; set; }
        public int RegisterType { get; set; }
        public int IdentifyType { get; set; }
        public int FacePlatform { get; set; }
        public TecentCloudConfig TecentCloudConfig { get; set; }
        /// <summary>
        /// Reuses the TecentCloudConfig shape for a second cloud configuration.
        /// </summary>
        public TecentCloudConfig YoutuCloudConfig { get; set; }
        public int DefaultThreshold { get; set; }
        public int? IsEncrypt { get; set; }

        public string version { get; set; }
        public decimal? prob_threshold { get; set; }
        public decimal? minfacesize { get; set; }
        public int qualityControl { get; set; }
        /// <summary>
        /// 1收银机识别人脸， 2开放式货架识别人脸
        /// </summary>
        public int bill_type { get; set; }
    }
}
