/*
 * Response whose data is a SyncPollInitData holding a batch size limit and a postBackKey.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class QuerySyncPollInitDataResponseModel : NewJsonResult
    {
        public new SyncPollInitData data { get; set; }
    }
}
