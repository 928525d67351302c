using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 支付项组
    /// </summary>
    public interface IPaymentPackage :  IPayment
    {
        /// <summary>
        /// 组内已支付成功的Payment
        /// </summary>
        IEnumerable<IPayment> SuccessPayments
        {
            get;
        }

        /// <summary>
        /// 组内Payment的Code支持
        /// </summary>
        int[] PaymentCodes
        {
            get;
        }

        /// <summary>
        /// 支付组类型
        /// </summary>
        PaymentPackageType PackageType
        {
            get;
        }

        /// <summary>
        /// 根据数据设置组中当前有效的支付项
        /// </summary>
        /// <param name="payments"></param>
        void SetCurrentPackagePayment(IEnumerable<IPayment> payments);

        /// <summary>
        /// 判断支付项在不在组内
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        bool PaymentInPackage(IPayment payment);

        string GetCurrentPaymentName();
    }
}
