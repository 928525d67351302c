/*
 * Serializable record of one coupon project: its id, name, used and cancelled quantities, and
 * total amount.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class MeituanOrObbevanCoupon
    {
        public int cancelQuantity { get; set; }

        public int useQuantity { get; set; }

        public string couponName { get; set; }

        public long couponProjectId { get; set; }

        public decimal totalAmount { get; set; }
    }
}
