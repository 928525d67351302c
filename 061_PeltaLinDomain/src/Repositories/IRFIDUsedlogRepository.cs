/*
 * Records RFID tag use, rebinding and ACL log entries, reads them back, and clears or removes
 * them.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.RFID;

namespace PeltaLin.Domain.Repositories
{
    public interface IRFIDUsedlogRepository
    {
        /// <summary>
        /// The warning logs are bounded by startTime and endTime.
        /// </summary>
        IEnumerable<RFIDACLLog> GetWarnningRFIDACLLogs(DateTime startTime, DateTime endTime);

        /// <summary>
        /// Use, Rebind and SaveACLLog each return a bool and pass text back through an out msg.
        /// </summary>
        bool Use(IEnumerable<RFIDUsedlog> usedlogs, out string msg);

        /// <summary>
        /// 重新绑定
        /// </summary>
        /// <param name="rfids">要重新绑定的RFID标签</param>
        /// <param name="msg">错误信息</param>
        /// <returns></returns>
        bool Rebind(IEnumerable<string> rfids, out string msg);

        IEnumerable<RFIDUsedlog> GetUsedlogs(IEnumerable<string> rfids);

        /// <summary>
        /// type is a plain int, and only a page is given, with no page size.
        /// </summary>
        IEnumerable<RFIDUsedlog> GetRFIDUsedlog(string keyword, int type, int page, out int recordCount);

        IEnumerable<RFIDACLLog> GetRFIDACLLogs(int page, out int recordCount);

        bool SaveACLLog(IEnumerable<RFIDACLLog> logs, out string msg);

        /// <summary>
        /// 清空数据
        /// </summary>
        void Clear();

        /// <summary>
        /// 清空没有处理过的已使用的RFID标签（ACL报警数据）
        /// Processed字段 == false
        /// </summary>
        void ClearRFIDACLLogs();


        /// <summary>
        /// Removes one use-log entry by uid and returns nothing.
        /// </summary>
        void RemoveUseLog(long uid);
    }
}
