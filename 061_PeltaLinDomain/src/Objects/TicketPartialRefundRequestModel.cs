using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Partial refund request. Only the listed items, package items, payments and fees are
    /// refunded, in the quantities and amounts sent.
    /// </summary>
    public class TicketPartialRefundRequestModel : BaseApiModel
    {
        /// <summary>
        /// 订单UID
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 退单订单SN
        /// </summary>
        public string newTicketSn { get; set; }
        /// <summary>
        /// 退款备注
        /// </summary>
        public string refundComment { get; set; }
        /// <summary>
        /// 退运费
        /// </summary>
        public decimal? refundShippingFee { get; set; }

        /// <summary>
        /// 退运费提成的原价
        /// </summary>
        public decimal? refundShippingFeeOrign { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal? refundTaxFee { get; set; }
        /// <summary>
        /// 退服务费提成的原价
        /// </summary>
        public decimal? refundTaxFeeOrign { get; set; }

        /// <summary>
        /// 茶位费
        /// </summary>
        public decimal? refundServiceFee { get; set; }
        /// <summary>
        /// 退茶位费提成的原价
        /// </summary>
        public decimal? refundServiceFeeOrign { get; set; }

        /// <summary>
        /// 服务费及其他附加费
        /// </summary>
        public decimal? refundCoverCharge { get; set; }
        /// <summary>
        /// 退服务费及其他附加费提成的原价
        /// </summary>
        public decimal? refundCoverChargeOrign { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public RefundMealFee refundMealFee { get; set; }
        /// <summary>
        /// Nested inside the request, so this type is distinct from
        /// ValidateTicketResponseModel.RefundMealFee even though the name is the same.
        /// </summary>
        public class RefundMealFee
        {
            /// <summary>
            /// 服务费
            /// </summary>
            public decimal mealFee { get; set; }

            /// <summary>
            /// 源数量
            /// </summary>
            public decimal quantity { get; set; }

            /// <summary>
            /// 原总服务费
            /// </summary>
            public decimal totalMealFee { get; set; }
        }

        /// <summary>
        /// 退货商品明细
        /// </summary>
        public List<RefundTicketItem> clientRefundTicketItemList { get; set; }

        /// <summary>
        /// One item line to refund. refundQuantity is meant to stay within the remainedQuantity
        /// from the refund check.
        /// </summary>
        public class RefundTicketItem
        {
            /// <summary>
            /// 商品明细ID
            /// </summary>
            public long ticketItemId { get; set; }

            /// <summary>
            /// 退货数量
            /// </summary>
            public decimal refundQuantity { get; set; }

            /// <summary>
            /// 是否是会员价
            /// </summary>
            public bool isCustomerPassProduct { get; set; }
        }

        /// <summary>
        /// 退货套餐明细
        /// </summary>
        public List<RefundTicketPackageItem> clientRefundTicketPackageItemList { get; set; }
        /// <summary>
        /// One package item line to refund, by ticketPackageItemId.
        /// </summary>
        public class RefundTicketPackageItem
        {
            /// <summary>
            /// 套餐明细ID
            /// </summary>
            public long ticketPackageItemId { get; set; }

            /// <summary>
            /// 退货数量
            /// </summary>
            public decimal refundQuantity { get; set; }
        }

        /// <summary>
        /// 退货支付方式
        /// </summary>
        public List<RefundTicketPayment> clientRefundTicketPaymentList { get; set; }
        /// <summary>
        /// amount is a string here while other amounts are decimal, so the caller formats the
        /// value.
        /// </summary>
        public class RefundTicketPayment
        {
            /// <summary>
            /// 支付方式
            /// </summary>
            public int payMethodCode { get; set; }

            /// <summary>
            /// 退款金额
            /// </summary>
            public string amount { get; set; }
        }
    }
}
