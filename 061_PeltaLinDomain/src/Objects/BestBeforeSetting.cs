namespace PeltaLin.Domain.Objects;

using System;

/// <summary>
/// 最佳质量期设置
/// </summary>
[Serializable]
public class BestBeforeSetting
{
    /// <summary>
    /// 时间范围的最小值
    /// </summary>
    public int min
    {
        get; set;
    }

    /// <summary>
    /// 时间范围的最大值
    /// </summary>
    public int max
    {
        get; set;
    }

    /// <summary>
    /// 颜色
    /// </summary>
    public string color
    {
        get; set;
    }
}
