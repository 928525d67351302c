using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Serializable link from an appointment product to an order, in which the nullable id and
    /// category may each be absent.
    /// </summary>
    [Serializable]
    public class AppointmentProductOrderInfo
    {
        public long? orderId { get; set; }

        public string orderNo { get; set; }

        public int? sourceCategory { get; set; }

        public string orderSource { get; set; }

        public string orderSourceKey { get; set; }
    }
}
