/*
 * Models a time-period menu with its cron expression, maps it from a database row, and supplies a
 * synthetic full-time menu whose uid is the FullTimeMenuUid constant.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;

/// <summary>
/// 分时点单
/// </summary>
public class PeriodTimeMenu
{
    /// <summary>
    /// 全时段ID，时段菜单不存在的分类或者菜品都会划到这里来
    /// </summary>
    public const int FullTimeMenuUid = 9999;

    /// <summary>
    /// The user Id.
    /// </summary> 
    public long UserId
    {
        get; set;
    }

    public long Uid
    {
        get; set;
    }

    public string MenuName
    {
        get; set;
    }

    /// <summary>
    /// 定时任务类型表达式 定时器的换种形式
    /// </summary>
    public string CronExpression
    {
        get; set;
    }

    public DateTime CreateDatetime
    {
        get; set;
    }

    public DateTime UpdateDatetime
    {
        get; set;
    }
    /// <summary>
    /// Copies each column by name, taking the cron expression as stored text without parsing it.
    /// </summary>
    public static PeriodTimeMenu CreatePeriodTimeMenu(DataRow row)
    {

        return new PeriodTimeMenu()
        {
            UserId = row.GetValue<long>("userId"),
            Uid = row.GetValue<long>("uid"),
            MenuName = row.GetValue<string>("menuName"),
            CronExpression = row.GetValue<string>("cronExpression"),
            CreateDatetime = row.GetValue<DateTime>("createDatetime"),
            UpdateDatetime = row.GetValue<DateTime>("updateDatetime"),
        };
    }

    /// <summary>
    /// Builds the full-time menu in memory with only Uid and the name set; UserId stays 0,
    /// CronExpression null and both dates at their default, so it does not come from a stored row.
    /// </summary>
    public static PeriodTimeMenu CreateFullTimeMenu()
    {
        return new PeriodTimeMenu()
        {
            Uid = FullTimeMenuUid,
            MenuName = "全时段",
        };
    }
}
