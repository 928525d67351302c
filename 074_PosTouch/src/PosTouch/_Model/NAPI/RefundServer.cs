/*
 * Plain data holders for refunds: a weight-based refund request, its per-item lines, and two
 * payment-level refund logs, one linked to a weight refund request and one to an ordinary refund
 * request. The classes have only auto-properties and no logic, so every default and every check
 * comes from the code that fills them. Both log classes implement IProductOrderRefundPayment, so
 * callers can work with either kind of payment refund through that interface.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch._Model.NAPI
{
    /// <summary>
    /// Header of a weight refund request, identified by id and uid and linked to an order and the
    /// order's user through productOrderId and productOrderUserId.
    /// </summary>
    public class weightRefundRequest
    {
        public long id
        {
            get;
            set;
        }

        public long uid
        {
            get;
            set;
        }

        public long productOrderId
        {
            get;
            set;
        }

        public long productOrderUserId
        {
            get;
            set;
        }

        public int state
        {
            get;
            set;
        }

        public decimal refundAmount
        {
            get;
            set;
        }

        public long cashierUid
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One line of a weight refund request, linked to its request by
    /// productOrderWeightRefundRequestUid and to an order item by productOrderItemId;
    /// refundQuantity is a decimal, so fractional quantities fit.
    /// </summary>
    public class productOrderWeightRefundRequestItem
    {
        public int id
        {
            get;
            set;
        }

        public long productOrderWeightRefundRequestUid
        {
            get;
            set;
        }

        public int productOrderId
        {
            get;
            set;
        }

        public int productOrderUserId
        {
            get;
            set;
        }

        public int productOrderItemId
        {
            get;
            set;
        }

        public decimal refundQuantity
        {
            get;
            set;
        }

        public decimal refundTotalAmount
        {
            get;
            set;
        }

        public long productUid
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Payment-level log for a weight refund, which stores the request uid as a string and the pay
    /// info id as a long, so these values must be converted when moving to or from
    /// ProductOrderPayInfoRefundLog.
    /// </summary>
    public class productOrderPayInfoWeightRefundLog : IProductOrderRefundPayment
    {
        public int id
        {
            get;
            set;
        }

        public int userId
        {
            get;
            set;
        }

        public string productOrderNo
        {
            get;
            set;
        }

        public string productOrderWeightRefundRequestUid
        {
            get;
            set;
        }

        public long productOrderPayInfoId
        {
            get;
            set;
        }

        public int payMethodCode
        {
            get;
            set;
        }

        public string payMethodName
        {
            get;
            set;
        }

        public decimal payAmount
        {
            get;
            set;
        }

        public decimal refundAmount
        {
            get;
            set;
        }

        public DateTime createDateTime
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Payment-level log for an ordinary refund request, holding the same data as the weight log
    /// but with a long request uid and an int pay info id, and marked [Serializable].
    /// </summary>
    [Serializable]
    public class ProductOrderPayInfoRefundLog : IProductOrderRefundPayment
    {
        public int id
        {
            get;
            set;
        }

        public int userId
        {
            get;
            set;
        }

        public string productOrderNo
        {
            get;
            set;
        }

        public long productOrderRefundRequestUid
        {
            get;
            set;
        }

        public int productOrderPayInfoId
        {
            get;
            set;
        }

        public int payMethodCode
        {
            get;
            set;
        }

        public string payMethodName
        {
            get;
            set;
        }

        public decimal payAmount
        {
            get;
            set;
        }

        public decimal refundAmount
        {
            get;
            set;
        }

        public DateTime createDateTime
        {
            get;
            set;
        }
    }

}
