namespace PeltaLin.Domain.Objects;
using System;

/// <summary>
/// 订单降级跳转请求
/// </summary>
[Serializable]
public class OrderDeliveryDowngradeRequestModel : BaseApiModel
{
    /// <summary>
    /// 订单号
    /// </summary>
    public string orderNo
    {
        // Sent as-is to the server, so the lower-case property names form the wire contract.
        get; set;
    }

    /// <summary>
    /// 1、全程审核，2、金额审核
    /// </summary>
    public int auditType
    {
        // Expected to be 1 for full audit or 2 for amount audit, per the property note.
        get; set;
    }

    /// <summary>
    /// 备注信息
    /// </summary>
    public string auditInfo
    {
        get; set;
    }
}
