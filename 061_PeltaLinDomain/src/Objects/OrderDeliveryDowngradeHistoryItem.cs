/*
 * Records one jump taken when a delivery order is downgraded: the order number, the status that
 * decides where the jump leads, and when it was made, read back from a database row.
 */
namespace PeltaLin.Domain.Objects;

using Infrastructure.Extensions;
using System;
using System.Data;

/// <summary>
/// 订单降级跳转记录
/// </summary>
public class OrderDeliveryDowngradeHistoryItem
{
    /// <summary>
    /// Uid
    /// </summary>
    public long Uid
    {
        get; set;
    }
    /// <summary>
    /// 销售订单Uid
    /// </summary>
    public string OrderNo
    {
        get; set;
    }

    /// <summary>
    /// 订单默认状态1：跳点单明细，4：订单列表
    /// </summary>
    public int Status
    {
        get; set;
    }

    /// <summary>
    /// 创建时间
    /// </summary>
    public DateTime CreateTime
    {
        get; set;
    }

    /// <summary>
    /// Maps the uid, orderNo, status and createTime columns; the Int64 and Int32 type arguments are
    /// the same types as long and int.
    /// </summary>
    public static OrderDeliveryDowngradeHistoryItem Create(DataRow row)
    {
        return new OrderDeliveryDowngradeHistoryItem()
        {
            Uid = row.GetValue<Int64>("uid"),
            OrderNo = row.GetValue<string>("orderNo"),
            Status = row.GetValue<Int32>("status"),
            CreateTime = row.GetValue<DateTime>("createTime"),
        };
    }
}
