using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 补贴规则服务接口
    /// </summary>
    internal interface ISubsidyruleServices
    {
        /// <summary>
        /// 获取补贴统计
        /// </summary>
        /// <param name="customerSubsidyAmountStatitis"></param>
        /// <param name="customerSubsidy"></param>
        /// <returns></returns>
        bool GetSubsidyAmountStatistics(CustomerSubsidyAmountStatitis customerSubsidyAmountStatitis, out Subsidyamountstatitis customerSubsidy);
    }
}
