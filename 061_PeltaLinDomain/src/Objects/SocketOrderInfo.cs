/*
 * Defines the request and response types for querying one product order and the payload they
 * carry. SocketOrderInfo bundles the order with its items, payments, packages, refund requests,
 * and both regular and weight-based refund records. GetPayInfoRefundLogList merges the two kinds
 * of payment refund logs through their shared IProductOrderRefundPayment interface. The remaining
 * classes are the shapes of those refund records.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryProductOrderInfoRequestModel : BaseApiModel
    {
        public string orderNo { get; set; }
        public string actionType { get; set; }
    }

    [Serializable]
    public class QueryProductOrderInfo : ApiResult
    {
        public SocketOrderInfo result { get; set; }
    }

    [Serializable]
    public class SocketOrderInfo
    {
        public SocketOrder productOrder { get; set; }                       // 订单信息
        public List<SocketOrderItem> productOrderItemList { get; set; }     // 订单产品
        public List<SocketOrderPayinfos> productOrderPayInfoList { get; set; } // 支付方式
        public List<SocketOrderPackage> productOrderPackageList { get; set; } // 订单包装费
        public List<ProductOrderRefundRequest> productOrderRefundRequestList { get; set; } // 退款请求
        public List<ProductOrderPayInfoRefundLog> ProductOrderPayInfoRefundLogList { get; set; } // 支付退款记录
        public List<productOrderWeightRefundRequestItem> productOrderWeightRefundRequestItemList { get; set; }  //称重退款单明细
        public List<productOrderPayInfoWeightRefundLog> productOrderPayInfoWeightRefundLogList { get; set; }  //称重退款支付明细
        public weightRefundRequest weightRefundRequest { get; set; } //称重退款
        /// <summary>
        /// 支付退款记录,是称重退款记录和退款记录的合并
        /// </summary>
        public IEnumerable<IProductOrderRefundPayment> GetPayInfoRefundLogList()
        {
            // Builds a new list on each call, adding weight refund logs first and regular ones
            // second, and skips whichever source list is null. When both are null the result is an
            // empty list, never null. Example: one weight log and two regular logs give three
            // entries in that order.
            List<IProductOrderRefundPayment> result = new List<IProductOrderRefundPayment>();
            if (productOrderPayInfoWeightRefundLogList != null)
                result.AddRange(productOrderPayInfoWeightRefundLogList);
            if (ProductOrderPayInfoRefundLogList != null)
                result.AddRange(ProductOrderPayInfoRefundLogList);
            return result;
        }
    }

    //称重退款
    public class weightRefundRequest
    {
        /// <summary>
        /// Header of a weight-based refund: the order it belongs to, its state, the total refund
        /// amount and the cashier uid.
        /// </summary>
        public long id { get; set; }
        public long uid { get; set; }
        public long productOrderId { get; set; }
        public long productOrderUserId { get; set; }
        public int state { get; set; }
        public decimal refundAmount { get; set; }

        public long cashierUid { get; set; }
    }
    //称重退款单明细
    public class productOrderWeightRefundRequestItem
    {
        public int id { get; set; }
        /// <summary>
        /// 称重退款Uid
        /// </summary>
        public long productOrderWeightRefundRequestUid { get; set; }
        /// <summary>
        /// These order, user and item ids are int, so incoming values must fit the Int32 range to
        /// deserialize into this class.
        /// </summary>
        public int productOrderId { get; set; }
        public int productOrderUserId { get; set; }
        /// <summary>
        /// 订单明细id
        /// </summary>
        public int productOrderItemId { get; set; }
        public decimal refundQuantity { get; set; }
        public decimal refundTotalAmount { get; set; }
        public long productUid { get; set; }

    }
    //称重退款支付明细
    public class productOrderPayInfoWeightRefundLog : IProductOrderRefundPayment
    {
        public int id { get; set; }
        public int userId { get; set; }
        public string productOrderNo { get; set; }
        /// <summary>
        /// A string here, unlike the long uid on productOrderWeightRefundRequestItem; compare the
        /// two only after converting one side.
        /// </summary>
        public string productOrderWeightRefundRequestUid { get; set; }

        /// <summary>
        /// Links the refund to the original payment row; here it is a long, while
        /// ProductOrderPayInfoRefundLog holds the same link as an int.
        /// </summary>
        public long productOrderPayInfoId { get; set; }
        public int payMethodCode { get; set; }
        public string payMethodName { get; set; }
        public decimal payAmount { get; set; }
        public decimal refundAmount { get; set; }
        public DateTime createDateTime { get; set; }
    }

    [Serializable]
    public class ProductOrderPayInfoRefundLog : IProductOrderRefundPayment
    {
        public int id { get; set; }
        public int userId { get; set; }
        public string productOrderNo { get; set; }
        /// <summary>
        /// Ties this log to a ProductOrderRefundRequest through that request's uid.
        /// </summary>
        public long productOrderRefundRequestUid { get; set; }

        public int productOrderPayInfoId { get; set; }
        public int payMethodCode { get; set; }
        public string payMethodName { get; set; }
        public decimal payAmount { get; set; }
        public decimal refundAmount { get; set; }
        public DateTime createDateTime { get; set; }
    }

    [Serializable]
    public class ProductOrderRefundRequest
    {
        public long uid { get; set; }
        public string refundOrderNo { get; set; }
        public int state { get; set; }
        public string comment { get; set; }
        public decimal refundAmount { get; set; }
        public string refundReason { get; set; }
        /// <summary>
        /// The items being refunded; each names the order item and product and gives the quantity
        /// and amount returned.
        /// </summary>
        public List<ProductOrderRefundRequestItem> productOrderRefundRequestItemList { get; set; }
        public DateTime createDateTime { get; set; }
        public DateTime updateDateTime { get; set; }
    }

    [Serializable]
    public class ProductOrderRefundRequestItem
    {
        public long productOrderItemId { get; set; }
        public long productUid { get; set; }
        public string productName { get; set; }
        public decimal productQuantity { get; set; }
        public decimal productTotalAmount { get; set; }
    }
}
