using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询批量修改商品库存操作订单的请求入参
    /// </summary>
    [Serializable]
    public class BatchOperateInventoryRequestModel : BaseApiModel
    {
        /// <summary>
        /// 批量操作唯一标识
        /// </summary>
        public long batchOperateId { get; set; }

        /// <summary>
        /// 本次查询起始行
        /// </summary>
        public int startRow { get; set; }

        /// <summary>
        /// 本次查询结束行
        /// </summary>
        public int endRow { get; set; }
    }
}
