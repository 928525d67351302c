/*
 * Request sent to redeem one coupon code against a ticket uid, with an optional customer uid and a
 * top-level common code.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 优惠券核销请求模型
    /// </summary>
    public class PromotionCouponCodeUseRequestModel : BaseApiModel
    {
        public string code { get; set; }//优惠券码
        public long? customerUid { get; set; }//人员uid
        public long ticketUid { get; set; }// 前台给服务后台的ticketUid
        public string clientGenerateCommonCode { get; set; } //顶级优惠券code码
    }
}
