using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 服务费服务
    /// </summary>
    public interface IServiceFeeServices
    {
        /// <summary>
        /// 获取服务费
        /// </summary>
        /// <param name="serviceFeeContent"></param>
        /// <returns></returns>
        decimal GetServiceFee(ServiceFeeContent serviceFeeContent);

        /// <summary>
        /// 获取服务费条目
        /// </summary>
        /// <param name="serviceFeeContent"></param>
        /// <returns></returns>
        IEnumerable<ServiceFeeItem> GetServiceFeeItems(ServiceFeeContent serviceFeeContent);
    }
    

}
