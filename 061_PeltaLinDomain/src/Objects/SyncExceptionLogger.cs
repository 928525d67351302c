/*
 * Error sink for the sync framework that writes each exception, with a fixed prefix, to the
 * application logger asynchronously. It neither rethrows nor filters.
 */
using cn.dalrerio.peltalin.sync;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 重写Sync失败日志记录类
    /// </summary>
    public class SyncExceptionLogger : ExceptionLogger
    {
        public void logError(Exception ex)
        {
            LoggerFactory.GetLogger().ErrorAsync("Sync SQL throw error:" + ex.ToString());
        }
    }
}
