using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 通过订单号查详情，进行口碑退款操作。  
    /// </summary>
    [Serializable]
    public class QueryBusinessDistrictOrderByNoRequestModel : BaseApiModel
    {
        /// <summary>
        /// 订单号码
        /// </summary>
        public string orderNo { set; get; }
    }

    /// <summary>  
    ///  订单详情 
    /// </summary>  
    [Serializable]
    public class BusinessDistrictOrderDetail
    {
        /// <summary>
        /// Account of the main merchant. It is nullable, so an order without one deserializes to
        /// null rather than zero.
        /// </summary>
        public long? masterUserId { set; get; }
        /// <summary>
        /// 订单Uid
        /// </summary>
        public string orderUid { set; get; }
        /// <summary>
        /// 订单编号
        /// </summary>
        public string orderNo { set; get; }
        /// <summary>
        /// 生成时间
        /// </summary>
        public DateTime? createdDatetime { set; get; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime? updatedDatetime { set; get; }
        /// <summary>
        /// 子订单列表
        /// </summary>
        public List<BusinessDistrictSubOrder> subOrderList { set; get; }
    }

    /// <summary>  
    ///  子订单 
    /// </summary>  
    [Serializable]
    public class BusinessDistrictSubOrder
    {
        /// <summary>
        /// 子订单Id
        /// </summary>
        public long? productOrderId { set; get; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { set; get; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public long? userId { set; get; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string userName { set; get; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public int? productOrderState { set; get; }
        /// <summary>
        /// 商品总金额
        /// </summary>
        public decimal? productOrderTotalAmount { set; get; }
        /// <summary>
        /// 是否检查分账
        /// </summary>
        public int? needProfitSharing { set; get; }
        /// <summary>
        /// 子订单明细
        /// </summary>
        public List<BusinessDistrictOrderItem> itemList { set; get; }
    }

    /// <summary>  
    ///  订单明细列表
    /// </summary>  
    [Serializable]
    public class BusinessDistrictOrderItem
    {
        /// <summary>
        /// 订单明细Id
        /// </summary>
        public long? productOrderItemId { set; get; }
        /// <summary>
        /// 商品Uid
        /// </summary>
        public string productUid { set; get; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { set; get; }
        /// <summary>
        /// 商品条码
        /// </summary>
        public string productBarcode { set; get; }
        /// <summary>
        /// 商品带规格
        /// </summary>
        public string productSpec { set; get; }
        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal? quantity { set; get; }
        /// <summary>
        /// 商品售价
        /// </summary>
        public decimal? productSellPrice { set; get; }
        /// <summary>
        /// 商品进价
        /// </summary>
        public decimal? productBuyPrice { set; get; }
        /// <summary>
        /// 商品线上商城价
        /// </summary>
        public decimal? productEShopSellPrice { set; get; }
        /// <summary>
        /// 商品购买售价
        /// </summary>
        public decimal? customerPrice { set; get; }
        /// <summary>
        /// 商品售价
        /// </summary>
        public decimal? totalAmount { set; get; }
        /// <summary>
        /// 商品提成总计
        /// </summary>
        public decimal? productTotalProfit { set; get; }
        /// <summary>
        /// 应付金额
        /// </summary>
        public decimal? eshopSellPrice { set; get; }
    }

}
