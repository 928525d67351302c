/*
 * Request carrying a card number, paired with an ApiResult that returns PrepaidCardActivateLogDto
 * records. QueryLastSameGroupActiveLogsReponse derives from BaseApiModel and is the request side.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryLastSameGroupActiveLogsReponse: BaseApiModel
    {
        public QueryLastSameGroupActiveLogsReponse() { }
        public string number { get; set; }
    }

    [Serializable]
    public class QueryLastSameGroupActiveLogsResult : ApiResult
    {
        public QueryLastSameGroupActiveLogsResult() { }

        public List<PrepaidCardActivateLogDto> data { get; set; }
    }
}
