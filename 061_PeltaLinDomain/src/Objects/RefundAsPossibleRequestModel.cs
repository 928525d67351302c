/*
 * Forms the API request for refunding several payments at once, one nested PaymentInfo per
 * payment, each naming the serial number, payment id, sales order number and pay method code.
 */
namespace PeltaLin.Domain.Objects;

using System.Collections.Generic;

public class RefundAsPossibleRequestModel : BaseApiModel
{
    public List<PaymentInfo> multiRequestList
    {
        get; set;
    }


public class PaymentInfo
{
    public string sn
    {
        get; set;
    }

    /// <summary>
    /// 指定paymentId
    /// </summary>
    public string paymentId
    {
        get; set;
    }

    /// <summary>
    /// 销售订单号
    /// </summary>
    public string localOrderNo
    {
        get; set;
    }

    /// <summary>
    /// 支付方式code
    /// </summary>
    public int payMethodCode
    {
        get; set;
    }
}
}
