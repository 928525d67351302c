using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询商品SN码请求
    /// </summary>
    [Serializable]
    public class QueryProductSnVOsRequest : BaseApiModel
    {
        /// <summary>
        /// 商品SN码集合
        /// </summary>
        public List<string> productSns { get; set; }
    }
}
