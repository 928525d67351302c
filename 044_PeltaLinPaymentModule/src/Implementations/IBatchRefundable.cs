using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// (成批次)支付退款服务
    /// </summary>
    interface IBatchRefundable
    {
        /// <summary>
        /// 支付名称
        /// </summary>
        string PaymentName { get; }

        /// <summary>
        /// 支付状态
        /// </summary>
        PayStatus PayStatus { get; }

        /// <summary>
        /// 是否包含支付操作按钮
        /// </summary>
        bool HasPayAction { get; }

        /// <summary>
        /// 修改支付状态
        /// </summary>
        /// <param name="payStatus"></param>
        void SetPayStatus(PayStatus payStatus);

        /// <summary>
        /// 支付方式ID
        /// </summary>
        int PaymentCode { get; }

        /// <summary>
        /// (成批次)退款
        /// </summary>
        void BatchRefund();

        /// <summary>
        /// 获取支付方式
        /// </summary>
        /// <returns></returns>
        OrderPayment GetOrderPayment();
    }
}
