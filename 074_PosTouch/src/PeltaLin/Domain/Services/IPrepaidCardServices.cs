/*
 * Runs a batch prepaid card search and a query for balance-usage logs, each taking a request model
 * and returning a list.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IPrepaidCardServices : IBaseServices
    {
        List<PrepaidCardBatchSearchResult> GetBatchSearchPrepaidCard(PrepaidCardBatchSearchReponse model);
        List<PrepaidCardBalanceUsedLog> QueryPrepaidCardUsedLogs(QueryPrepaidCardUsedLogsRequestModel model);
    }
}
