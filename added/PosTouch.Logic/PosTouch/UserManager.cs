using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>The cashier's operations the till reports to the back office.</summary>
    internal static class UserManager
    {
        /// <summary>Uploads a cashier operation log (the log service queues it); the title names it in the local log.</summary>
        internal static void UploadCashierOperateLog(InfoLog infoLog, string title)
        {
            LoggerFactory.GetLogger().InfoAsync(title + "：" + infoLog?.Message);
            ObjectsContainer.GetObject<ILogServices>(true)?.UploadOperateLogs(infoLog);
        }
    }
}
