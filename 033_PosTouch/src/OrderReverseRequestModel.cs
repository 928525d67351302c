/*
 * Request body that names an order to reverse by order number, uid, order type and trade type; the
 * base constructor takes the credentials from the Owner.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class OrderReverseRequestModel : BaseApiModel
    {
        public OrderReverseRequestModel(Owner user) : base(user) { }
                
        public string orderNo { get; set; }

        public PaymentOrderType orderType { get; set; }

        public long orderUid { get; set; }

        public PaymentTradeType tradeType { get; set; }
    }
}
