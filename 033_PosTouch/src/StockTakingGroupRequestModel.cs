/*
 * Request and response bodies for a stock-taking group. The request carries the owner's
 * credentials and a group. The response returns one group, identified by uid, with optional start
 * and end times.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class StockTakingGroupRequestModel : BaseApiModel
    {
        public StockTakingGroupRequestModel() { }

        public StockTakingGroupRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public StockTakingGroup group { get; set; }
    }

    [Serializable]
    class QueryStockTakingGroupResponseModel : NewJsonResult
    {
        public StockTakingGroup data { get; set; }
    }

    [Serializable]
    class StockTakingGroup
    {
        public StockTakingGroup() { }
        /// <summary>
        /// Sets only the uid, leaving both times null, for requests that identify a group by uid
        /// alone.
        /// </summary>
        public StockTakingGroup(long uId)
        {
            uid = uId;
        }

        public long uid { get; set; }
        /// <summary>
        /// Nullable; null means the time is not set.
        /// </summary>
        public DateTime? startTime { get; set; }
        public DateTime? endTime { get; set; }
    }
}
