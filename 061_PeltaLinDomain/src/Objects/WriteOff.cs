/*
 * Declares the data shapes for order write-off. They cover looking up an order by its number and
 * completing it, verifying a bargain order and fetching its detail, and verifying a group-purchase
 * order and fetching its detail. Each request derives from BaseApiModel and adds the order number
 * or uid it targets; the group-purchase verification also carries a list of sale guiders.
 * Responses carry a header with an item list or, for group purchases, a nested GroupPurchase.
 * WriteOff itself has no members, and every other type is marked Serializable and keeps its
 * camel-case names as they stand.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class WriteOff
    {

    }
    #region QueryOrderdetail
    /// <summary>
    /// 通过交易单号查询订单信息请求类
    /// </summary>
    [System.Serializable]
    public class QueryOrderByNoRequest : BaseApiModel
    {
        /// <summary>
        /// The transaction number used for the lookup; WriteOffCompleteOrderRequest carries the
        /// same kind of string key.
        /// </summary>
        public string orderNo { get; set; }
    }

    /// <summary>
    /// 通过交易单号查询订单信息响应类
    /// </summary>
    [System.Serializable]
    public class QueryOrderByNoResponse
    {
        public string orderNo { get; set; }
        public string orderSource { get; set; }
        public string customerAddress { get; set; }
        public decimal customerMoneyAfterPayment { get; set; }
        public string customerName { get; set; }
        public string customerNumber { get; set; }
        public string customerTel { get; set; }
        public string comment { get; set; }
        public string paymathodCode { get; set; }
        public string paymentMethod { get; set; }
        public int payType { get; set; }
        public long storeId { get; set; }
        public decimal totalAmount { get; set; }
        public decimal totalProfit { get; set; }
        /// <summary>
        /// time and updateTime are plain DateTime, so a payload without them leaves
        /// DateTime.MinValue; state and kdsState are nullable instead.
        /// </summary>
        public DateTime time { get; set; }
        public DateTime updateTime { get; set; }
        public decimal discount { get; set; }
        public decimal serviceFee { get; set; }
        public decimal shippingFee { get; set; }
        //交易单号
        public string id { get; set; }
        //0 交易成功 -1 交易失败 1 新订单 2 出货中 3 配送中 4确认收货
        public int? state { get; set; }
        //0 唤事单 10 确认收货
        public int? kdsState { get; set; }

        /// <summary>
        /// Stays null unless the payload includes items, because no constructor creates an empty
        /// list.
        /// </summary>
        public List<QueryOrderItem> items { get; set; }
    }

    /// <summary>
    /// 订单明细类
    /// </summary>
    [System.Serializable]
    public class QueryOrderItem
    {
        public long id { get; set; }
        public long productOrderId { get; set; }
        public string productName { get; set; }
        public long productUid { get; set; }
        public string productBarcode { get; set; }
        public decimal productQuantity { get; set; }
        public decimal productBuyPrice { get; set; }
        public decimal productSellPrice { get; set; }
        public bool isCustomerPoint { get; set; }
        public decimal productTotalProfit { get; set; }
        public decimal productTotalAmount { get; set; }
        public decimal productDiscount { get; set; }
        /// <summary>
        /// discountTypes is a single string, not a collection.
        /// </summary>
        public string discountTypes { get; set; }
        public decimal eshopSellPrice { get; set; }
        public decimal productEShopSellPrice { get; set; }
    }
    #endregion


    #region WriteOffCompleteOrder
    /// <summary>
    /// 订单核销接口请求类
    /// </summary>
    [System.Serializable]
    public class WriteOffCompleteOrderRequest : BaseApiModel
    {
        /// <summary>
        /// Keyed by a string orderNo field, the same shape as QueryOrderByNoRequest.
        /// </summary>
        public string orderNo { get; set; }
    }
    #endregion

    #region BargainVerification
    /// <summary>
    /// 好单核销请求实体类
    /// </summary>

    [System.Serializable]
    public class BargainVerificationRequest : BaseApiModel
    {
        /// <summary>
        /// Uses the same long key as QueryBargainOrderDetailRequest.bargainOrderUid.
        /// </summary>
        public long bargainOrderUid { get; set; }
    }

    #endregion

    #region QueryBargainOrderDetail
    /// <summary>
    /// 好单明细查询请求实体类
    /// </summary>
    [System.Serializable]
    public class QueryBargainOrderDetailRequest : BaseApiModel
    {
        /// <summary>
        /// 好单订单Uid
        /// </summary>
        public long bargainOrderUid { get; set; }
    }


   /// <summary>
   /// 好单明细响应实体类
   /// </summary>
    [System.Serializable]
    public class BargainOrderDetail
    {
        public long uid { get; set; }
        public decimal bargainPrice { get; set; }
        public decimal basePrice { get; set; }
        public string consigneeAddress { get; set; }
        public string consigneeName { get; set; }
        public string consigneeTel { get; set; }
        public DateTime createDatetime { get; set; }
        public string customerName { get; set; }
        public string customerNumber { get; set; }
        public string customerTel { get; set; }
        public long customerUid { get; set; }
        public long customerUserId { get; set; }
        public DateTime endTime { get; set; }
        /// <summary>
        /// payDatetime is non-nullable here, unlike GroupPurchaseOrderDetail.payDatetime, so a
        /// payload without it yields DateTime.MinValue.
        /// </summary>
        public DateTime payDatetime { get; set; }
        /// <summary>
        /// payMethodCode is a string here but an int in GroupPurchaseOrderDetail.
        /// </summary>
        public string payMethodCode { get; set; }
        public int payStatus { get; set; }
        public long productOrderId { get; set; }
        public string productOrderNo { get; set; }
        public long productUid { get; set; }
        public decimal quantity { get; set; }
        public long ruleUid { get; set; }
        public decimal sellPrice { get; set; }
        public int status { get; set; }
        public decimal totalAmount { get; set; }
        public DateTime updateDatetime { get; set; }
        public long userId { get; set; }
        /// <summary>
        /// Stays null unless the payload supplies items.
        /// </summary>
        public List<BargainOrderDetailItem> items { get; set; }
    }

    /// <summary>
    /// 好单明细响应实体类详情
    /// </summary>
    [System.Serializable]
    public class BargainOrderDetailItem
    {
        public BargainOrderDetailItem()
        {
            // An item whose payload omits the barcode keeps this empty string rather than null.
            this.productBarcode = "";
        }

        public long bargainOrderUid { get; set; }
        public decimal bargainPrice { get; set; }
        public decimal customerPrice { get; set; }
        public decimal eshopSellPrice { get; set; }
        public string productName { get; set; }
        public decimal productQuantity { get; set; }
        public decimal productSellPrice { get; set; }
        public long productUid { get; set; }
        public string productBarcode { get; set; }
    }
    #endregion

    #region GroupPurchaseVerification
    /// <summary>
    /// 组购核销请求实体类
    /// </summary>

    [System.Serializable]
    public class GroupPurchaseVerificationrRequest : BaseApiModel
    {
        public long purchaseOrderUid { get; set; }
        /// <summary>
        /// Sent alongside purchaseOrderUid and stays null unless the caller sets it.
        /// </summary>
        public List<SaleGuider> saleGuiders { get; set; }
    }

    #endregion

    #region QueryGroupPurchaseOrderDerail
    /// <summary>
    /// 组购订单续请求实体类
    /// </summary>
    [System.Serializable]
    public class QueryGroupPurchaseOrderDetailRequest : BaseApiModel
    {
        /// <summary>
        /// The key is named groupPurchaseOrderUid here, while the verification request calls it
        /// purchaseOrderUid.
        /// </summary>
        public long groupPurchaseOrderUid { get; set; }
    }
    /// <summary>
    /// 组购订单详情接口响应实体类
    /// </summary>
    [System.Serializable]
    public class GroupPurchaseOrderDetail
    {
        /// <summary>
        /// This is a public field, not a property, so code that enumerates properties only will not
        /// see it; Json.NET's default contract still includes public fields.
        /// </summary>
        public string productBarcode;

        public string  productOrderNo { get; set; }
        public decimal amount { get; set; }
        public string consigneeAddress { get; set; }
        public string consigneeName { get; set; }
        public string consigneeTel { get; set; }
        public DateTime createDatetime { get; set; }
        public long customerUid { get; set; }
        public string externalOrderNo { get; set; }

        public int hasInvoiced { get; set; }

        public decimal packageFee { get; set; }
        /// <summary>
        /// Nullable, so a missing or null payment time stays null rather than becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? payDatetime { get; set; }
        public int payMethodCode { get; set; }
        public int payStatus { get; set; }

        /// <summary>
        /// 支付状态,0:未支付, 1:已支付,-1:已退款
        /// </summary>
        public int payType { get; set; }

        public long productCategoryUid { get; set; }
        public long productUid { get; set; }
        public string productName { get; set; }
        public decimal purchasePrice { get; set; }
        public long purchaseUid { get; set; }
        /// <summary>
        /// 本次销售商品数量
        /// </summary>
        public int quantity { get; set; }
        public string remark { get; set; }

        /// <summary>
        /// 规格标记
        /// </summary>
        public long ruleUid { get; set; }
        public decimal sellPrice { get; set; }
        public decimal shippingFee { get; set; }
        /// <summary>
        /// 组购订单状态（0:进行中,1:预约中,2:已支付,-1:已退款,-2:已取消,-3:超时取消,-4:预约取消）
        /// </summary>
        public int status { get; set; }
        public decimal totalAmount { get; set; }
        public long uid { get; set; }
        public DateTime updateDatetime { get; set; }
        public long userId { get; set; }

        /// <summary>
        /// Stays null unless the payload includes the nested group purchase.
        /// </summary>
        public GroupPurchase groupPurchase { get; set; }
    }

    #endregion
}
