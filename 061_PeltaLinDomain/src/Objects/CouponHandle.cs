using System;
using System.Collections.Generic;


#region 优惠券核销相关
namespace PeltaLin.Domain.Objects
{
    #region 优惠券核销入参和出参
    /// <summary>
    /// 优惠券核销
    /// </summary>
    [Serializable]
    public class CouponDetail
    {
        /// <summary>
        /// 优惠券code
        /// </summary>
        public string couponCode { get; set; }
    }
    /// <summary>
    /// 套餐选择框
    /// </summary>
    [Serializable]
    public class GroupSelectPackageProduct
    {
        /// <summary>
        /// 所选择的套餐组uid
        /// </summary>
        public long groupUid { get; set; }
        /// <summary>
        /// 可以选择的套餐数量
        /// </summary>
        public decimal maxSelectCount { get; set; }
        /// <summary>
        /// 套餐组里面套餐商品集合
        /// </summary>
        public List<PackageProduct> packageProductList { get; set; }
    }
    #endregion
    #region 以下操作是优惠券的核销（代金券、套餐、商品）
    /// <summary>
    /// 通用【消费】优惠券入参
    /// </summary>
    [Serializable]
    public class CommonCouponConsumeRequestModel : BaseApiModel
    {
 
        /// <summary>
        /// One entry per coupon to consume, each with its code, use count and order number.
        /// </summary>
        public List<CouponInfo> couponInfoList { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 核销订单信息
        /// </summary>
        public ConsumeCouponOrderInfo consumeCouponOrderInfo { get; set; }
        /// <summary>
        /// 组合支付批次uid
        /// </summary>
        public object combineBatchUid { get; set; }
    }
    /// <summary>
    /// 【消费】优惠券操作，订单信息，具体订单内容
    /// </summary>
    [Serializable]
    public class ConsumeCouponOrderInfo 
    {
        /// <summary>
        /// 本地订单号
        /// </summary>
        public string orderNumber { get; set; }
        /// <summary>
        /// 应收金额,含店家手续费，min=0.01
        /// </summary>
        public decimal shouldReceivedMoney{ get; set; }
        /// <summary>
        /// 实收金额,含店家手续费，min=0.01
        /// </summary>
        public decimal actualReceivedMoney { get; set; }
        /// <summary>
        /// 订单商品集合
        /// </summary>
        public IEnumerable<PaymentProduct> productList { get; set; }
        /// <summary>
        /// 优惠组合集合【勾兑应用维度】
        /// </summary>
        public IEnumerable<PromotionComboGroupInfo> promotionComboGroupInfos { get; set; }
        /// <summary>
        /// 原先参数就没有在【退款】操作参数中使用的参数，如果源订单传入,这里不填
        /// </summary>
        public decimal? serviceFee { get; set; }
        /// <summary>
        /// 原先参数就没有在【退款】操作参数中使用的参数，如果源订单传入,这里不填
        /// </summary>
        public decimal? siteFee { get; set; }
        /// <summary>
        /// 原先参数就没有在【退款】操作参数中使用的参数，如果源订单传入,这里不填
        /// </summary>
        public decimal? nullBarcodeProductFee { get; set; }
    }
 
    /// <summary>
    /// 优惠券消费订单信息商品
    /// </summary>
    [Serializable]
    public class ConsumeCouponOrderInfoProduct
    {
        /// <summary>
        /// 商品uid
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string productNumber { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 商品分类名称
        /// </summary>
        public string productCategoryName { get; set; }
        /// <summary>
        /// 商品数量，如果是指定数量的优惠券
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 商品原价
        /// </summary>
        public decimal originalPrice { get; set; }
        /// <summary>
        /// 商品现价
        /// </summary>
        public decimal nowPrice { get; set; }
        /// <summary>
        /// 应收金额 = （现价 - 优惠）* 数量
        /// </summary>
        public decimal shouldReceivedMoney { get; set; }
    }
    /// <summary>
    /// 优惠券相关
    /// </summary>
    [Serializable]
    public class CouponInfo
    {
        /// <summary>
        /// 优惠券券码
        /// </summary>
        public string couponCode { get; set; }
        /// <summary>
        /// 券码使用次数，传1即可
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// 返珍惜单号
        /// </summary>
        public string couponOrderNo { get; set; }
   
    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CommonCouponConsumeResponseModel:ApiResult
    {
 
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<CommonCouponConsumeApiResponseDTO> result { get; set; }

    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CommonCouponConsumeApiResponseDTO:ApiResult
    {
 
        /// <summary>
        /// 返回结果
        /// </summary>
        public CommonCouponConsumeResponseDTO result { get; set; }

    }
    /// <summary>
    /// 优惠券加载数据
    /// </summary>
    [Serializable]
    public class CommonCouponConsumeResponseDTO
    {
 
        /// <summary>
        /// 优惠券code列表
        /// </summary>
        public List<string> couponCodes { get; set; }
        /// <summary>
        /// 返回结果集
        /// </summary>
        public List<CommonCouponItem> prepareCouponResponseDTOs { get; set; }
        /// <summary>
        ///  本地订单号
        /// </summary>
        public string localOrderNo { get; set; }
    }
    /// <summary>
    /// 通用【取消】优惠券入参
    /// </summary>
    [Serializable]
    public class CommonCouponCancelRequestModel:BaseApiModel
    {
        /// <summary>
        /// 本地订单号
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 组合支付批次uid
        /// </summary>
        public object combineBatchUid { get; set; }
    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CommonCouponCancelResponseModel:ApiResult
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<CommonCouponCancelResponseDTO> result { get; set; }

    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CommonCouponCancelResponseDTO:ApiResult
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public string result { get; set; }

    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CommonCouponCancelV2ResponseModel:ApiResult
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public CouponCancelResultDTO result { get; set; }

    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CouponCancelResultDTO
    {
        /// <summary>
        /// 成功优惠券数
        /// </summary>
        public int success { get; set; }
        /// <summary>
        /// 总共优惠券数
        /// </summary>
        public int total { get; set; }
        /// <summary>
        /// 失败优惠券数
        /// </summary>
        public int fail { get; set; }
        /// <summary>
        /// 已申请券数
        /// </summary>
        public int canceling { get; set; }
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<CouponCancelDetailDTO> detailDTOList { get; set; }

    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CouponCancelDetailDTO
    {

        /// <summary>
        /// 优惠券码
        /// </summary>
        public string couponCode { get; set; }
        /// <summary>
        /// 优惠券状态     -1 撤销失败 0 撤销中 1 撤销成功
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 失败原因
        /// </summary>
        public string message { get; set; }

    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    public class CommonCouponScanAndConsumeResponseModel:ApiResult
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public List<CommonCouponScanAndConsumeApiResponseDTO> result { get; set; }

    }
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CommonCouponScanAndConsumeApiResponseDTO:ApiResult
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public CommonCouponScanAndConsumeResponseDTO result { get; set; }

    }
 
    /// <summary>
    /// 优惠券流返给客户端数据
    /// </summary>
    [Serializable]
    public class CommonCouponScanAndConsumeResponseDTO
    {
        /// <summary>
        /// 优惠券码
        /// </summary>
        public List<string> couponCodes { get; set; }
        /// <summary>
        /// 本地订单号
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 主题金额
        /// </summary>
        public decimal subjectAmount { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 溢价金额
        /// </summary>
        public decimal overFlowAmount { get; set; }
        /// <summary>
        /// 优惠券类型
        /// </summary>
        public int couponType { get; set; }
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string couponName   { get; set; }
        /// <summary>
        /// 实购金额
        /// </summary>
        public decimal actualBuyPrice { get; set; }
        /// <summary>
        /// 原始价格
        /// </summary>
        public decimal originalPrice       { get; set; }
        /// <summary>
        /// 返珍惜单号
        /// </summary>
        public string couponOrderNo { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string couponGroupName { get; set; }
        /// <summary>
        /// 优惠券券码
        /// </summary>
        public string couponCode { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime couponEndTime { get; set; }
        /// <summary>
        /// 最低消费
        /// </summary>
        public int     minConsume { get; set; }
        /// <summary>
        /// 最高消费
        /// </summary>
        public int     maxConsume { get; set; }
        /// <summary>
        /// 处理价值
        /// </summary>
        public decimal dealValue { get; set; }
        /// <summary>
        /// 定价
        /// </summary>
        public decimal bookAmount { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal discountAmount          { get; set; }
        /// <summary>
        /// 折扣类型
        /// </summary>
        public string discountType { get; set; }
        /// <summary>
        /// 优惠券类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 折扣信息
        /// </summary>
        public string discountInfo { get; set; }
        /// <summary>
        /// 套餐集合
        /// </summary>
        public List<PackageProduct> packageProductList { get; set; }
        /// <summary>
        /// 套餐选择框
        /// </summary>
        public List<GroupSelectPackageProduct> groupSelectPackageProductList { get; set; }

    }

    #endregion
    #region 权益卡权益优惠券使用到的参数
    /// <summary>
    /// Request used for coupons on equity cards. It carries the coupon code together with the
    /// owning user and customer.
    /// </summary>
    [Serializable]
    public class CallBackCouponByWebRequestModel:BaseApiModel
    {
        /// <summary>
        /// 优惠券券码
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// userId is long here, while the other models in these files use int.
        /// </summary>
        public long userId { get; set; }
        public long customerUid { get; set; }

    }
    #endregion
    #region 优惠券自核销使用到的参数
    /// <summary>
    /// payMethodCode is an int in this request, but a string in the other coupon requests.
    /// </summary>
    public class QueryCouponSuitableDetailsRequest : BaseApiModel
    {
        /// <summary>
        /// 支付方式code
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 优惠券券码
        /// </summary>
        public string couponCode { get; set; }
    }
    /// <summary>
    /// Lists what a single coupon can be spent on. The products are matched by barcode and the
    /// packages by combo group.
    /// </summary>
    public class QueryCouponSuitableDetailsResponse
    {
        /// <summary>
        /// 优惠券卡名称
        /// </summary>
        public string dealTitle { get; set; }
        /// <summary>
        /// 最高消费份数
        /// </summary>
        public int maxConsume { get; set; }
        /// <summary>
        /// 可以购买的商品集合
        /// </summary>
        public IEnumerable<SuitableProduct> suitableProductSet { get; set; }
        /// <summary>
        /// 可以购买的套餐集合
        /// </summary>
        public IEnumerable<SuitablePackage> suitablePackageSet { get; set; }
    
    }
    public class SuitableProduct
    {
        /// <summary>
        /// 条形码
        /// </summary>
        public string barcode { get; set; }
        /// <summary>
        /// 购买数量
        /// </summary>
        public decimal quantity { get; set; }
    }
    public class SuitablePackage
    {
        /// <summary>
        /// 套餐组UID  
        /// </summary>
        public long comboGroupUid { get; set; }
        /// <summary>
        /// 套餐组userId
        /// </summary>
        public int comboGroupUserId { get; set; }
    }
    /// <summary>
    /// Cancels a self-verified coupon order. It carries both the online and the local order
    /// numbers.
    /// </summary>
    public class CouponSelfVerificationCancelOrderRequest : BaseApiModel
    {
        /// <summary>
        /// 支付方式
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 线上订单号
        /// </summary>
        public string webOrderNo { get; set; }
        /// <summary>
        /// 线下订单号
        /// </summary>
        public string localOrderNo { get; set; }

    }
    /// <summary>
    /// errorCode carries meaning only when status is "fail". On success, result holds the
    /// cancellation order number.
    /// </summary>
    public class CouponSelfVerificationCancelOrderResponse
    {
        /// <summary>
        /// 接口响应状态success或者fail
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 某次支付成功的撤销订单号
        /// </summary>
        public string result { get; set; }
        /// <summary>
        /// 接口响应状态码 (status == fail 时)
        /// </summary>
        public int errorCode { get; set; }
    }
    #endregion
}
#endregion
