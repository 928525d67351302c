/*
 * Marks a semi-finished product, by uid, as sold out, with the time of that update.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Data.SQLite;
using PeltaLin.Domain;
using PeltaLin.Infrastructure.Extensions;


/// <summary>
/// 半成品已售完
/// </summary>
[Serializable]
public class SemiFinishedSaleOff
{
    public long uId
    {
        get; set;
    }

    public DateTime UpdateTime
    {
        get; set;
    }
}
