/*
 * Response on NewJsonResult whose data lists SyncContent entries.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QuerySyncResponseModel: NewJsonResult
    {
        public List<SyncContent> data { get; set; }
    }
}
