/*
 * Response whose data is a list of SyncContent entries, hiding the base data member.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QuerySyncResponseModel : NewJsonResult
    {
        public new List<SyncContent> data { get; set; }
    }
}
