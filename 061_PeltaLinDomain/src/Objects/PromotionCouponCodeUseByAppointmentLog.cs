/*
 * Records one redemption of a promotion coupon code against an appointment: the coupon, its code,
 * the time and the redemption status.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PromotionCouponCodeUseByAppointmentLog
    {
        public long id { get; set; }
        public long userId { get; set; }

        public long appointmentUid { get; set; }
        public long promotionCouponCodeId { get; set; }
        public long promotionCouponCodeCreatedByUserId { get; set; }
        public string promotionCouponCode { get; set; }
        public DateTime datetime { get; set; }

        /// <summary>
        /// 核销状态，1:核销成功，2:核销撤销成功
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// A public field, not a property, unlike the neighbouring members.
        /// </summary>
        public int promotionCouponCodeSourceType;

        public long promotionCouponId { get; set; }
        public string promotionCouponName { get; set; }
    }
}
