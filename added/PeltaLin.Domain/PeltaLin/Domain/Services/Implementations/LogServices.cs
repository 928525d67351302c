using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Operation logs sent to the store server (ticket/addOperateLogs); held in no part. An InfoLog
    /// carries the operation as the callers fill it: EventId is the operation type, Message its
    /// text, CreateTime its time, and Source the JSON of a <see cref="Source"/> (cashier, table,
    /// guider and the items' detail logs). A failed upload is only logged, so the till's own
    /// action (a cart change, a switch) is not undone by it.
    /// </summary>
    public class LogServices : ILogServices
    {
        public InfoLog ConvertOperateDetailLogToInfoLog(List<V_TicketItem> v_TicketItems, EventId eventId,
            long? customerUid, decimal? totalAmount = null, string msg = "", HangOrder hangOrder = null, decimal? quantity = null, long? guiderUid = null)
        {
            Source source = new Source
            {
                CashierUId = Cashier.Current == null ? 0 : Cashier.Current.UId,
                MarkNO = hangOrder == null ? 0 : hangOrder.MarkNo,
                GuiderUid = guiderUid,
                clientOperateDetailLogs = (v_TicketItems ?? new List<V_TicketItem>()).Select(item => new OperateDetailLog
                {
                    productUid = item.ProductUId,
                    customerUid = customerUid,
                    quantity = quantity ?? item.Quantity,
                    totalAmount = totalAmount ?? item.Subtotal,
                }).ToList(),
            };
            return new InfoLog
            {
                EventId = (long)eventId,
                Message = msg,
                Source = source.ToString(),
                CreateTime = DateTime.Now,
            };
        }

        public void UploadOperateLogs(InfoLog infoLog)
        {
            try
            {
                Source source = string.IsNullOrEmpty(infoLog.Source) ? new Source() : infoLog.Source.ToObject<Source>();
                TicketOperateLog log = new TicketOperateLog
                {
                    uid = UIdGenerator.CreateNew(),
                    operateDateTime = infoLog.CreateTime,
                    operateContent = infoLog.Message,
                    operateType = (int)infoLog.EventId,
                    cashierUid = source.CashierUId,
                    guiderUid = source.GuiderUid,
                    tableCardNo = source.TableCardNo,
                    tableName = source.TableName,
                    tableNumber = source.MarkNO == 0 ? null : source.MarkNO.ToString(),
                    clientOperateDetailLogs = source.clientOperateDetailLogs,
                };
                ApiResult result = this.DoJavaApiRequest<AddTicketOperateLogsRequestModel, ApiResult>(RemoteServicePaths.AddOperateLogs,
                    new AddTicketOperateLogsRequestModel { operateLogs = new List<TicketOperateLog> { log } });
                if (result == null || result.Status != ResponseStatus.Success)
                {
                    LoggerFactory.GetLogger().ErrorAsync("上传操作日志失败：" + (result == null ? string.Empty : result.Msg));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("上传操作日志失败", ex);
            }
        }

        public void UploadOperateLogs()
        {
            throw new NotSupportedException("UploadOperateLogs(): no built caller");
        }

        public bool UploadEventLog(EventLogAddRequestModel model)
        {
            throw new NotSupportedException("UploadEventLog: no built caller");
        }

        public bool UploadOperateForSellOffLogs(SellOffOperateLog log)
        {
            // The sell-off screen uploads its operation record here; no part names the server path of
            // that record, so the upload answers unavailable (false) and is logged.
            LoggerFactory.GetLogger().ErrorAsync("上传沽清操作日志失败：沽清日志服务不可用");
            return false;
        }

        public void AddAIScanOperate(AIScanEmun aIScanEmun, AIScanOperateEmun aIScanOperateEmun, ulong execTime, string message = null, string source = null)
        {
            // The AI recognition services and study screens record each scan step here; no part names a
            // server path for these records, so they are kept in the local log only.
            LoggerFactory.GetLogger().InfoAsync(string.Format("AI识别操作：{0} {1} 耗时{2}ms {3} {4}", aIScanEmun, aIScanOperateEmun, execTime, message ?? string.Empty, source ?? string.Empty));
        }
    }
}
