/*
 * Request for notifications from an optional start time, paged by postBackParameter, with
 * credentials copied from the Owner; it has no parameterless constructor.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryNotifiCationRequestModel : BaseApiModel
    {
        public QueryNotifiCationRequestModel(PeltaLin.Domain.Objects.Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }        
        public DateTime? startTime { get; set; }
        public PostBackParameter postBackParameter { get; set; }
    }
}
