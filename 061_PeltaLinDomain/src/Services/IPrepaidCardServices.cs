using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// PeltaLin stored-value card queries and batch deactivation; list queries return data
    /// directly, while changes report through msg.
    /// </summary>
    public interface IPrepaidCardServices : IBaseServices
    {
        /// <summary>
        /// 批量编号/起始编号 查询预付卡信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        List<PrepaidCardBatchSearchResult> GetBatchSearchPrepaidCard(PrepaidCardBatchSearchReponse model);

        /// <summary>
        /// 查询PosPal储值卡消费记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        List<PrepaidCardBalanceUsedLog> QueryPrepaidCardUsedLogs(QueryPrepaidCardUsedLogsRequestModel model);

        /// <summary>
        /// 查询同批次最近的一次有激活卡操作的卡日志
        /// </summary>
        /// <param name="model"></param>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool QueryLastSameGroupActiveLogs(QueryLastSameGroupActiveLogsReponse model, out List<PrepaidCardActivateLogDto> data, out string msg);

        /// <summary>
        /// 批量反激活PosPal储值卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BatchUnActivateCard(BatchActivateCardRequestModel model, out string msg);

        /// <summary>
        /// Sets the balance of several cards at once (074 PrePaidCardBuyViewModel's batch face value change); msg the
        /// reason of a failure.
        /// </summary>
        bool BatchChangeCardBalance(BatchChangePrepaidCardBalanceRequestModel model, ref string msg);

    }
}
