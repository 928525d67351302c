/*
 * Response on NewJsonResult whose data is one SyncPollInitData object.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QuerySyncPollInitDataResponseModel : NewJsonResult
    {
        public SyncPollInitData data { get; set; }
    }
}
