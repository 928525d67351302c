using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class ReportServices
    {
        /// <summary>
        /// One page of the saved daily summaries (the history screen of the report module), asked of the
        /// store API like the other daily-settlement calls. A refused request or an error gives null
        /// with the reason in msg.
        /// </summary>
        public CashierDailySummaryLogsResponse LoadCashierDailySummaryLogs(LoadCashierDailySummaryLogsRequest request, out string msg)
        {
            msg = string.Empty;
            try
            {
                var response = this.DoStoreApiRequest<LoadCashierDailySummaryLogsRequest, ApiResult<CashierDailySummaryLogsResponse>>("pos/v1_02/CashierDailySettlement/Logs", request, 30000);
                if (response == null)
                {
                    msg = "查询日结历史失败，请检查网络！".Localize();
                    return null;
                }
                if (response.Status != ResponseStatus.Success)
                {
                    msg = response.GetMessage();
                    LoggerFactory.GetLogger().ErrorAsync("查询日结历史出错：" + msg);
                    return null;
                }
                return response.Data;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("查询日结历史出错：" + ex);
                return null;
            }
        }
    }
}
