/*
 * Carries a product batch's best-before window, its product uid and current stock, and maps them
 * from a database row.
 */
namespace PeltaLin.Domain.Objects;

using System;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;

/// <summary>
/// 按商品批次查询最佳质量期
/// </summary>
[Serializable]
public class ProductBestBeforeForBatch
{
    /// <summary>
    /// 商品批次号
    /// </summary>
    public long productBatchUid
    {
        get; set;
    }

    /// <summary>
    /// 开始时间
    /// </summary>
    public DateTime beforeDateTime
    {
        get; set;
    }

    /// <summary>
    /// 结束时间
    /// </summary>
    public DateTime afterDateTime
    {
        get; set;
    }

    /// <summary>
    /// 商品uid
    /// </summary>
    public long productUid
    {
        get; set;
    }

    /// <summary>
    /// 当前库存
    /// </summary>
    public decimal currentStock
    {
        get; set;
    }

    /// <summary>
    /// Reads each column by name, with currentStock converted to decimal so fractional stock is
    /// kept.
    /// </summary>
    public static ProductBestBeforeForBatch CreateProductBestBeforeForBatch(DataRow row)
    {

        return new ProductBestBeforeForBatch()
        {
            productBatchUid = row.GetValue<long>("productBatchUid"),
            productUid = row.GetValue<long>("productUid"),
            beforeDateTime = row.GetValue<DateTime>("beforeDateTime"),
            afterDateTime = row.GetValue<DateTime>("afterDateTime"),
            currentStock = row.GetValue<decimal>("currentStock")
        };
    }
}
