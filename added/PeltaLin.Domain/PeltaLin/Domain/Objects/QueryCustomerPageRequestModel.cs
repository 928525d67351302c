using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 按会员号分页查询会员的请求（customer/queryCustomerPage，PosTouch 的 APIMethor.METHOR_QUERYCUSTOMER）。
    /// Written for CustomerServices.SyncCustomerInfo: only the fields it sends.
    /// </summary>
    [Serializable]
    public class QueryCustomerPageRequestModel : BaseApiModel
    {
        /// <summary>会员号或手机号</summary>
        public string number { get; set; }

        public int pageNo { get; set; }

        public int pageSize { get; set; }
    }
}
