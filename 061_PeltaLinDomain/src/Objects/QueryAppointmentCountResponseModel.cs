/*
 * The response adds no members of its own: the ApiResult payload is fixed to
 * AppointmentsCountModel items, each giving one date with its count.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryAppointmentCountResponseModel : ApiResult<IEnumerable<AppointmentsCountModel>>
    {
    }
    [Serializable]
    public class AppointmentsCountModel
    {
        /// <summary>
        /// 当天该门店单据数量
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime date { get; set; }
    }
}
