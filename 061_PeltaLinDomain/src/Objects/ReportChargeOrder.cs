/*
 * Report row for a charge order that adds the person, charge order type and charge type to the
 * ReportOrder fields. Create builds it from a DataRow.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ReportChargeOrder : ReportOrder
    {
        /// <summary>
        /// 顾客或者是会员名称
        /// </summary>
        public string PersonName { get; set; }
        /// <summary>
        /// 顾客或者会员UId
        /// </summary>
        public long PersonUid { get; set; }
        public ChargeOrderType ChargeOrderType { get; set; }
        /// <summary>
        /// 充值类型
        /// </summary>
        public int Type { get; set; }
        internal static ReportChargeOrder Create(DataRow row)
        {
            // ChargeOrderType is read as an int and cast, so a value with no named member is kept
            // as that number. OrderState and OrderType are read straight as enums.
            ReportChargeOrder entity = new ReportChargeOrder
            {
                CashierUid = row.GetValue<long>("CashierUid"),
                CreateTime = row.GetValue<DateTime>("CreateTime"),
                OrderAmount = row.GetValue<decimal>("OrderAmount"),
                OrderState = row.GetValue<ReportOrderState>("OrderState"),
                OrderSourceUid = row.GetValue<long>("OrderSourceUid"),
                OrderType = row.GetValue<ReportOrderType>("OrderType"),
                PersonName = row.GetValue<string>("PersonName"),
                PersonUid = row.GetValue<long>("PersonUid"),
                ChargeOrderType = (ChargeOrderType)row.GetValue<int>("ChargeOrderType"),
                Type = row.GetValue<int>("Type"),
            };
            return entity;
        }
    }
}
