/*
 * Holds one pending order flagged as abnormal, with its table status uid, both row versions, table
 * name, head count and total, and builds it from a DataRow whose column names are the camel-cased
 * property names.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 异常挂单信息
    /// </summary>
    public class AbnormalPendingOrderInfo
    {
        #region Public Properties

        /// <summary>
        /// uid
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 桌台状态uid
        /// </summary>
        public long TableStatusUid { get; set; }

        /// <summary>
        /// 挂单rowversion
        /// </summary>
        public long PendingOrderRowVersion { get; set; }

        /// <summary>
        /// 桌台状态表rowversion
        /// </summary>
        public long TableStatusRowVersion { get; set; }

        /// <summary>
        /// 挂单异常类型
        /// </summary>
        public AbnormalPendingOrderType AbnormalType { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// 台桌名称
        /// </summary>
        public string AreaTableName { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        public int PeopleCount { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Reads each column by name through the GetValue extension, passing a typed default for
        /// each (0L, 0, 0m, DateTime.MinValue or null), so the column names must match the spelling
        /// here exactly.
        /// </summary>
        public static AbnormalPendingOrderInfo Create(DataRow row)
        {
            // abnormalType is read as an int and cast straight to the enum, so 1 gives
            // MissingTableStatus and 2 gives MissingRestaurantTable; the cast itself accepts any
            // int.
            return new AbnormalPendingOrderInfo
            {
                Uid = row.GetValue("uid", 0L),
                TableStatusUid = row.GetValue("tableStatusUid", 0L),
                PendingOrderRowVersion = row.GetValue("pendingOrderRowVersion", 0L),
                TableStatusRowVersion = row.GetValue("tableStatusRowVersion", 0L),
                AbnormalType = (AbnormalPendingOrderType)row.GetValue("abnormalType", 0),
                CreatedDateTime = row.GetValue("createdDateTime", DateTime.MinValue),
                AreaTableName = row.GetValue<string>("areaTableName", null),
                PeopleCount = row.GetValue("peopleCount", 0),
                TotalAmount = row.GetValue("totalAmount", 0m),
            };
        }
        #endregion
    }
}
