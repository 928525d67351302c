/*
 * Serializable request for product batches by product uids; queryCurrentStockIsNotEmpty starts at
 * 1 unless set.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryProductBatchByProductUidsRequestModel : BaseApiModel
    {
        public List<long> productUids { get; set; }
        /// <summary>
        /// 0查询请求
        /// 1查询返回当前数量不为0的数据给客户?
        /// </summary>
        public int queryCurrentStockIsNotEmpty { get; set; } = 1;
    }
}
