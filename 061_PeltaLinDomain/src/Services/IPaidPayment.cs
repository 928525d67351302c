using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 实收付款方式
    /// </summary>
    public interface IPaidPayment : IPayment
    {
        /// <summary>
        /// 获取部分支付支付信息
        /// </summary>
        /// <returns></returns>
        Dictionary<int, decimal> GetPartialPaidPaymentInfo();
    }
}
