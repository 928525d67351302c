using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 上挂单 Model
    /// </summary>
    [Serializable]
    public class AppointmentHangOrder
    {
        /// <summary>
        /// Only the appointment key is carried.
        /// </summary>
        public long appointmentUid { get; set; }

    }
}
