/*
 * Builds one payment-history entry from a report DataRow, copying amounts, order identity and duty
 * state from named columns. The pay method code comes from the row when present; otherwise it is
 * resolved from the pay method name against the supplied switch list, and it ends up as 0 when
 * neither source yields one.
 */
namespace PeltaLin.Domain.Objects
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using PeltaLin.Infrastructure.Extensions;

    public class ReportOrderPaymentHistoryItem
    {
        public ReportOrderType OrderType { get; set; }

        public ReportOrderState OrderState { get; set; }

        public long OrderSourceUid { get; set; }

        public int PayMethodCode { get; set; }

        public decimal PayAmount { get; set; }

        public decimal PaymentDiscountAmount { get; set; }

        public decimal AdditionalRateDiscountAmount { get; set; }

        public bool DutyAppointmentState { get; set; }

        public string PayMethod { get; set; }

        internal static ReportOrderPaymentHistoryItem Create(DataRow row, IEnumerable<PayMethodSwitch> payments)
        {
            var payMethod = row.GetValue<string>("PayMethod", null);
            var code = row.GetNullableValue<int>("PayMethodCode", null);
            // A code stored in the row always wins, so the switch list is searched only when the
            // code is missing and a name exists to match on.
            if (!code.HasValue && payMethod != null)
            {
                // A switch with a name list matches only if the list contains the name; the direct
                // PayMethod comparison is used only when that list is null. For example, name
                // "card" against a switch with names ["cash"] fails, even if its PayMethod is
                // "card". No match gives 0.
                code = payments.FirstOrDefault(o => o.PayMethodNames?.Contains(payMethod) ?? o.PayMethod == payMethod)?.PayMethodCode ?? 0;
            }

            var order = new ReportOrderPaymentHistoryItem
            {
                OrderSourceUid = row.GetValue<long>("OrderSourceUid", 0),
                OrderState = row.GetValue<ReportOrderState>("OrderState", ReportOrderState.Normal),
                OrderType = row.GetValue<ReportOrderType>("OrderType", 0),
                PayAmount = row.GetValue<decimal>("PayAmount"),
                PaymentDiscountAmount = row.GetValue<decimal>("PaymentDiscountAmount"),
                AdditionalRateDiscountAmount = row.GetValue<decimal>("AdditionalRateDiscountAmount"),
                PayMethodCode = code ?? 0,
                DutyAppointmentState = row.GetValue<bool>("DutyState"),
                PayMethod = row.GetValue<string>("PayMethod", null)
            };
            return order;
        }
    }
}
