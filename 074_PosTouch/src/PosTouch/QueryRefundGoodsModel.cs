/*
 * Request to return goods from an order. It carries the order number, a refund reason and, per
 * product, the returned quantity, refund amount and name. Unlike the other request models, it
 * hands the owner to the base constructor rather than copying credentials itself.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryRefundGoodsModel : BaseApiModel
    {
        /// <summary>
        /// The owner is passed through to the base constructor. There is no parameterless
        /// constructor, so an owner is needed to build the request.
        /// </summary>
        public QueryRefundGoodsModel(PeltaLin.Domain.Objects.Owner user) : base(user)
        {

        }
        /// <summary>
        /// Identifies the order whose products are being returned.
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 退货原因
        /// </summary>
        public string refundComment { get; set; }
        /// <summary>
        /// 退货商品明显
        /// </summary>
        public List<ClientRefundProductOrderItemInfoDTO> clientRefundProductOrderItemInfoList { get; set; }
    }

    /// <summary>
    /// 退货商品明
    /// </summary>
    [Serializable]
    public class ClientRefundProductOrderItemInfoDTO
    {
        /// <summary>
        /// 退货商品UID
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 退货数量
        /// </summary>
        public decimal refundQuantity { get; set; }
        /// <summary>
        /// 商品的退款金额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }
    }
}
