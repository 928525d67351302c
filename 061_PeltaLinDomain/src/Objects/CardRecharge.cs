/*
 * Plain data carriers for one request and its response. The request carries channel, merchant and
 * store identifiers, a protocol version, a signature with an app id and a random value, a payment
 * code or card number, a terminal order number and an int rechargeState. The response returns a
 * result time, code and message and echoes the channel, merchant, store and terminal order number.
 * It adds a coupon amount, code and name, an order number and a write-off time.
 */
namespace PeltaLin.Domain.Objects
{
    public class FenmeRixCouponWriteOffRequestModel
    {
        /// <summary>
        /// Holds only values for the caller to fill; nothing here checks or computes the signature.
        /// </summary>
        public string channelNo { get; set; }
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchantNo { get; set; }
        /// <summary>
        /// 门店编号
        /// </summary>
        public string storeNo { get; set; }
        /// <summary>
        /// 协议版本
        /// </summary>
        public string protocolVer { get; set; }
        /// <summary>
        /// 签名
        /// </summary>
        public string sign { get; set; }
        /// <summary>
        /// 公众账号ID
        /// </summary>
        public string appId { get; set; }
        /// <summary>
        /// 随机数
        /// </summary>
        public string random { get; set; }
        /// <summary>
        /// 付款码/卡号
        /// </summary>
        public string authCode { get; set; }
        /// <summary>
        /// 终端订单号
        /// </summary>
        public string terOrderNo { get; set; }
        /// <summary>
        /// 1:退款 2:充值
        /// </summary>
        public int rechargeState { get; set; }
    }
    public class FenmeRixCouponWriteOffResponseModel
    {
        public string responeTime { get; set; }
        public string respMsg { get; set; }
        public string respCode { get; set; }
        public string channelNo { get; set; }
        public string merchantno { get; set; }
        public string storeNo { get; set; }
        /// <summary>
        /// The only numeric response field; both times arrive as strings.
        /// </summary>
        public decimal couponMoney { get; set; }
        public string couponCode { get; set; }
        public string couponName { get; set; }
        public string orderNo { get; set; }
        public string writeOffTime { get; set; }
        /// <summary>
        /// Same name and type as the request's terOrderNo.
        /// </summary>
        public string terOrderNo { get; set; }
    }
}
