namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 网络订单上传 - 订单状态，客户端处理类型
    /// </summary>
    public enum TicketAbnormalStates
    {
        /// <summary>
        /// 默认
        /// </summary>
        None = 0,
        /// <summary>
        /// 等待支付，收银机开始支付流程
        /// </summary>
        WaittingPay = 1,
        /// <summary>
        /// 等待退款，收银机开始退款流程
        /// </summary>
        WaittingRefund = 2,
        /// <summary>
        /// 支付失败--，重试上传订单得到支付情况，支付失败，等待退款
        /// </summary>
        ResultPaymentFail = -1,
        /// <summary>
        /// 支付成功--，重试上传订单得到支付情况，支付成功，重试成功上传，完成
        /// </summary>
        ResultPaymentSuccess = -4,
        /// <summary>
        /// 支付失败--持续支付错误或支付结果未知（重新尝试上传订单N次失败），更新，支付状态，客户端进入支付失败界面
        /// </summary>
        WaittingPayAndPayErrorNotUploadTicket = 3,
        /// <summary>
        /// 未上传成功（未知原因），更新，支付状态，客户端进入支付失败界面
        /// </summary>
        WaittingUploadTicket = 4,
        /// <summary>
        /// 超出最大重新尝试查询支付次数-进入手工退款流程，支付状态，客户端进入退款失败界面
        /// </summary>
        ManualRefund = 5,
        /// <summary>
        /// 支付超时强制抛弃退款-进入手工退款流程，支付状态，客户端进入退款失败界面
        /// </summary>
        ResultIgnoreRefund = -11,
        /// <summary>
        /// 退款成功--（匹配客户端状态），更新，完成退款，支付状态，客户端进入退款失败界面
        /// </summary>
        ResultRefundCompleted = -12,
        /// <summary>
        /// 已经退款--（匹配客户端状态），更新，完成退款，支付状态，客户端进入退款失败界面
        /// </summary>
        ResultMaxRetryCountOfQueryPaymentInfo = -2,
        /// <summary>
        /// 改单异常：改单提交失败，新单待按实际情况处理（ChangeOrderPaymentCaculateContext）
        /// </summary>
        改单异常 = 16,
    }
}
