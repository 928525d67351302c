/*
 * Serializable carrier for a list of order number strings, with no logic of its own.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.WebOrderModule.ProductOrder.Objects
{
    /// <summary>
    /// 社区团购查询网单列表响应模型
    /// </summary>
    [Serializable]
    public class CommunityGroupPurchaseOrderResponseModel
    {
        public List<string> productOrderNoList { get; set; }
    }
}
