using PeltaLin.Domain.Services.Payments;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 三方支付包装器
    /// </summary>
    public interface IThridPayChannelWapper
    {
        /// <summary>
        /// 是否为刷脸通道
        /// </summary>
        /// <returns></returns>
        bool IsFaceChannel();
        /// <summary>
        /// 是否为通道
        /// </summary>
        /// <param name="scanCode"></param>
        /// <returns></returns>
        bool IsChannel(string scanCode);

        /// <summary>
        /// 获取支付方式
        /// </summary>
        /// <returns></returns>
        IPayment GetPayment();
    }
}
