using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 配送服务
    /// </summary>
    public interface IDistributionServices : IBaseServices
    {
        /// <summary>
        /// 取消配送原因
        /// </summary>
        /// <param name="platform"></param>
        /// <param name="logisticsOrderUid"></param>
        /// <returns></returns>
        IEnumerable<CancelReasonsItem> GetCancelReasons(string platform, long logisticsOrderUid);

        /// <summary>
        /// 是否开启第三方配送
        /// </summary>
        /// <param name="platformDistribution">投递平台</param>
        /// <returns>是否开启估计</returns>
        bool IsDistribution(out string platformDistribution);

        /// <summary>
        /// 查询常量数据
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        QueryPlatformConstantsResponeModel GetPlatformConstants(LogisticsPlatform platform);

        /// <summary>
        /// 配送管理名称
        /// </summary>
        /// <param name="logisticsPlatform"></param>
        /// <returns></returns>
        string GetDistributionTitle(string logisticsPlatform);

        /// <summary>
        /// 获取配送平台
        /// </summary>
        /// <param name="logisticsPlatform"></param>
        /// <returns></returns>
        LogisticsPlatform GetLogisticsPlatform(string logisticsPlatform);

        /// <summary>
        /// 检查快递配送平台
        /// </summary>
        /// <returns>是否开启快递平台</returns>
        bool CheckExpressDeliveryPlatform();
    }
}
