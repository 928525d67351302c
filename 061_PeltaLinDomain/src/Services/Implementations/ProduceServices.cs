/*
 * Fetches one page of production log summaries from the remote API. Any error leaves the result
 * null and puts the reason in msg.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 生产制作服务实现
    /// </summary>
    public partial class ProduceServices : IProduceServices, IBaseServices
    {
        /// <summary>
        /// 根据查询条件分页查询生产制作记录汇总
        /// 接口URL: /peltalin-api2/pos/v1/produce/queryProduceLogSummaryByPage
        /// </summary>
        /// <param name="requestModel">查询条件模型</param>
        /// <param name="msg">返回消息</param>
        /// <returns>分页查询结果，失败时返回null</returns>
        public ProduceLogSummaryByPageResult QueryProduceLogSummaryByPage(QueryProduceLogSummaryByPageRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            ProduceLogSummaryByPageResult result = null;

            try
            {
                // The last argument is the timeout in milliseconds.
                var response = this.DoJavaApiRequest<QueryProduceLogSummaryByPageRequestModel, QueryProduceLogSummaryByPageResponseModel>(
                    "peltalin-api2/pos/v1/produce/queryProduceLogSummaryByPage",
                    requestModel,
                    30000);//接口超时时间为 30s

                // A non-empty message is logged as an error whatever the status, and it is still
                // returned through msg.
                msg = response.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                // On any status other than Success the result stays null, so callers have only msg
                // to go on.
                if (response.Status == ResponseStatus.Success)
                {
                    // 成功时返回数据
                    result = response.data;
                    // Success with no data is turned into an empty page that echoes the requested
                    // currPage and pageSize, so a successful call never returns null.
                    if (result == null)
                    {
                        result = new ProduceLogSummaryByPageResult();
                        result.currPage = requestModel.currPage;
                        result.pageSize = requestModel.pageSize;
                        result.result = new List<ProduceLogSummaryItem>();
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("查询生产制作记录失败" + ex.ToString());
            }

            return result;
        }
    }
}
