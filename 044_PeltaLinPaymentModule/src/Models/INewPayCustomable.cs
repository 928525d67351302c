using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// 支付可定制化扩展
    /// </summary>
    public interface INewPayCustomable
    {
        /// <summary>
        /// 按配置创建支付
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        IPayment CreateByConfig(PaymentConfig config);

        /// <summary>
        /// 过滤支付方式
        /// </summary>
        /// <param name="entrance"></param>
        /// <param name="payment"></param>
        /// <returns>是否保留当前支付方式</returns>
        bool FilterPayment(PaymentEntrance entrance, IPayment payment);

        /// <summary>
        /// 创建支付效果ViewModel
        /// <para>null：采用默认的ViewModel</para>
        /// </summary>
        /// <param name="paymentPageViewModel"></param>
        /// <param name="payment"></param>
        /// <returns></returns>
        PaymentViewModel CreatePaymentViewModel(PaymentPageViewModel paymentPageViewModel, IPayment payment);
    }
}
