using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System.Collections.Generic;

namespace PeltaLin.PaymentModule.Models
{
    /// <summary>
    /// 批量支付包定制化扩展
    /// </summary>
    public interface INewPayPackageCustomable : INewPayCustomable
    {
        /// <summary>
        /// 创建支付包
        /// </summary>
        /// <param name="paymentEntrance"></param>
        /// <param name="payments"></param>
        /// <param name="packageTypes"></param>
        /// <returns></returns>
        IEnumerable<IPayment> BuildPaymentPackage(PaymentEntrance paymentEntrance, IEnumerable<IPayment> payments, IEnumerable<PaymentPackageType> packageTypes);
    }
}
