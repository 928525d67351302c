/*
 * Holds the SQL DELETE statements that remove one local self-service order, each bound to an
 * @orderNo parameter and meant to run in list order. Attribute rows are found through item ids, so
 * they must be deleted before the items, and the order header goes last.
 */
using System;
using System.Collections.Generic;

namespace PosTouch.DAL
{
    internal static class SelfServiceOrderDeletePlan
    {
        /// <summary>
        /// PosTouch 本地自助订单清理计划：先删子表，再删自助订单头表。
        /// </summary>
        internal static IList<string> Statements { get; } = Array.AsReadOnly(new[]
        {
            "DELETE FROM selfServiceOrderItemAttribute WHERE productOrderItemId IN (SELECT id FROM selfServiceOrderItem WHERE orderNo = @orderNo)",
            "DELETE FROM selfServiceOrderPayInfo WHERE orderNo = @orderNo",
            "DELETE FROM selfServiceOrderItem WHERE orderNo = @orderNo",
            "DELETE FROM selfServiceOrder WHERE orderNo = @orderNo"
        });
    }
}
