/*
 * ApiResult whose data holds the CustomerAttachedInfo that CheckNeedLoadAttachedInfos compares
 * flags against.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryAttachedInfoResponseModel: ApiResult
    {
        public QueryAttachedInfoResponseModel() { }

        public CustomerAttachedInfo data { get; set; }

    }
}
