
/*
 * Adds a promotion's product scope to a coupon's basic data so the order step can tell how the
 * coupon's threshold is met. The constructor copies source type, template and
 * one-code-multi-coupons from an existing PeltaLinCouponInfo. PromotionProductScope must be
 * assigned afterwards, since every other member reads it.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 下单优惠券信息
    /// </summary>
    public class PeltaLinCouponPlaceOrderInfo : PeltaLinCouponInfo
    {
        /// <summary>
        /// NewAddCoupon is not copied and keeps its initializer value of true.
        /// </summary>
        public PeltaLinCouponPlaceOrderInfo(PeltaLinCouponInfo couponInfo)
        {
            SourceType = couponInfo.SourceType;
            PromotionCoupon = couponInfo.PromotionCoupon;
            OneCodeMultiCoupons = couponInfo.OneCodeMultiCoupons;
        }

        /// <summary>
        /// 活动使用范围
        /// </summary>
        public PromotionProductScope PromotionProductScope { get; set; }

        /// <summary>
        /// 套餐活动分组Uid
        /// </summary>
        public long PromotionComboGroupUid
        {
            get
            {
                // The result is zero when the scope's promotion is not a combo group.
                if (this.PromotionProductScope.Promotion is PromotionComboGroup combogroup)
                {
                    return combogroup.uid;
                }
                return 0;
            }
        }

        /// <summary>
        /// 是否套餐活动
        /// </summary>
        public bool IsPromotionComboGroup
        {
            get
            {
                return this.PromotionProductScope.Promotion is PromotionComboGroup;
            }
        }

        /// <summary>
        /// 是单商品优惠，满足其中1个商品即可满足活动门槛
        /// </summary>
        public bool IsSingle()
        {
            return !IsProductRange() ;
        }

        /// <summary>
        /// 是商品范围优惠，需满足优惠范围中的多个商品才满足活动门槛
        /// </summary>
        public bool IsProductRange()
        {
            // Combo groups never count as a product range, so IsSingle is true for them. Otherwise
            // a scope with exactly one included product and no category, tag, brand or include-all
            // counts as single.
            if (IsPromotionComboGroup) return false;
            if (this.PromotionProductScope.IncludeAll || this.PromotionProductScope.IncludeProductUids.Count > 1
                || this.PromotionProductScope.IncludeCategoryUids.Count > 0
                || this.PromotionProductScope.IncludeTagUids.Count > 0 || this.PromotionProductScope.IncludeBrandUids.Count > 0)
            {
                return true;
            }
            return false;
        }
    }
}
