using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>  
    ///  根据来源获取物流数据
    /// </summary>  
    [Serializable]
    public class QueryOrderAndCashierBySourceRequestModel : BaseApiModel
    {
        /// <summary>  
        /// 来自平台
        /// </summary>  
        public string orderSource { get; set; }
        /// <summary>  
        /// 来自平台订单Id
        /// </summary>  
        public string orderSourceKey { get; set; }
    }

    /// <summary>  
    ///  返回结果
    /// </summary>  
    [Serializable]
    public class QueryOrderAndCashierBySourceResult : ApiResult
    {
        /// <summary>
        /// Order and operator details found by source platform and platform order id. It can be
        /// null when the call fails.
        /// </summary>
        public QueryOrderAndCashierBySourceData data { get; set; }
    }


    /// <summary>  
    ///  返回结果的详情
    /// </summary>  
    [Serializable]
    public class QueryOrderAndCashierBySourceData
    {
        /// <summary>  
        /// 物流订单
        /// </summary>  
        public LogisticsOrder logisticsOrder{ get; set; }
        /// <summary>  
        /// 操作员id
        /// </summary> 
        public long cashierUid { get; set; }
        /// <summary>  
        /// 操作员姓名
        /// </summary> 
        public string cashierName { get; set; }
        /// <summary>  
        /// 操作员电话
        /// </summary> 
        public string cashierTel { get; set; }
        /// <summary>  
        /// 操作员员工号
        /// </summary> 
        public string cashierJobNumber { get; set; }
    }

}
