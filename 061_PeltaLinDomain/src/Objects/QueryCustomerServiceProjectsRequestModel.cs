using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// （POST /customer/serviceProject）参数
    /// </summary>
    [Serializable]
    public class QueryCustomerServiceProjectsRequestModel : BaseApiModel
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        public int currentPage { get; set; }

        /// <summary>
        /// 每页客户消息数
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }
    }
}
