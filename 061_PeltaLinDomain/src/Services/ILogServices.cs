using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Uploads operation and event logs, and converts ticket items into InfoLog entries.
    /// </summary>
    public interface ILogServices : IBaseServices
    {
        /// <summary>
        /// 上传操作日志
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UploadEventLog(EventLogAddRequestModel model);

        /// <summary>
        /// 上传操作记录log
        /// </summary>
        /// <param name="infoLog"></param>
        void UploadOperateLogs(InfoLog infoLog);

        /// <summary>
        /// 上传操作记录log
        /// </summary>
        void UploadOperateLogs();

        /// <summary>
        /// 转换操作日志
        /// </summary>
        /// <param name="v_TicketItems"></param>
        /// <param name="eventId"></param>
        /// <returns></returns>
        InfoLog ConvertOperateDetailLogToInfoLog(List<V_TicketItem> v_TicketItems, EventId eventId,
            long? customerUid, decimal? totalAmount = null, string msg = "", HangOrder hangOrder = null, decimal? quantity = null, long? guiderUid = null);

        /// <summary>
        /// 上报整店销售离线数据
        /// </summary>
        /// <param name="log">离线销售数据</param>
        /// <returns></returns>
        bool UploadOperateForSellOffLogs(SellOffOperateLog log);

        /// <summary>
        /// 添加AI扫码相关操作
        /// </summary>
        /// <returns></returns>
        void AddAIScanOperate(AIScanEmun aIScanEmun, AIScanOperateEmun aIScanOperateEmun, ulong execTime, string message = null, string source = null);
    }
}
