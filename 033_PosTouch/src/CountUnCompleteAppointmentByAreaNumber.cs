/*
 * Request and response shapes for counting unfinished appointments by area. The request copies
 * credentials from an Owner and can add a nullable table state filter. The response replaces the
 * base data member with a list of count and area number pairs.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class CountUnCompleteAppointmentByAreaNumberReqeust : BaseApiModel
    {
        public CountUnCompleteAppointmentByAreaNumberReqeust() { }
        public CountUnCompleteAppointmentByAreaNumberReqeust(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }
        /// <summary>
        /// 0是可用 1是预定 2入座 3结账
        /// </summary>
        public Nullable<int> tableState { get; set; }
    }

    [Serializable]
    class CountUnCompleteAppointmentByAreaNumberResponeModel : NewStoreJsonResult
    {
        /// <summary>
        /// The new modifier only hides the base data member, so code holding this object as
        /// NewStoreJsonResult reads the base member, not this list.
        /// </summary>
        public new List<AppointmentByAareaNumberCount> data { get; set; }
    }

    [Serializable]
    class AppointmentByAareaNumberCount
    {
        /// <summary>
        /// 统计数量
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// 桌台编码
        /// </summary>
        public string areaNumber { get; set; }
    }
}
