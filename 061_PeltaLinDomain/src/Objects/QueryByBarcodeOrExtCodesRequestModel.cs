namespace PeltaLin.Domain.Objects;

using System;
using System.Collections.Generic;

/// <summary>
/// 校验条码或扩展编码是否重复请求体
/// </summary>
[Serializable]
public class QueryByBarcodeOrExtCodesRequestModel : BaseApiModel
{
    /// <summary>
    /// 扩展编码
    /// </summary>
    public List<string> codes
    {
        get; set;
    }


    /// <summary>
    /// 0：商品，1：商品分类
    /// </summary>
    public List<string> tables
    {
        get; set;
    }
}
