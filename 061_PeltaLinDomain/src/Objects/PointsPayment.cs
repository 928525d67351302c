using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
  /// <summary>
  /// 外部会员储值支付服务 -查询储值余额入参
  /// </summary>
    public class ExternalCustomerPointsQueryPointRequestModel:BaseApiModel
    {
        /// <summary>
        /// 商户系统会员ID
        /// </summary>
        public long customerUId { get; set; }
        /// <summary>
        /// 商户系统会员卡号（优先使用customerUId）
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// 会员手机号（优先使用customerUId，如果customerUId为0且cardNumber也为null或empty,则使用telephone）
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 扫码支付的设备唯一条码
        /// </summary>
        public string scancode { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 积分的货币类型字符出，由商户自定义
        /// </summary>
        public string currencyType { get; set; }

    }
    /// <summary>
    /// 外部会员储值支付服务 -查询储值余额出参 
    /// </summary>
    public class ExternalCustomerPointsQueryPointResponseModel
    {
        /// <summary>
        /// 不支持
        /// </summary>
        public string currencyType { get; set; }
        /// <summary>
        /// 余额（扣除加盐储值）
        /// </summary>
        public decimal balance { get; set; }

        /// <summary>
        /// 实际余额
        /// </summary>
        public decimal useBalance { get; set; }
        /// <summary>
        /// 不支持
        /// </summary>
        public decimal deductAmount { get; set; }
    }
    /// <summary>
    /// 外部储值支付服务 -储值支付 入参
    /// </summary>
    public class ExternalCustomerPointsUsePointRequestModel : BaseApiModel
    {
        /// <summary>
        /// 商户系统会员ID
        /// </summary>
        public long customerUId { get; set; }
        /// <summary>
        /// 商户系统会员卡号（优先使用customerUId）
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// 会员手机号（优先使用customerUId，如果customerUId为0且cardNumber也为null或empty,则使用telephone）
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 扫码支付的设备唯一条码
        /// </summary>
        public string scancode { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 积分的货币类型字符出，由商户自定义
        /// </summary>
        public string currencyType { get; set; }
        /// <summary>
        /// 商户系统的销售订单单号
        /// </summary>
        public string sn { get; set; }
        /// <summary>
        /// 支付单号，由商户生成，需要保证唯一，如果为空，POSPal云会按照一定逻辑生成
        /// </summary>
        public string paymentId { get; set; }
        /// <summary>
        /// 订单消费的积分
        /// </summary>
        public decimal useValue { get; set; }

    }
    /// <summary>
    ///  外部储值支付服务 -储值支付 出参
    /// </summary>
    public class ExternalCustomerPointsUsePointResponseModel
    {
        /// <summary>
        /// 一定返回 paySuccess 表示支付成功
        /// </summary>
        public string payStatus { get; set; }
        /// <summary>
        /// POSPal云收银的订单号.给商户系统保存，用于后续储值退款等流程需要
        /// </summary>
        public string localOrderNo { get; set; }
    }
    /// <summary>
    /// 外部会员储值支付服务 -储值支付撤销 入参
    /// </summary>
    public class ExternalCustomerPointsCancelPointRequestModel : BaseApiModel
    { 
        /// <summary>
        /// 待撤销储值订单的localOrderNo
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 支付单号，由商户生成，如果在储值支付服务（ExternalCustomerPoints_UsePoint）使用了商户生成的paymentId，
        /// 这里必须传入同样的值，用于POSPal如果在本地储值支付流程执行失败后的撤销流程需要，如果没有传，需要在本地存储好当时的支付流水，
        /// 第三方储值服务需要在缓存中保存local单号和支付流水之间的对应关系，撤销时通过POSPal本地orderNo查找支付流水号
        /// </summary>
        public string paymentId { get; set; }
        /// <summary>
        /// 扫码支付的设备唯一条码
        /// </summary>
        public string scancode { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public string payMethodCode { get; set; }

    }
    /// <summary>
    ///  外部会员储值支付服务 -储值支付撤销 出参
    /// </summary>
    public class ExternalCustomerPointsCancelPointResponseModel
    {
        /// <summary>
        /// 储值支付的订单号
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 积分的货币类型
        /// </summary>
        public string currencyType { get; set; }
        /// <summary>
        /// 讲行撤销比操作的的POSPal订单号,商户需要记录下来，用于查询撤销结果
        /// </summary>
        public string localCancelOrderNo { get; set; }
        /// <summary>
        ///  Unknown
        /// </summary>
        public string cancelStatus { get; set; }
    }
    /// <summary>
    /// 外部会员储值支付服务 -储值支付退款 入参
    /// </summary>
    public class ExternalCustomerPointsRefundPointRequestModel : BaseApiModel
    {
        /// <summary>
        /// 商户系统订单ID
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 支付单号，由商户生成,如果储值支付服务（ExternalCustomerPoints_UsePoint）入参的支付单号为空，这里也为空
        /// </summary>
        public string paymentId { get; set; }
        /// <summary>
        /// 扫码支付的设备唯一条码
        /// </summary>
        public string scancode { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 积分的货币类型字符出，由商户自定义
        /// </summary>
        public string currencyType { get; set; }

    }
    /// <summary>
    /// 外部会员储值支付服务 -储值支付退款 出参
    /// </summary>
    public class ExternalCustomerPointsRefundPointResponseModel
    {
        /// <summary>
        /// 返回储值退款参数 商户系统的销售订单单号
        /// 服务器会按照支付值的状态，将退款信息设置给每次支付，对于每次支付都涉及到退款成功的操作，都会生成一个退款子故单，子订单返回的参数
        /// </summary>
        public List<ExternalCustomerPointsRefundPointDTO> cancelIntegralRTList { get; set; }
    }
    /// <summary>
    /// 外部会员储值支付服务 -储值支付退款子故单参数
    /// </summary>
    public class ExternalCustomerPointsRefundPointDTO
    {
        /// <summary>
        /// POSPal云收银的订单号
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 支付单号
        /// </summary>
        public string paymentId { get; set; }
        /// <summary>
        /// 扫码支付的设备唯一条码
        /// </summary>
        public string scancode { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 积分的货币类型字符出，由商户自定义
        /// </summary>
        public string currencyType { get; set; }
        /// <summary>
        /// 订单退款的子退款单号
        /// </summary>
        public string localCancelOrderNo { get; set; }
        /// <summary>
        /// Unknown
        /// </summary>
        public string cancelStatus { get; set; }
    }
    /// <summary>
    ///  外部会员储值支付服务-查询支付金额 入参
    /// </summary>
    public class ExternalCustomerPointsQueryDeductionRequestModel : BaseApiModel
    {
        /// <summary>
        /// 商户系统会员ID
        /// </summary>
        public long customerUId { get; set; }
        /// <summary>
        /// 商户系统会员卡号（优先使用customerUId）
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// 会员手机号（优先使用customerUId，如果customerUId为0且cardNumber也为null或empty,则使用telephone）
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 扫码支付的设备唯一条码
        /// </summary>
        public string scancode { get; set; }
        /// <summary>
        /// 支付方式code
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 积分的货币类型字符出，由商户自定义（没用到）
        /// </summary>
        public string currencyType { get; set; }
        /// <summary>
        /// 最大支付余额;POSPAL云后台会根据返回的最大抵用金额进行支付金额抵用处理，如果为0代表不进行处理；
        /// 如果需要商户系统自行计算并传入抵用金额，这里最大余额需要传入0；
        /// 如果计算抵用金额需要使用余额额度,则需传入实际余额。
        /// </summary>
        public decimal balance { get; set; }
    }
    /// <summary>
    /// 外部会员储值支付服务-查询支付金额 出参
    /// </summary>
    public class ExternalCustomerPointsQueryDeductionResponseModel
    {
        /// <summary>
        /// 商户需要抵用的金额
        /// </summary>
        public decimal deductAmount { get; set; }
    }
}
