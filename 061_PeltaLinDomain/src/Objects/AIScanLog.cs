/*
 * Represents one AI scan log entry, with enum-typed scan kind and operation, cashier uid,
 * execution time, message, source and creation time, and maps a database row into it.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain;
using PeltaLin.Infrastructure.Extensions;

public class AIScanLog
{
    public long Id
    {
        get; set;
    }
    public AIScanEmun AIScanEmun
    {
        get; set;
    }
    public AIScanOperateEmun AIScanOperateEmun
    {
        get; set;
    }
    public long CashierUId
    {
        get; set;
    }
    public ulong ExecTime
    {
        get; set;
    }
    public string Message
    {
        get; set;
    }
    public string Source
    {
        get; set;
    }
    public DateTime CreateTime
    {
        get; set;
    }

    /// <summary>
    /// Reads each column by name through the GetValue extension and converts it to the property's
    /// type, including the two enum columns; the names here must match the columns of the query
    /// that filled the row.
    /// </summary>
    public static AIScanLog CreateAIScanLog(DataRow row)
    {
        AIScanLog aScanLogItem = new AIScanLog
        {
            Id = row.GetValue<long>("Id"),
            AIScanEmun= row.GetValue<AIScanEmun>("AIScanEmun"),
            AIScanOperateEmun= row.GetValue<AIScanOperateEmun>("AIScanOperateEmun"),
            CashierUId = row.GetValue<long>("CashierUId"),
            Message = row.GetValue<string>("Message"),
            Source = row.GetValue<string>("Source"),
            CreateTime = row.GetValue<DateTime>("CreateTime"),
        };
        return aScanLogItem;
    }
}
