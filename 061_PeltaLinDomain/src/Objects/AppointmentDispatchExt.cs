/*
 * Serializable dispatch record attached to a fosterage appointment. It holds ids, two print
 * counters, a dispatch flag stored as an int, and nullable create and update timestamps, with
 * property names that serialize unchanged under Json.NET defaults.
 */
using Newtonsoft.Json;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 寄养派单追加
    /// </summary>
    [Serializable]
    public class AppointmentDispatchExt
    {
        public long id { get; set; }

        public int userId { get; set; }

        public long appointmentUid { get; set; }

        public int printCount { get; set; }

        public int receiptPrintCount { get; set; }

        public int isDispatch { get; set; }

        public DateTime? createdDatetime { get; set; }

        public DateTime? updatedDatetime { get; set; }
    }
}
