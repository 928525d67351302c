/*
 * Requests redeeming one coupon code for a customer against a given appointment.
 */
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    public class PromotionCouponCodeUseByAppointmentRequest : BaseApiModel
    {
        public string code { get; set; }
        public long customerUid { get; set; }

        public long appointmentUid { get; set; }
    }
}
