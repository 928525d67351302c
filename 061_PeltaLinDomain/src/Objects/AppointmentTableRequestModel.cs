/*
 * Names one appointment by uid; the only constructor takes that uid, so every instance is built
 * with one.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class AppointmentTableRequestModel : BaseApiModel
    {
        public AppointmentTableRequestModel(long appointmentUid)
        {
            this.appointmentUid = appointmentUid;
        }

        public long appointmentUid { get; set; }
    }
}
