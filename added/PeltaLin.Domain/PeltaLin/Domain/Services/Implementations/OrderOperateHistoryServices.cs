/*
 * Sends order operation records to the back end and reads back a summary of special operations for
 * a period, both through DoJavaApiRequest. The upload logs and swallows every failure, so
 * recording never interrupts the caller. The summary reports failure through a null return and
 * msg.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 订单操作记录: a special operation on an order (price change, deletion ...) uploaded to the
    /// store server, and the summary of such operations in a period (RemoteServicePaths).
    /// </summary>
    public class OrderOperateHistoryServices : IOrderOperateHistoryServices
    {
        /// <summary>Uploads the record when isUpload; failures are logged, the till goes on.</summary>
        public void addOrderOperateHistories(OrderOperateHistory model, bool isUpload)
        {
            // Nothing is sent for a null record, or when the caller asks not to upload.
            if (model == null || !isUpload)
            {
                return;
            }
            try
            {
                // The single record is wrapped in the one-item list the request model holds.
                var request = new AddOrderOperateHistoriesRequestModel { orderOperateHistories = new List<OrderOperateHistory> { model } };
                var result = this.DoJavaApiRequest<AddOrderOperateHistoriesRequestModel, ApiResult>(RemoteServicePaths.AddOrderOperateHistories, request);
                // A missing reply is logged too; result?.GetMessage() then adds nothing after the
                // colon.
                if (result == null || result.Status != ResponseStatus.Success)
                {
                    LoggerFactory.GetLogger().ErrorAsync("上传订单操作记录失败：" + result?.GetMessage());
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("上传订单操作记录失败", ex);
            }
        }

        public IEnumerable<SpecialOperationSummary> SpecialOperationSummary(DateTime? dtStart, DateTime? dtEnd, out string msg)
        {
            msg = string.Empty;
            try
            {
                var request = new SpecialOperationSummaryRequestModel { beginDateTime = dtStart, endDateTime = dtEnd };
                var result = this.DoJavaApiRequest<SpecialOperationSummaryRequestModel, ApiResult<List<SpecialOperationSummary>>>(RemoteServicePaths.SpecialOperationSummary, request);
                // A Success reply with no Data gives an empty list, so only failure returns null.
                // Callers test for null and then read msg.
                if (result != null && result.Status == ResponseStatus.Success)
                {
                    return result.Data ?? new List<SpecialOperationSummary>();
                }
                // Falls back to the fixed text when there is no reply or GetMessage gives null.
                msg = result?.GetMessage() ?? "查询特殊操作汇总失败";
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("查询特殊操作汇总失败", ex);
            }
            return null;
        }
    }
}
