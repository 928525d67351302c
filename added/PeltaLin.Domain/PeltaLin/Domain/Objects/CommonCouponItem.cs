using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A third-party (group-buying) coupon as verified by the coupon service: its code and names,
    /// what it is worth (totalAmount), what counts against the order (dealValue) and the part that
    /// is not used (overFlowAmount).
    /// </summary>
    [Serializable]
    public class CommonCouponItem
    {
        public string type { get; set; }
        public int couponType { get; set; }
        public string couponCode { get; set; }
        public string couponName { get; set; }
        public string couponGroupName { get; set; }
        public string couponOrderNo { get; set; }
        public string LocalOrderNo { get; set; }
        public DateTime couponEndTime { get; set; }
        public decimal totalAmount { get; set; }
        public decimal dealValue { get; set; }
        public decimal overFlowAmount { get; set; }
        public decimal originalPrice { get; set; }
        public decimal actualBuyPrice { get; set; }
        public decimal bookAmount { get; set; }
        public decimal discountAmount { get; set; }
        public string discountType { get; set; }
        public string DiscountInfo { get; set; }
        /// <summary>The products a package coupon is for (as the coupon query lists them).</summary>
        public List<PackageProduct> packageProductList { get; set; }
        public string discountCode { get; set; }

        /// <summary>
        /// The goods the coupon discounts.
        /// </summary>
        public IEnumerable<PaymentDiscountProduct> DiscountInfoList { get; set; }
        public int minConsume { get; set; }
        public int maxConsume { get; set; }
        public List<CouponDetail> couponDetailList { get; set; }
        public List<GroupSelectPackageProduct> groupSelectPackageProductList { get; set; }

        // A member's coupon as the coupon service lists it (CommonCouponPaymentV2): whether the
        // order may use it and why not; after a consume, the goods each coupon was assigned to.
        public bool? canUse { get; set; }
        public string unavailableReason { get; set; }
        public List<ThirdPartyCouponAssignInfoAndDiscountInfo> ThirdPartyCouponAssignInfos { get; set; }

        /// <summary>
        /// Keeps the discount detail (JSON) the service answered.
        /// </summary>
        public void SetDiscountInfo(string discountInfo)
        {
            DiscountInfo = discountInfo;
        }
    }
}
