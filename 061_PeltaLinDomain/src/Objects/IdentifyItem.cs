namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 人脸识别返回报文
    /// </summary>
    public class IdentifyItem
    {
        /// <summary>
        /// 人id(有可能为null)
        /// </summary>    
        public string person_id { get; set; }

        /// <summary>
        ///  faceId 
        /// </summary>
        public string face_id { get; set; }

        /// <summary>
        /// 置信度
        /// </summary>
        public float confidence { get; set; }

        /// <summary>
        /// 标签(系统存下来)
        /// </summary>
        public string tag { get; set; }
    }
}
