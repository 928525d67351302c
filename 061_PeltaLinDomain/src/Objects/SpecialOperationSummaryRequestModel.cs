using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 特殊操作统计网络请求
    /// </summary>
    [Serializable]
    public class SpecialOperationSummaryRequestModel : BaseApiModel
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? beginDateTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? endDateTime { get; set; }
    }
}
