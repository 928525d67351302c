/*
 * Expands one report row into discount history records. The row's discountTypes column holds a
 * JSON array of TicketItemDiscountDetail. Each element gives one TicketItemDiscountHistory that
 * carries the row's ticket, item, quantity, state and type, together with that element's discount
 * values. The result is an in-memory list that is fully built before it is returned.
 */
namespace PeltaLin.Domain.Objects
{
    using Newtonsoft.Json;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>销售量优惠</summary>
    public class TicketItemDiscountHistory : TicketItemDiscountDetail
    {
        /// <summary>
        /// 类型（退款-关联SaleOrderUid)
        /// </summary>
        public ReportOrderType OrderType { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public ReportOrderState OrderState { get; set; }

        /// <summary>
        /// 账单Id
        /// </summary>
        public long TicketUId { get; set; }

        /// <summary>
        /// 账单项UId
        /// </summary>
        public long TicketItemUId { get; set; }

        /// <summary>
        /// 账单项数量
        /// </summary>
        public decimal TicketItemQuantity { get; set; }

        /// <summary>构建</summary>
        /// <param name="row">数据行</param>
        /// <returns>销售量优惠</returns>
        internal static IEnumerable<TicketItemDiscountHistory> Create(DataRow row)
        {
            // discountTypes字段是json字符串
            var discountTypesJsonString = row.GetValue<string>("discountTypes");
            // 根据json工具转换为TicketItemDiscountDetail对象
            var discountTypes = JsonHelper.ToObject<IEnumerable<TicketItemDiscountDetail>>(discountTypesJsonString, null);
            // Output grows by exactly one record for each parsed discount element.
            var ticketItemDiscountHistoryList = new List<TicketItemDiscountHistory>();
            // If the JSON is empty or does not parse to a list, discountTypes is null. The loop
            // then runs over an empty list and the method returns an empty collection instead of
            // throwing.
            foreach (var type in discountTypes ?? new List<TicketItemDiscountDetail>())
            {   //分摊的金额
                // The multiplier is the row's TicketItemQuantity column. It is read again on each
                // pass, so every record from the same row uses the same value.
                var posDiscountAmount=row.GetValue<decimal>("TicketItemQuantity");
                // discountAmount takes discountTotalAmount when that is present. Otherwise it is
                // the element's per-unit discountAmount times the quantity, rounded to 2 places
                // with banker's rounding. For example, 0.125 × 1 = 0.125 becomes 0.12, while 0.135
                // × 1 becomes 0.14.
                ticketItemDiscountHistoryList.Add(new TicketItemDiscountHistory
                {
                    TicketUId = row.GetValue<long>("TicketUId"),
                    TicketItemUId = row.GetValue<long>("TicketItemUId"),
                    TicketItemQuantity = row.GetValue<decimal>("TicketItemQuantity"),
                    OrderState = row.GetValue<ReportOrderState>("OrderState"),
                    OrderType = row.GetValue<ReportOrderType>("OrderType"),
                    discountAmount = type.discountTotalAmount ?? Math.Round((type?.discountAmount ?? 0) * posDiscountAmount, 2, MidpointRounding.ToEven),
                    discountRate = type?.discountRate ?? 0,
                    discountRuleUid = type?.discountRuleUid ?? 0,
                    promotionRuleUserId= type?.promotionRuleUserId,
                    discountType = type?.discountType ?? string.Empty
                });
            }
            // The list is returned as IEnumerable, already materialized.
            return ticketItemDiscountHistoryList;
        }
    }
}
