/*
 * Requests the details of one appointment, identified by its uid.
 */
namespace PeltaLin.Domain.Objects
{
    public class QueryAppointmentDetailRequestModel : BaseApiModel
    {
        public long appointmentUid { get; set; }
    }
}
