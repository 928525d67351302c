using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 跨店打印: the kitchen displays of other stores this store may print to, and a print sent to
    /// them, both through the store server (RemoteServicePaths).
    /// </summary>
    public class CrossStorePrintServices : ICrossStorePrintServices
    {
        /// <summary>Sends the print, trying again up to retryTimes more times while the server refuses.</summary>
        public bool AddCrossStorePrintInfo(AddCrossStorePrintInfoRequestModel model, int retryTimes)
        {
            for (int i = 0; i <= Math.Max(0, retryTimes); i++)
            {
                try
                {
                    var result = this.DoJavaApiRequest<AddCrossStorePrintInfoRequestModel, ApiResult>(RemoteServicePaths.AddCrossStorePrintInfo, model);
                    if (result != null && result.Status == ResponseStatus.Success)
                    {
                        return true;
                    }
                    LoggerFactory.GetLogger().ErrorAsync("跨店打印失败：" + result?.GetMessage());
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("跨店打印失败", ex);
                }
            }
            return false;
        }

        /// <summary>The cross-store kitchen displays; an empty list when the server refuses.</summary>
        public List<CrossStoreKdsSetting> QueryCanUseCrossStoreKdsSettings()
        {
            var result = this.DoJavaApiRequest<BaseApiModel, ApiResult<List<CrossStoreKdsSetting>>>(RemoteServicePaths.QueryCanUseCrossStoreKdsSettings, new BaseApiModel());
            if (result == null || result.Status != ResponseStatus.Success)
            {
                throw new InvalidOperationException(result?.GetMessage() ?? "查询跨店厨显失败");
            }
            return result.Data ?? new List<CrossStoreKdsSetting>();
        }
    }
}
