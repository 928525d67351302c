/*
 * Request and result shapes for refunding goods. The request names the order by number, uid, order
 * type and trade type, flags whether the whole ticket is refunded, and lists the refunded items
 * with quantity and amount. The result says whether payment was online and may carry a ticket add
 * request.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryRefundGoodsModel : BaseApiModel
    {
        public QueryRefundGoodsModel(Owner user) : base(user) { }

        public long refundUid { get; set; }

        public string orderNo { get; set; }

        public int isWholeTicketRefund { get; set; }

        public string refundComment { get; set; }

        public List<ClientRefundProductOrderItemInfoDTO> clientRefundProductOrderItemInfoList { get; set; }

        public PaymentOrderType orderType { get; set; }

        public long orderUid { get; set; }

        public PaymentTradeType tradeType { get; set; }
    }

    [Serializable]
    public class ClientRefundProductOrderItemInfoDTO
    {
        public long productUid { get; set; }        
        public decimal refundQuantity { get; set; }        
        public decimal totalAmount { get; set; }      
        public string productName { get; set; }
    }

    [Serializable]
    class RefundProductReturnData : ApiResult
    {
        /// <summary>
        /// Unlike the other responses here, this one derives from ApiResult and puts its payload in
        /// result, not in a data member.
        /// </summary>
        public RefundProductReturnResult result { get; set; }
    }

    [Serializable]
    public class RefundProductReturnResult
    {
        /// <summary>
        /// PosTudeStatusEnum 枚举8  是否线上支付
        /// </summary>
        public bool IsOnlinePay { get; set; }

        /// <summary>
        /// 游客订单入库请求对象（状态为6 委托成功 才有值）
        /// </summary>
        public TicketAddRequestModel TicketAddRequest { get; set; }
    }
}
