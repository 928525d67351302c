namespace PeltaLin.Domain.Objects;
using System;

/// <summary>
/// Carries only the delivery order number, so it can serve where no remark is needed.
/// </summary>
[Serializable]
public class OrderDeliveryDowngrade
{
    /// <summary>
    /// 配送单号
    /// </summary>
    public string orderNo
    {
        get; set;
    }
}

/// <summary>
/// 确认订单降级跳转对象
/// </summary>
[Serializable]
public class OrderDeliveryDowngradeConfirm
{
    /// <summary>
    /// 配送单号
    /// </summary>
    public string orderNo
    {
        get; set;
    }

    /// <summary>
    /// 备注信息
    /// </summary>
    public string remarkInfo
    {
        get; set;
    }
}


/// <summary>
/// The auditInfo string is kept raw here; any splitting into modules by '_' and '@' happens in the
/// caller.
/// </summary>
[Serializable]
public class OrderDeliveryDowngradeConfirmDto
{
    /// <summary>
    /// 1：全程审核；2：金额审核，必填
    /// </summary>
    public int auditType
    {
        get; set;
    }

    /// <summary>
    /// 配送审核底部文案提示 auditType=2需要三个参数： true-超限情况下 false-单量超限情况下 日结是否超限true=超限
    /// 10,d1@true_20,d1@false_d2@true 用_ 分隔 多个模块 ，arry = split_ ：arry2 = arry[1].split(“@”)
    /// if (arry2[0].equals(“30”)){ //具体模块标识识别  include 是否包含 if(arry2[1].include(“true”)){ // 包含true 则超限 } }
    /// </summary>
    public string auditInfo
    {
        // Format example: "10,d1@true_20,d1@false_d2@true" holds two modules; a module whose flags
        // contain "true" counts as over the limit.
        get; set;
    }
}
