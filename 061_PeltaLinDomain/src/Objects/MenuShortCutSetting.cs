/*
 * Describes a shortcut to a menu, where it is displayed and its sort number, and rebuilds one from
 * a database row.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;

/// <summary>
/// 菜单快捷方式设置
/// </summary>
[Serializable]
public class MenuShortCutSetting
{
    public long Uid
    {
        get; set;
    }

    public long UserId
    {
        get; set;
    }

    public long ClientMenuId
    {
        get; set;
    }

    public long MenuId
    {
        get; set;
    }
    /// <summary>
    /// 展示位置，目前没有传0 首页 1主页右上角 2 APPSnap
    /// </summary>
    public int DispalyLocation
    {
        get; set;
    }

    public int SortNumber
    {
        get; set;
    }

    public DateTime CreateDateTime
    {
        get; set;
    }

    public DateTime UpdateDateTime
    {
        get; set;
    }



    /// <summary>
    /// Reads every property from its camel-case column, including dispalyLocation spelled as the
    /// property is; both timestamps come straight from the row, not from the clock.
    /// </summary>
    public static MenuShortCutSetting Create(DataRow row)
    {

        return new MenuShortCutSetting()
        {
            Uid = row.GetValue<long>("uid"),
            UserId = row.GetValue<long>("userId"),
            ClientMenuId = row.GetValue<long>("clientMenuId"),
            MenuId = row.GetValue<long>("menuId"),
            DispalyLocation = row.GetValue<int>("dispalyLocation"),
            SortNumber = row.GetValue<int>("sortNumber"),
            CreateDateTime = row.GetValue<DateTime>("createDateTime"),
            UpdateDateTime = row.GetValue<DateTime>("updateDateTime"),
        };
    }

}
