using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 集卡券打印实体
    /// </summary>
    [PrintTempBuilder("PosTouch.Printer.TempBuilder.TicketPunchCouponTempBuilder")]
    [Serializable]
    public class PunchCouponPrintContent
    {
        /// <summary>
        /// 抵扣码
        /// </summary>
        public string CouponCode { get; set; }

        /// <summary>
        /// 抵扣码的有效期
        /// </summary>
        public DateTime? CouponExpireDate { get; set; }
        /// <summary>
        /// 已集卡记录明细
        /// </summary>
        public AlliancePromotionCoupon AlliancePromotionCoupon { get; set; }
    }
}
