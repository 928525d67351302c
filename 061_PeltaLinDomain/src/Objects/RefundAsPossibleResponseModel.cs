namespace PeltaLin.Domain.Objects;
    
/// <summary>
/// 退货退款返回的data对象
/// </summary>
public class RefundAsPossibleResponseModel : ApiResult
    {
    /// <summary>
    /// 销售单号
    /// </summary>
    public string localOrderNo
    {
        get; set;
    }

    /// <summary>
    /// 交易单号
    /// </summary>
    public string paymentId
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
