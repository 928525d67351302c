using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询批量修改商品库存操作订单的返回结果
    /// </summary>
    [Serializable]
    public class BatchOperateInventoryResponseModel : ApiResult
    {
        /// <summary>
        /// 批量操作详情
        /// </summary>
        public List<BatchOperateInventoryDetail> details { get; set; }
    }

    /// <summary>
    /// 批量操作库存变更明细
    /// </summary>
    [Serializable]
    public class BatchOperateInventoryDetail
    {
        /// <summary>
        /// 变更订单类型 1-入库/采购订单2-盘点订单3-退货订单4-商品报损订单5-批量操作商品价格
        /// </summary>
        public int subjectType { get; set; }

        /// <summary>
        /// 商品ID与库存变更数量映射
        /// </summary>
        public Dictionary<long, decimal> inventoryMap { get; set; }
    }
}
