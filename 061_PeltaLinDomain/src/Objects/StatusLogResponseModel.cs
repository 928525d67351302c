/*
 * Response whose StatusLogInfo result holds a list of order numbers, with a separate status string
 * carried on the envelope itself.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class StatusLogResponseModel : ApiResult
    {
        public StatusLogInfo result { get; set; }
        public string status { get; set; }
    }

    [Serializable]
    public class StatusLogInfo
    {
        public List<string> orderNoList { get; set; }
    }
}
