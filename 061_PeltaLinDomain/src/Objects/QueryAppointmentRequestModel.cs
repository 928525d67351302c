/*
 * Queries appointments that match an AppointmentModel used as the condition; the Owner constructor
 * copies Account and Password.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryAppointmentRequestModel : BaseApiModel
    {
        public QueryAppointmentRequestModel() { }
        public QueryAppointmentRequestModel(Owner user)
        {
            Account = user.Account;
            Password = user.Password;
        }
        /// <summary>
        /// 预约
        /// </summary>
        public AppointmentModel condition { get; set; }

        /// <summary>
        /// Nullable, so unset paging values stay null rather than 0.
        /// </summary>
        public int? currentPage { get; set; }
        public int? pageSize { get; set; }
    }
}
