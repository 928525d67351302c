/*
 * Response envelope whose result holds one OrderInfo: a flat set of order state, an integer dirty
 * flag, an error code, two optional dates, a device number and a newness flag.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class OrderServiceResponseModel : ApiResult
    {
        public OrderInfo result { get; set; }
    }

    [Serializable]
    public class OrderInfo
    {
        public string State { get; set; }
        public int IsDirty { get; set; }
        public string errorCode { get; set; }
        /// <summary>
        /// Both dates are nullable, so an absent value stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? selfTakeAvgPrepareDate { get; set; }
        public DateTime? preparationDate { get; set; }//订单备货时间
        public string deviceNumber { get; set; }
        public bool isNew { get; set; }
    }
}
