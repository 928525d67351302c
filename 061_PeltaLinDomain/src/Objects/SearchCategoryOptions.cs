namespace PeltaLin.Domain.Objects;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;

/// <summary>
/// 选商品 搜索类别过滤器
/// </summary>
public class SearchCategoryOptions
{
    public bool IsLoadChild { get; set; }

    public bool HideFromClientEnable { get; set; }

    /// <summary>
    /// 店铺桌台Uid
    /// </summary>
    public long? TableUid { get; set; }

    /// <summary>
    /// 分时点单ID
    /// </summary>
    public IEnumerable<long> PeriodTimeCategoryUids { get; set; }

    /// <summary>
    /// 是否限制商品授权的模块下才显示
    /// </summary>
    public bool LimitProductAuth { get; set; }
}
