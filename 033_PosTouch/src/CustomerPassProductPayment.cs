using System;

namespace PosTouch
{
  /// <summary>
  /// 续费次卡封装
  /// </summary>
  [Serializable]
  public class CustomerPassProductPayment
  {
    /// <summary>
    /// 支付金额
    /// </summary>
    public Decimal amount { get; set; }

    /// <summary>
    /// 支付方式
    /// </summary>
    public int payMethodCode { get; set; }

    /// <summary>
    /// 支付方式名称
    /// </summary>
    public string payMethod { get; set; }

    /// <summary>
    /// 本地的三方支付流水历史记录
    /// </summary>
    public string localPayHistory { get; set; }

    /// <summary>
    /// 本地订单号
    /// </summary>
    public string localOrderNo { get; set; }

    /// <summary>
    /// PaymentId
    /// </summary>
    public long paymentId { get; set; }

    /// <summary>
    /// 三方订单号
    /// </summary>
    public string externalOrderNo { get; set; }
  }
}
