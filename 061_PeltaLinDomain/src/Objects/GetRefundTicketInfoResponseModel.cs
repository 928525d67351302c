using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取退货订单可退数量响应模型
    /// </summary>
    public class GetRefundTicketInfoResponseModel
    {
        /// <summary>
        /// 原单支付方式详细
        /// </summary>
        public List<RefundPayment> refundPayments { get; set; }

        /// <summary>
        /// 原单商品明细
        /// </summary>
        public List<RefundItems> refundItems { get; set; }

        public class RefundPayment
        {
            /// <summary>
            /// 支付方式名称
            /// </summary>
            public string payMethodName { get; set; }

            /// <summary>
            /// 支付方式code
            /// </summary>
            public int payMethodCode { get; set; }

            /// <summary>
            /// 是否服务器退款
            /// </summary>
            public bool serverRefund { get; set; }

            /// <summary>
            /// 剩余可退金额
            /// </summary>
            public decimal remainedAmount { get; set; }
        }

        public class RefundItems
        {
            /// <summary>
            /// 原单数量
            /// </summary>
            public decimal sourceQuantity { get; set; }

            /// <summary>
            /// 原单总金额
            /// </summary>
            public decimal sourceTotalAmount { get; set; }

            /// <summary>
            /// 剩余可退数量
            /// </summary>
            public decimal remainedQuantity { get; set; }

            /// <summary>
            /// 唯一id
            /// </summary>
            public string ticketItemId { get; set; }

            /// <summary>
            /// 商品id
            /// </summary>
            public string ticketItemUId { get; set; }

            /// <summary>
            /// 成本价
            /// </summary>
            public decimal buyPrice { get; set; }

            /// <summary>
            /// 零售价
            /// </summary>
            public decimal sellPrice { get; set; }

            /// <summary>
            /// 顾客价
            /// </summary>
            public decimal customerPrice { get; set; }

            /// <summary>
            /// 商品名称
            /// </summary>
            public string name { get; set; }

            /// <summary>
            /// 条码
            /// </summary>
            public string productUid { get; set; }

            /// <summary>
            /// 是否是通票商品
            /// </summary>
            public bool isCustomerPassProduct { get; set; }
        }
    }
}
