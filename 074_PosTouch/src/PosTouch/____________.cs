using System;
using System.Collections.Generic;

namespace PosTouch
{
    /// <summary>
    /// One delivery note from a stock flow, holding the goods checked on delivery.
    /// </summary>
    [Serializable]
    public class StockFlowDelivery
    {
        /// <summary>
        /// 交货单号
        /// </summary>
        public string deliveryNo { get; set; }
        /// <summary>
        /// 交货明细单的交收商品明细
        /// </summary>
        public List<ProductItem> items { get; set; }
        /// <summary>
        /// 交货单号生成时间
        /// </summary>
        public DateTime createdDateTime { get; set; }
        /// <summary>
        /// 要货单ID
        /// </summary>
        public long productRequestId { get; set; }
        /// <summary>
        /// 分单id
        /// </summary>
        public long productRequestSplitId { get; set; }
        /// <summary>
        /// 库存ID
        /// </summary>
        public long stockflowId { get; set; }
        /// <summary>
        /// ClientUser id
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// User id
        /// </summary>
        public long userId { get; set; }

    }

    /// <summary>
    /// One checked line of a delivery. The quantity is decimal, so fractional amounts such as
    /// weighed goods can be recorded.
    /// </summary>
    [Serializable]
    public class ProductItem
    {
        /// <summary>
        /// 客户端检查员ClientUserID
        /// </summary>
        public long checkDeliveryUid { get; set; }
        /// <summary>
        /// 服务端检查员UserID
        /// </summary>
        public long checkDeliveryUserId { get; set; }
        /// <summary>
        /// 检查时间
        /// </summary>
        public DateTime createdDateTime { get; set; }
        /// <summary>
        /// Id of this check line, separate from productUid, which names the product itself.
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 商品UID
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 单位UID
        /// </summary>
        public long productUnitUid { get; set; }
        /// <summary>
        /// 检查数量
        /// </summary>
        public decimal checkQuantity { get; set; }
    }
}
