/*
 * Plain data shapes for consuming and refunding MeiTuanMaiDan coupons and for describing their
 * assignment and usage rules. ConsumeMeiTuanMaiDanRequestModel nests a list of
 * MeiTuanMaiDanDisCountInfo entries, and each entry carries per-product
 * MeiTuanMaiDanProductDiscountInfo rows. RefundMeiTuanMaiDanRequestModel identifies the order only
 * by localOrderNo. The small detail classes use nullable uids and quantities, so an absent value
 * stays null rather than becoming zero.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Assigns a quantity to one combo group; both fields stay null when the source omits them.
    /// </summary>
    public class MeiTuanMaiDanComboAssignProductDetail
    {
        public long? comboGroupUid { get; set; }
        public decimal? quantity { get; set; }
    }

    /// <summary>
    /// Same shape as the combo detail, but keyed by classRoomUid.
    /// </summary>
    public class MeiTuanMaiDanClassRoomAssignDetail
    {
        public long? classRoomUid { get; set; }
        public decimal? quantity { get; set; }
    }

    /// <summary>
    /// Same shape again, keyed by categoryUid.
    /// </summary>
    public class MeiTuanMaiDanCategoryAssignDetail
    {
        public long? categoryUid { get; set; }
        public decimal? quantity { get; set; }
    }

    /// <summary>
    /// The date expression and the start and end times are kept as unparsed strings. isExclude is
    /// nullable, so a missing value differs from false.
    /// </summary>
    public class MeiTuanMaiDanUsageTime
    {
        public bool? isExclude { get; set; }
        public string cronDateExpress { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
    }

    /// <summary>
    /// Identifies an excluded product by its barcode string alone.
    /// </summary>
    public class MeiTuanMaiDanExcludeNormalProductDetail
    {
        public string barcode { get; set; }
    }

    /// <summary>
    /// Identifies an excluded category by uid, which may be null.
    /// </summary>
    public class MeiTuanMaiDanExcludeCategoryDetail
    {
        public long? categoryUid { get; set; }
    }
    /// <summary>
    /// 核销美团麦当印券请求参数
    /// </summary>
    public class ConsumeMeiTuanMaiDanRequestModel : BaseApiModel
    {
        /// <summary>
        /// 操作券的用户uid
        /// </summary>
        public long useUid { get; set; }
        /// <summary>
        /// 本地订单编号
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 券码编号
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 已使用单据编号
        /// </summary>
        public long usedByTicketUid { get; set; }
        /// <summary>
        /// 多个麦当当券的优惠详情
        /// </summary>
        public List<MeiTuanMaiDanDisCountInfo> disCountInfoList { get; set; }
    }
    /// <summary>
    /// 麦当当券核销类
    /// </summary>
    public class MeiTuanMaiDanDisCountInfo
    {
        /// <summary>
        /// 麦当当券的id
        /// </summary>
        public string thirdCouponOrderId { get; set; }

        /// <summary>
        /// Coupon code for this entry, stored beside thirdCouponOrderId.
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// Declared as IEnumerable, so the concrete collection is chosen by whoever fills it. It is
        /// null until it is set.
        /// </summary>
        public IEnumerable<MeiTuanMaiDanProductDiscountInfo> discountInfoList {get;set;}
    }
    /// <summary>
    /// 单个麦当当券的产品优惠信息
    /// </summary>
    public class MeiTuanMaiDanProductDiscountInfo
    {
        /// <summary>
        /// 商户id
        /// </summary>
        public long businessUid { get; set; }
        /// <summary>
        /// 优惠产品id
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 优惠产品数量
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 优惠产品总价
        /// </summary>
        public decimal totalPrice { get; set; }
        /// <summary>
        /// 优惠产品优惠金额
        /// </summary>
        public decimal discountAmount { get; set; }
        /// <summary>
        /// 优惠活动-单次参与批次id
        /// </summary>
        public long promotionComboGroupBatchUid { get; set; }
        /// <summary>
        /// 优惠活动-分类组合id
        /// </summary>
        public long promotionComboGroupUid { get; set; }
    }

    /// <summary>
    /// 退单美团券请求参数
    /// </summary>
    public class RefundMeiTuanMaiDanRequestModel : BaseApiModel
    {
        /// <summary>
        /// 本地订单编号
        /// </summary>
        public string localOrderNo { get; set; }
    }
}
