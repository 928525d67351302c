/*
 * Builds a ticket-type report order from a DataRow, filling the shared order fields and ticket
 * details such as people count, hang status, order number and appointment deposit.
 */
namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Data;
    using PeltaLin.Infrastructure.Extensions;

    public class ReportTicket : ReportOrder
    {
        public int PeopleCount { get; set; }

        public bool IsHangOrder { get; set; }

        public string OrderNumber { get; set; }

        public string AppointmentDeposit { get; set; }

        /// <summary>
        /// Unlike the other columns, the order number and deposit are read as strings with no
        /// default, and the deposit column name starts with a lowercase letter.
        /// </summary>
        internal static ReportOrder Create(DataRow row)
        {
            var order = new ReportTicket
            {
                CashierUid = row.GetValue<long>("CashierUid", 0),
                CreateTime = row.GetValue<DateTime>("CreateTime"),
                OrderAmount = row.GetValue<decimal>("OrderAmount"),
                OrderState = row.GetValue<ReportOrderState>("OrderState", ReportOrderState.Normal),
                OrderSourceUid = row.GetValue<long>("OrderSourceUid", 0),
                OrderType = row.GetValue<ReportOrderType>("OrderType", 0),
                IsHangOrder = row.GetValue<bool>("IsHangOrder"),
                PeopleCount = row.GetValue<int>("PeopleCount"),
                OrderNumber = row.GetValue<string>("OrderNumber"),
                AppointmentDeposit = row.GetValue<string>("appointmentDeposit"),
            };
            return order;
        }
    }
}
