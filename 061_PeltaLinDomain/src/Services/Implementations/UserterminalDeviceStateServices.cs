/*
 * Uploads a terminal device state report and returns success as a bool, with the server's message
 * in msg.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 设备状态相关日志服务
    /// </summary>
    public class UserterminalDeviceStateServices : IUserterminalDeviceStateServices, IBaseServices
    {
        public bool AddStateReportLog(UserterminalDeviceStateRequestModel requestModel, out string msg)
        {
            msg = "";
            try
            {
                // Posts the report with a 30-second timeout.
                var data = this.DoJavaApiRequest<UserterminalDeviceStateRequestModel, ApiResult>("/peltalin-api2/pos/v1/TerminalDevice/addStateReportLog", requestModel, 30 * 1000);
                msg = data.GetMessage();

                // A non-empty server message is logged asynchronously as an error, even when the
                // status is Success.
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }

                return data.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                // On an exception, msg gets a fixed failure prefix plus the exception message, and
                // the method returns false.
                msg = "上传设备连接状态信息失败：" + ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }
    }
}
