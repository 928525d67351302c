using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 扫码点餐需进行跨店打印的服务
    /// </summary>
    public interface ICrossStorePrintServices : IBaseServices
    {
        /// <summary>
        /// 存储跨店打印信息
        /// </summary>
        /// <param name="model"></param>
        /// <param name="retryTimes">重试次数</param>
        bool AddCrossStorePrintInfo(AddCrossStorePrintInfoRequestModel model, int retryTimes);

        /// <summary>
        /// 查询出可用的厨房打印
        /// </summary>
        /// <returns></returns>
        List<CrossStoreKdsSetting> QueryCanUseCrossStoreKdsSettings();
    }
}
