/*
 * Posts scale-related updates to a remote API through DoJavaApiRequest and turns each reply into a
 * success flag plus a message. Both methods send their model to a fixed path with 30 * 1000 as the
 * last argument. They copy the reply's message into msg, log it if it is non-empty, and return
 * true only when Status equals ResponseStatus.Success. Exceptions are caught, logged and turned
 * into a false return with a prefixed message, so callers never see them thrown.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 电子秤配套小程序，后台服务接口类
    /// </summary>
    public class ScaleToolService : IScaleToolService, IBaseServices
    {
        /// <summary>
        /// 更新自助订单状态
        /// </summary>
        /// <param name="model"></param>
        public bool UploadUpdateSelfServiceOrderStatus(UpdateScaleSyncOrderTaskStatusRequestModel model, out string msg)
        {
            msg = "";
            try
            {
                var result = this.DoJavaApiRequest<UpdateScaleSyncOrderTaskStatusRequestModel, ApiResult>("peltalin-api2/pos/v1/scale/updateScaleSyncOrderTaskStatus", model, 30 * 1000);
                msg = result.GetMessage();
                // Any non-empty message is logged as an error, even when Status is Success, so a
                // successful reply that carries text still produces an error entry.
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                return result.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                // The caller gets only ex.Message in msg, while the full exception text, including
                // the stack trace, goes to the log.
                msg = "提交失败：" + ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            // This line is reached only after an exception, because the try block always returns.
            return false;
        }

        /// <summary>
        /// 更新电子秤连接设备的IP、端口
        /// </summary>
        public bool UpdateScaleIpPort(UpdateScaleIpPortRequestModel model, out string msg)
        {
            msg = "";
            try
            {
                // Follows the same flow as UploadUpdateSelfServiceOrderStatus; only the API path
                // and the request model type differ.
                var result = this.DoJavaApiRequest<UpdateScaleIpPortRequestModel, ApiResult>("peltalin-api2/pos/v1/scale/updateScaleIpPort", model, 30 * 1000);
                msg = result.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                return result.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                msg = "提交失败：" + ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }
    }
}
