/*
 * Requests appointments filtered by a Condition holding optional begin and end times and a time
 * type.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class QueryCancelAppointmentRequestModel : BaseApiModel
    {
        #region 服务器处理的条件查询
        public Condition condition { get; set; }
        #endregion
    }

    public class Condition
    {
        public DateTime? beginDateTime { get; set; }
        public DateTime? endDateTime { get; set; }
        public int timeType { get; set; }
    }
}
