/*
 * Request and response shapes for uncompleted appointments by area. One query sends an area number
 * and gets back the appointment list. The other gets back a count for each area.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryUnCompleteAppointmentByAreaNumber : BaseApiModel
    {
        public QueryUnCompleteAppointmentByAreaNumber()
        {

        }
        /// <summary>
        /// Copies the Owner's account and password into the inherited request fields.
        /// </summary>
        public QueryUnCompleteAppointmentByAreaNumber(PeltaLin.Domain.Objects.Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }
        public string areaNumber { get; set; }
    }

    [Serializable]
    class QueryUnCompleteAppointmentByAreaNumberResponeModel : NewStoreJsonResult
    {
        public List<AppointmentModel> data { get; set; }
    }

    [Serializable]
    class CountUnCompleteAppointmentByAreaNumberReqeust : BaseApiModel
    {
        public CountUnCompleteAppointmentByAreaNumberReqeust()
        {

        }

        /// <summary>
        /// Carries only the Owner's credentials; no area number is sent, and the response lists a
        /// count against each areaNumber.
        /// </summary>
        public CountUnCompleteAppointmentByAreaNumberReqeust(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }

    }

    [Serializable]
    class CountUnCompleteAppointmentByAreaNumberResponeModel : NewStoreJsonResult
    {
        public List<AppointmentByAareaNumberCount> data { get; set; }
    }

    [Serializable]
    class AppointmentByAareaNumberCount
    {
        public int count { get; set; }
        public string areaNumber { get; set; }
    }
}
