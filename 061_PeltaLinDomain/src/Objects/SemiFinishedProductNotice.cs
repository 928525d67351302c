/*
 * Holds one semi-finished product reminder: its uid, name, producer, production time, shelf life
 * in two nullable fields, the last reminder time and a remind flag.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Data.SQLite;
using PeltaLin.Domain;
using PeltaLin.Infrastructure.Extensions;

/// <summary>
/// 半成品提醒
/// </summary>
[Serializable]
public class SemiFinishedProductNotice
{
    public long uId
    {
        get; set;
    }

    public string ProductName
    {
        get; set;
    }

    public DateTime ProductionTime
    {
        get; set;
    }

    public DateTime? LastRemindTime
    {
        get; set;
    }

    public int? ShelfliftTime
    {
        get; set;
    }

    public int? ShelfLifeMinute
    {
        get; set;
    }

    public int IsRemind
    {
        get; set;
    }

    public string Producer
    {
        get; set;
    }
}
