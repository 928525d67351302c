using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The balance uses of a prepaid card (IPrepaidCardServices.QueryPrepaidCardUsedLogs); no caller
    /// builds one yet.
    /// </summary>
    [Serializable]
    public class QueryPrepaidCardUsedLogsRequestModel : PeltaLin.BaseApiModel
    {
    }

    /// <summary>
    /// One use of a prepaid card's balance, as the used-logs query returns it; no caller reads it yet.
    /// </summary>
    [Serializable]
    public class PrepaidCardBalanceUsedLog
    {
    }
}
