/*
 * Asks for appointment counts between startTime and endTime; the Owner constructor copies Account
 * and Password into the inherited fields.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryAppointmentCountRequestModel : BaseApiModel
    {
        public QueryAppointmentCountRequestModel() { }
        public QueryAppointmentCountRequestModel(Owner user)
        {
            Account = user.Account;
            Password = user.Password;
        }

        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
    }
}
