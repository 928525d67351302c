using PeltaLin.Domain;
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 上传事件日志api
    /// </summary>
    [System.Serializable]
    public class EventLogAddRequestModel : BaseApiModel
    {
        /// <summary>
        /// 事件编码
        /// </summary>
        public string eventCode { get; set; }
        /// <summary>
        /// 事件对应的值
        /// </summary>
        public string value { get; set; }
        /// <summary>
        /// 事件描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 事件开始时间
        /// </summary>
        public System.DateTime startTime { get; set; }
        /// <summary>
        /// 事件结束时间
        /// </summary>
        public System.DateTime endTime { get; set; }
    }
}
