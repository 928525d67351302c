using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 支付计算接口
    /// </summary>
    interface IPaymentCalculable
    {
        /// <summary>
        /// 支付方式编码
        /// </summary>
        int PaymentCode { get; }

        /// <summary>
        /// 获取最小支付金额(支持则正常返回，否则返回 null）
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        decimal? GetMinPayAmount(PaymentCaculateContext context);

        /// <summary>
        /// 获取最大支付金额(支持则正常返回，否则返回 null）
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        decimal? GetMaxPayAmount(PaymentCaculateContext context);

        /// <summary>
        /// 此支付方式是否支持自动计算
        /// </summary>
        bool AllowAutoCalculate { get; }

        /// <summary>
        /// 获取实际支付金额
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        decimal GetActualPayAmount(PaymentCaculateContext context);

        /// <summary>
        /// 获取有效的请求支付金额
        /// </summary>
        /// <param name="context"></param>
        /// <param name="requestPayAmount">想要支付的金额，若为空则为本次需要支付的金额</param>
        /// <returns></returns>
        decimal GetValidRequestPayAmount(PaymentCaculateContext context, decimal? requestPayAmount = null);

        /// <summary>
        /// 计算支付金额
        /// </summary>
        /// <param name="context"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool Calculate(PaymentCaculateContext context, out string msg);

        /// <summary>
        /// 单个支付方式结算后，根据支付结果进行追加金额计算或优惠
        /// </summary>
        /// <param name="payAmount">支付金额(支付金额小于0表示退款的金额)</param>
        void CaculateAdditionalAmountOrDiscount(decimal payAmount);
    }
}
