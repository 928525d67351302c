/*
 * Holds the current state of one dining table (diners, linked pending order, staff, member,
 * deposit and source details) and builds it from a database row. Create fills all twenty
 * properties, each from a column named after the property with a lower-case first letter, through
 * the generic GetValue extension on DataRow. It passes an explicit fallback for numeric and enum
 * columns but none for dates, strings, isPrepare or deposit.
 */
using System;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 桌台状态
    /// </summary>
    public partial class TableStatus
    {
        /// <summary>
        /// 配置uid
        /// </summary>
        public long Uid
        {
            get;
            set;
        }

        /// <summary>
        /// 分店ID
        /// </summary>
        public int UserId
        {
            get;
            set;
        }

        /// <summary>
        /// 区域uid
        /// </summary>
        public long RegionUid
        {
            get;
            set;
        }

        /// <summary>
        /// 桌台uid
        /// </summary>
        public long TableUid
        {
            get;
            set;
        }

        /// <summary>
        /// 就餐人数
        /// </summary>
        public int PeopleCount
        {
            get;
            set;
        }

        /// <summary>
        /// 儿童人数，仅限chd使用
        /// </summary>
        public int ChildrenCount
        {
            get;
            set;
        }

        /// <summary>
        /// 桌台状态
        /// </summary>
        public TableInStatus Status
        {
            // Create passes the literal 0 as this property's fallback. C# converts the constant 0
            // to any enum, so the fallback is whichever TableInStatus member has value 0.
            get;
            set;
        }
        /// <summary>
        /// 关联单据uid
        /// </summary>
        public long? PendingOrderUid
        {
            // Although nullable, Create reads this through GetValue<long> with fallback 0 and
            // converts the long result to long?, so an instance built by Create holds a number
            // here, not null.
            get;
            set;
        }

        /// <summary>
        /// 开单员uid Cashier uid
        /// </summary>
        public long CashierUid
        {
            get;
            set;
        }

        /// <summary>
        /// 服务员uid列表
        /// </summary>
        public string Guiders { get; set; }

        /// <summary>
        /// 打单编号
        /// </summary>
        public string MarkNo
        {
            get;
            set;
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdatedDateTime
        {
            get;
            set;
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedDateTime
        {
            get;
            set;
        }


        /// <summary>
        /// 会员id
        /// </summary>
        public long CustomerUid
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        /// 是否预结单
        /// </summary>
        public bool IsPrepare
        {
            get;
            set;
        }

        /// <summary>
        /// 还没关联单据时，需要存储订单来源，用于展示
        /// </summary>
        public PendingOrderSourceType SourceType
        {
            // Create's fallback for this enum is PendingOrderSourceType.Normal, whereas Status
            // uses the literal 0.
            get;
            set;
        }

        /// <summary>
        /// 还没关联单据时，需要存储订单来源，用于展示
        /// </summary>
        public long SourceUid
        {
            get;
            set;
        }

        /// <summary>
        /// 还没关联单据时，需要存储订单来源，用于展示
        /// </summary>
        public string SourceNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 桌台定金
        /// </summary>
        public decimal? Deposit
        {
            // Unlike PendingOrderUid, Create reads this as GetValue<decimal?>, keeping the
            // nullable type through the read.
            get;
            set;
        }

        /// <summary>
        /// Maps one row to an instance by column name, for example CashierUid from "cashierUid".
        /// Values are assigned exactly as GetValue returns them, with no checks or conversions
        /// here.
        /// </summary>
        public static TableStatus Create(System.Data.DataRow row)
        {

            // The second GetValue argument is the fallback for that column. Columns read without
            // one take whatever GetValue yields on its own.
            return new TableStatus
            {
                CashierUid = row.GetValue<long>("cashierUid", 0),
                CreatedDateTime = row.GetValue<System.DateTime>("createdDateTime"),
                Guiders = row.GetValue<string>("guiders"),
                MarkNo = row.GetValue<string>("markNo"),
                PendingOrderUid = row.GetValue<long>("pendingOrderUid", 0),
                PeopleCount = row.GetValue<int>("peopleCount", 0),
                ChildrenCount = row.GetValue<int>("childrenCount", 0),
                RegionUid = row.GetValue<long>("regionUid", 0),
                Status = row.GetValue<TableInStatus>("status", 0),
                TableUid = row.GetValue<long>("tableUid", 0),
                Uid = row.GetValue<long>("uid", 0),
                UpdatedDateTime = row.GetValue<System.DateTime>("updatedDateTime"),
                UserId = row.GetValue<int>("userId", 0),
                CustomerUid = row.GetValue<long>("customerUid", 0),
                Remark = row.GetValue<string>("remark"),
                IsPrepare = row.GetValue<bool>("isPrepare"),
                SourceType = row.GetValue<PendingOrderSourceType>("sourceType", PendingOrderSourceType.Normal),
                SourceUid = row.GetValue<long>("sourceUid", 0),
                SourceNumber = row.GetValue<string>("sourceNumber"),
                Deposit = row.GetValue<decimal?>("deposit")

            };
        }
    }
}
