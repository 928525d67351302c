/*
 * Request and response for unfinished appointments at one area number, optionally filtered by a
 * nullable table state. Credentials come from the Owner, and the response data is a list of
 * AppointmentModel.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryUnCompleteAppointmentByAreaNumber : BaseApiModel
    {
        public QueryUnCompleteAppointmentByAreaNumber() { }
        public QueryUnCompleteAppointmentByAreaNumber(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        /// <summary>
        /// 桌台编码
        /// </summary>
        public string areaNumber { get; set; }

        /// <summary>
        /// 0是可用 1是预定 2入座 3结账
        /// </summary>
        public Nullable<int> tableState { get; set; }
    }

    [Serializable]
    class QueryUnCompleteAppointmentByAreaNumberResponeModel : NewStoreJsonResult
    {
        /// <summary>
        /// The new modifier hides NewStoreJsonResult's own data member, which stays in place under
        /// the base type.
        /// </summary>
        public new List<AppointmentModel> data { get; set; }
    }
}
