/*
 * Serializable user id and start and end times, plus nullable expiry, configuration and VIP type
 * numbers.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryParent1800VipUserRep
    {
        /// <summary>
        /// 1800用户id
        /// </summary>
        public int UserId { get; set; }
        public DateTime startDateTime { get; set; }
        public DateTime endDateTime { get; set; }
        public int? expired { get; set; }
        public int? haveConfig { get; set; }
        public int? vipTypeNumber { get; set; }
    }
}
