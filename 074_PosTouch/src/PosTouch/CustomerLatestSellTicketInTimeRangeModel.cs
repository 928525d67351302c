/*
 * Request body for one customer's latest sell ticket between startTime and endTime, sending the
 * account and password fields that BaseApiModel holds.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class CustomerLatestSellTicketInTimeRangeModel : BaseApiModel
    {

        public CustomerLatestSellTicketInTimeRangeModel()
        {

        }

        /// <summary>
        /// Copies Account and Password from the Owner, so a null Owner throws
        /// NullReferenceException.
        /// </summary>
        public CustomerLatestSellTicketInTimeRangeModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

        public long customerUid { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }

    }
}
