/*
 * Request for notifications from an optional startTime that also carries a PostBackParameter.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryNotifiCationRequestModel : BaseApiModel
    {
        /// <summary>
        /// This is the only constructor, so every instance starts with an Owner's account and
        /// password.
        /// </summary>
        public QueryNotifiCationRequestModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        public Nullable<DateTime> startTime { get; set; }
        public PostBackParameter postBackParameter { get; set; }
    }
}
