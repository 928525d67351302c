using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 物流配送单查询
    /// </summary>
    [Serializable]
    public class QueryBydeliveryNORequestModel: BaseApiModel
    {
        /// <summary>
        /// 物流单号
        /// </summary>
        public string deliveryNO { get; set; }
    }

    /// <summary>
    /// 物流配送单
    /// </summary>
    [Serializable]
    public class StockFlowCheckDelivery : ApiResult
    {
        /// <summary>
        /// Id（自增）
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 物流配送单UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 创建人UID
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 配送单ID
        /// </summary>
        public int stockflowId { get; set; }
        /// <summary>
        /// 物流单号
        /// </summary>
        public string deliveryNo { get; set; }
        /// <summary>
        /// 目标用户ID
        /// </summary>
        public string targetUserId { get; set; }
        /// <summary>
        /// 配送单申请表ID
        /// </summary>
        public int productRequestId { get; set; }
        /// <summary>
        /// 配送单申请拆单表ID
        /// </summary>
        public int productRequestSplitId { get; set; }
        /// <summary>
        /// createDateTime
        /// </summary>
        public DateTime createdDateTime { get; set; }
        /// <summary>
        /// 清点明细
        /// </summary>
        public List<StockFlowCheckDeliveryItem> items { get; set; }
    }

    /// <summary>
    /// 物流配送单清点
    /// </summary>
    [Serializable]
    public class StockFlowCheckDeliveryItem
    {
        /// <summary>
        /// Id（自增）
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 物流清点详情ID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 物流配送单用户ID
        /// </summary>
        public int checkDeliveryUserId { get; set; }
        /// <summary>
        /// 物流配送单UID
        /// </summary>
        public long checkDeliveryUid { get; set; }
        /// <summary>
        /// 商品UID
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 商品规格单位UID
        /// </summary>
        public long productUnitUid { get; set; }
        /// <summary>
        /// 实际清点数量(商品基本单位)
        /// </summary>
        public decimal checkQuantity { get; set; }
        /// <summary>
        /// createTime
        /// </summary>
        public DateTime createdDateTime { get; set; }
    }
}
