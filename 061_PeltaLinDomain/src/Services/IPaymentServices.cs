using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 支付项相关
    /// </summary>
    public interface IPaymentServices
    {
        /// <summary>
        /// 获取所有的支付项
        /// </summary>
        /// <returns></returns>
        IEnumerable<IPayment> GetPayments(PaymentEntrance entrance, bool includeDisabled = false, bool includePaymentPackage = false);

        /// <summary>
        /// 构建支付组
        /// </summary>
        /// <param name="payments"></param>
        /// <param name="packageTypes"></param>
        /// <returns></returns>
        IEnumerable<IPayment> BuildPaymentPackage(IEnumerable<IPayment> payments, IEnumerable<PaymentPackageType> packageTypes);

        /// <summary>
        /// 获取第三方支付的合并支付设置
        /// </summary>
        /// <param name="payments"></param>
        /// <returns></returns>
        PaymethodMergeSetting GetThirdPaymentMergeSetting(IEnumerable<IPayment> payments,bool witnDefault);

        /// <summary>
        /// 获取pospalpay优惠券组
        /// </summary>
        /// <returns></returns>
        IPayment GetPeltaLinPayCouponPackage(PaymentEntrance entrance);

        /// <summary>
        /// 获取POS机信息
        /// </summary>
        /// <returns></returns>
        List<POSDeviceConfig> GetPOSDeviceConfigs();
    }
}
