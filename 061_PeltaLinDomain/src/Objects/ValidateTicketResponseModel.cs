
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Answer to a refund check. Only refundable, refundInfos and isRefunded come back at the top
    /// level, and refundInfos may be null when nothing is refundable.
    /// </summary>
    public class ValidateTicketResponseModel
    {
        /// <summary>
        /// 销售单是否可退货
        /// </summary>
        public bool refundable { get; set; }

        /// <summary>
        /// 销售单退单信息
        /// </summary>
        public RefundInfos refundInfos { get; set; }

        /// <summary>
        /// 销售单是否已退单
        /// </summary>
        public bool isRefunded { get; set; }


        /// <summary>
        /// Remaining refundable amounts per payment, item and package item, plus the ticket-level
        /// fees. Each list may be null.
        /// </summary>
        public class RefundInfos
        {

            /// <summary>
            /// 支付明细
            /// </summary>
            public List<RefundPayment> refundPayments { get; set; }

            /// <summary>
            /// 商品明细
            /// </summary>
            public List<RefundItem> RefundItems { get; set; }

            /// <summary>
            /// 套餐明细
            /// </summary>
            public List<RefundPackageItem> RefundPackageItems { get; set; }

            /// <summary>
            /// 预约支付信息
            /// </summary>
            public List<RefundAppointPayment> RefundAppointPayments { get; set; }

            /// <summary>
            /// Ticket-level fees (tax, service, shipping, cover and meal fees) that are still
            /// refundable.
            /// </summary>
            public RemainTicketRemark remainTicketRemark { get; set; }
        }

        /// <summary>
        /// One payment method with its original and remaining refundable amounts. The remainder
        /// shrinks with each partial refund.
        /// </summary>
        public class RefundPayment
        {
            /// <summary>
            /// 支付方式
            /// </summary>
            public int payMethodCode { get; set; }

            /// <summary>
            /// Display name of the payment method.
            /// </summary>
            public string payMethodName { get; set; }

            /// <summary>
            /// 原单的支付金额
            /// </summary>
            public decimal sourceAmount { get; set; }

            /// <summary>
            /// 剩余可退的支付金额
            /// </summary>
            public decimal remainedAmount { get; set; }

            /// <summary>
            /// 服务器端产生退单 客户端接收到后 执行退单请求
            /// </summary>
            public bool serverRefund { get; set; }

            /// <summary>
            /// 本地支付历史信息 仅在serverRefund==true时存在
            /// </summary>
            public string localPayHistory { get; set; }

            /// <summary>
            /// 支付方式类别
            /// </summary>
            public int payMethodType { get; set; }
        }

        /// <summary>
        /// Per-item refund state. Ids come as strings here, while the partial refund request sends
        /// ticketItemId as long, so a parse step sits between them.
        /// </summary>
        public class RefundItem
        {
            /// <summary>
            /// 商品原购买数量
            /// </summary>
            public decimal sourceQuantity { get; set; }

            /// <summary>
            /// 商品原总金额
            /// </summary>
            public decimal sourceTotalAmount { get; set; }

            /// <summary>
            /// 剩余商品因购买数量
            /// </summary>
            public decimal remainedQuantity { get; set; }

            /// <summary>
            /// 商品明细唯一ID
            /// </summary>
            public string ticketItemId { get; set; }

            /// <summary>
            /// 商品Uid
            /// </summary>
            public string ticketItemUId { get; set; }

            /// <summary>
            /// 采购价（销售单创建时快照信息）
            /// </summary>
            public decimal buyPrice { get; set; }

            /// <summary>
            /// 销售价格（销售单创建时快照信息）
            /// </summary>
            public decimal sellPrice { get; set; }

            /// <summary>
            /// 会员价（销售单创建时快照信息）
            /// </summary>
            public decimal customerPrice { get; set; }

            /// <summary>
            /// 商品唯一标识
            /// </summary>
            public string productUid { get; set; }

            /// <summary>
            /// 商品名称
            /// </summary>
            public string name { get; set; }

            /// <summary>
            /// 是否是会员价
            /// </summary>
            public bool isCustomerPassProduct { get; set; }

            /// <summary>
            /// 剩余可退的商品金额
            /// </summary>
            public decimal remainedTotalAmount { get; set; }
        }

        /// <summary>
        /// Same shape as RefundItem but for package items, without the customer-price flag and item
        /// UID.
        /// </summary>
        public class RefundPackageItem
        {
            /// <summary>
            /// 套餐明细源购买数量
            /// </summary>
            public decimal sourceQuantity { get; set; }

            /// <summary>
            /// 套餐明细原总金额
            /// </summary>
            public decimal sourceTotalAmount { get; set; }

            /// <summary>
            /// 剩余可退套餐明细因购买数量
            /// </summary>
            public decimal remainedQuantity { get; set; }

            /// <summary>
            /// 剩余可退的商品金额
            /// </summary>
            public decimal remainedTotalAmount { get; set; }

            /// <summary>
            /// 商品明细UID
            /// </summary>
            public string ticketPackageItemId { get; set; }

            /// <summary>
            /// 采购价（销售单创建时快照信息）
            /// </summary>
            public decimal buyPrice { get; set; }

            /// <summary>
            /// 销售价格（销售单创建时快照信息）
            /// </summary>
            public decimal sellPrice { get; set; }

            /// <summary>
            /// 会员价（销售单创建时快照信息）
            /// </summary>
            public decimal customerPrice { get; set; }

            /// <summary>
            /// 商品唯一标识
            /// </summary>
            public string productUid { get; set; }

            /// <summary>
            /// 商品名称
            /// </summary>
            public string name { get; set; }
        }

        /// <summary>
        /// Payments made on appointment. When serverRefund is true, the server side carries out the
        /// refund and localPayHistory holds the local record.
        /// </summary>
        public class RefundAppointPayment
        {

            /// <summary>
            /// 支付方式code
            /// </summary>
            public int payMethodCode { get; set; }

            /// <summary>
            /// 支付方式名称
            /// </summary>
            public string payMethodName { get; set; }

            /// <summary>
            /// 是否是服务器端退款：false不需要服务器端退款，方式比如是线下支付。true表示需要服务器退款，比如如卡包
            /// </summary>
            public bool serverRefund { get; set; }

            /// <summary>
            /// 本地支付历史
            /// </summary>
            public string localPayHistory { get; set; }

            /// <summary>
            /// 支付金额(剩余可操作的支付金额)
            /// </summary>
            public decimal remainedAmount { get; set; }

            /// <summary>
            /// 支付金额(原始支付金额)
            /// </summary>
            public decimal sourceAmount { get; set; }

            /// <summary>
            /// 支付方式类别
            /// </summary>
            public int payMethodType { get; set; }
        }


        /// <summary>
        /// Every fee has four values: source, remaining, and the "Orign" pair. Per the field
        /// comments, the Orign values are undiscounted because these fees are not discounted.
        /// </summary>
        public class RemainTicketRemark
        {
            /// <summary>
            /// 原销售单的服务费
            /// </summary>
            public decimal? sourceTaxFee { get; set; }

            /// <summary>
            /// 剩余可退服务费
            /// </summary>
            public decimal? remainedTaxFee { get; set; }

            /// <summary>
            /// 剩余可退服务费原价（服务费不能按照折扣计算）
            /// </summary>
            public decimal? remainedTaxFeeOrign { get; set; }

            /// <summary>
            /// 销售单的服务费原价（服务费不能按照折扣计算）
            /// </summary>
            public decimal? sourceTaxFeeOrign { get; set; }

            /// <summary>
            /// 销售单的茶位费
            /// </summary>
            public decimal? sourceServiceFee { get; set; }

            /// <summary>
            /// 剩余可退茶位费
            /// </summary>
            public decimal? remainedServiceFee { get; set; }

            /// <summary>
            /// 剩余可退的茶位费原价（茶位费不能按照折扣计算）
            /// </summary>
            public decimal? remainedServiceFeeOrign { get; set; }

            /// <summary>
            /// 销售单的茶位费原价（茶位费不能按照折扣计算）
            /// </summary>
            public decimal? sourceServiceFeeOrign { get; set; }

            /// <summary>
            /// 销售单原运费
            /// </summary>
            public decimal? sourceShippingFee { get; set; }

            /// <summary>
            /// 剩余可退运费
            /// </summary>
            public decimal? remainedShippingFee { get; set; }

            /// <summary>
            /// 剩余可退运费原价（运费不能按照折扣计算）
            /// </summary>
            public decimal? remainedShippingFeeOrign { get; set; }

            /// <summary>
            /// 销售单原运费原价（运费不能按照折扣计算）
            /// </summary>
            public decimal? sourceShippingFeeOrign { get; set; }

            /// <summary>
            ///销售单的服务费及其他附加费
            /// </summary>
            public decimal? sourceCoverCharge { get; set; }

            /// <summary>
            /// 剩余可退服务费及其他附加费
            /// </summary>
            public decimal? remainedCoverCharge { get; set; }

            /// <summary>
            /// 剩余可退的服务费及其他附加费原价（服务费及其他附加费不能按照折扣计算）
            /// </summary>
            public decimal? remainedCoverChargeOrign { get; set; }

            /// <summary>
            /// 销售单的其他附加费原价（服务费及其他附加费不能按照折扣计算）
            /// </summary>
            public decimal? sourceCoverChargeOrign { get; set; }

            /// <summary>
            /// Separate meal-fee block with nullable quantities. It differs from
            /// TicketPartialRefundRequestModel.RefundMealFee, whose fields are non-nullable.
            /// </summary>
            public RefundMealFee remainTicketMealFee { get; set; }

        }

        /// <summary>
        /// All fields are nullable, so a missing meal fee shows up as null, not 0.
        /// </summary>
        public class RefundMealFee
        {
            /// <summary>
            /// 服务费
            /// </summary>
            public decimal? mealFee { get; set; }

            /// <summary>
            /// 源数量
            /// </summary>
            public decimal? sourceQuantity { get; set; }

            /// <summary>
            /// 剩余数量
            /// </summary>
            public decimal? remainedQuantity { get; set; }

            /// <summary>
            /// 原总服务费
            /// </summary>
            public decimal? sourceTotalMealFee { get; set; }

            /// <summary>
            /// 剩余总服务费
            /// </summary>
            public decimal? remainedTotalMealFee { get; set; }
        }

    }
}
