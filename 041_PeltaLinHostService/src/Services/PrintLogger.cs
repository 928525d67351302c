/*
 * Writes module-prefixed info lines to the shared logger. KDSLogger fixes the prefix to the host
 * KDS module name and can also put a pending order uid before the message.
 */
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.HostService.Services
{
    class PrintLogger
    {
        public static void Info(string moduleName, string msg)
        {
            // A null or empty message is dropped, so nothing is logged.
            if (string.IsNullOrEmpty(msg))
                return;
            var message = string.Format("{0} {1}", moduleName, msg);
            LoggerFactory.GetLogger().Info(message);
        }
    }

    class KDSLogger : PrintLogger
    {
        public static void Info(string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;
            var prefix = "主机KDS模块";
            PrintLogger.Info(prefix, msg);
        }
        /// <summary>
        /// 打印日志
        /// </summary>
        /// <param name="pendingOrderUid"></param>
        /// <param name="msg"></param>
        public static void Info(long pendingOrderUid, string msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;
            var prefix = "主机KDS模块";
            // For example, uid 42 and message "sent" are logged as the KDS prefix followed by "42
            // sent".
            var message = string.Format("{0} {1}", pendingOrderUid, msg);
            PrintLogger.Info(prefix, message);
        }
    }
}
