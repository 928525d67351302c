/*
 * Totals a table group's amounts from table statuses, orders, payments, coupon records and
 * tickets. Calculate first collects every status that shares the current status's group key. It
 * keeps the orders on those tables and indexes payments by order and by table, and coupon records
 * by order. It then walks each order, adding its display amount plus any coupon or table payments
 * allowed by its table state. Last, it adds the group tickets that no order matched.
 * GetDisplayAmount picks each order's base amount, MarkMatchedTickets records the tickets an order
 * already covers so they are not counted twice, and unpaid is total minus paid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    public static class ChineseFoodTableGroupAmountCalculator
    {
        public static ChineseFoodTableGroupAmountResult Calculate(ChineseFoodTableGroupAmountInput input)
        {
            // A null input or a missing current status gives a result with default amounts.
            if (input == null || input.CurrentStatus == null)
            {
                return new ChineseFoodTableGroupAmountResult();
            }

            // The group key is a status's GroupUid when positive, else its own Uid, so an
            // ungrouped table forms a group of one; the filter below computes the same key for
            // each candidate.
            var targetGroupUid = input.CurrentStatus.GroupUid > 0 ? input.CurrentStatus.GroupUid : input.CurrentStatus.Uid;
            // Statuses repeated by Uid are reduced to the first, which also keeps ToDictionary
            // below from throwing on a duplicate key.
            var statuses = (input.GroupStatuses ?? Enumerable.Empty<TableStatus>())
                .Where(t => t != null && (t.GroupUid > 0 ? t.GroupUid : t.Uid) == targetGroupUid)
                .GroupBy(t => t.Uid)
                .Select(t => t.First())
                .ToList();
            // When no listed status matches the key, the current status alone is used so its own
            // orders are still counted.
            if (!statuses.Any())
            {
                statuses.Add(input.CurrentStatus);
            }

            var statusMap = statuses.ToDictionary(t => t.Uid, t => t);
            var statusUids = new HashSet<long>(statusMap.Keys);
            var orders = (input.Orders ?? Enumerable.Empty<PendingOrderForTableDisplay>())
                .Where(t => t != null && statusUids.Contains(t.TableStatusUid))
                .ToList();
            // Payments with a positive order uid are summed per order; they are read only for
            // orders that have third-party coupon records.
            var paidAmountByOrderUid = (input.Payments ?? Enumerable.Empty<PendingOrderPaymentForTableDisplay>())
                .Where(t => t != null && t.PendingOrderUid > 0)
                .GroupBy(t => t.PendingOrderUid)
                .ToDictionary(t => t.Key, t => t.Sum(o => o.Amount));
            // Payments with no order uid but a table status uid are summed per table; they are
            // added only for tables in Payment state, once per table.
            var paidAmountByTableUid = (input.Payments ?? Enumerable.Empty<PendingOrderPaymentForTableDisplay>())
                .Where(t => t != null && t.PendingOrderUid <= 0 && t.TableStatusUid > 0)
                .GroupBy(t => t.TableStatusUid)
                .ToDictionary(t => t.Key, t => t.Sum(o => o.Amount));
            // Per order only the first coupon record's PaidAmount is kept, not a sum over records.
            var couponPaidAmountByOrderUid = (input.CouponInfos ?? Enumerable.Empty<PendingOrderCouponCostForTableDisplay>())
                .Where(t => t != null)
                .GroupBy(t => t.PendingOrderUid)
                .ToDictionary(t => t.Key, t => t.First().PaidAmount);
            var thirdCouponOrderUids = new HashSet<long>((input.ThirdCouponInfos ?? Enumerable.Empty<OrderThirdCouponInfo>())
                .Where(t => t != null)
                .Select(t => t.PendingOrderUid));

            var groupTickets = BuildGroupTickets(input.Tickets, targetGroupUid);
            var totalAmount = 0m;
            var paidAmount = 0m;
            var couponAmount = 0m;
            var couponUnpaidAmount = 0m;
            var finishedAmount = 0m;
            var chargedTableStatusUids = new HashSet<long>();
            // Tickets already covered by some order, held by reference so each is skipped once in
            // the final loop.
            var matchedTickets = new HashSet<Ticket>();

            foreach (var order in orders)
            {
                // Example: a Discharged order with TotalAmount 100 and ReceivedAmount 80 adds 80
                // here, and 80 to paid and finished below.
                totalAmount += GetDisplayAmount(order, statusMap);
                MarkMatchedTickets(order, groupTickets, matchedTickets);

                TableStatus status;
                // Every order passed the statusUids filter, so this lookup finds its status, which
                // the branches below reuse.
                if (statusMap.TryGetValue(order.TableStatusUid, out status) && status.Status == TableInStatus.Discharged)
                {
                    paidAmount += GetDisplayAmount(order, statusMap);
                    finishedAmount += GetDisplayAmount(order, statusMap);
                }

                decimal couponPaidAmount;
                if (couponPaidAmountByOrderUid.TryGetValue(order.Uid, out couponPaidAmount))
                {
                    if (status.Status == TableInStatus.Discharged)
                    {
                        // The coupon is added only when money was received, or when nothing was
                        // received and there was no discount; continuing the example, a 20 coupon
                        // brings total and paid to 100 while finished stays 80.
                        if (order.ReceivedAmount > 0 || (order.ReceivedAmount == 0 && order.Discount == 0))
                        {
                            totalAmount += couponPaidAmount;
                            paidAmount += couponPaidAmount;
                        }
                    }
                    else if (status.Status == TableInStatus.Paid)
                    {
                        paidAmount += couponPaidAmount;
                        couponAmount += couponPaidAmount;
                        couponUnpaidAmount += order.TotalAmount - couponPaidAmount;
                    }
                }
                else if (thirdCouponOrderUids.Contains(order.Uid))
                {
                    decimal thirdCouponPaidAmount;
                    if (paidAmountByOrderUid.TryGetValue(order.Uid, out thirdCouponPaidAmount))
                    {
                        if (status.Status == TableInStatus.Discharged)
                        {
                            if (order.ReceivedAmount > 0 || (order.ReceivedAmount == 0 && order.Discount == 0))
                            {
                                totalAmount += thirdCouponPaidAmount;
                                paidAmount += thirdCouponPaidAmount;
                            }
                        }
                        else if (status.Status == TableInStatus.Paid)
                        {
                            paidAmount += thirdCouponPaidAmount;
                            couponAmount += thirdCouponPaidAmount;
                            couponUnpaidAmount += order.TotalAmount - thirdCouponPaidAmount;
                        }
                    }
                }
                else if (status.Status == TableInStatus.Payment)
                {
                    decimal tablePaidAmount;
                    // Add returns false for a table already seen, so a table's payments count once
                    // even when several of its orders reach here.
                    if (chargedTableStatusUids.Add(order.TableStatusUid)
                        && paidAmountByTableUid.TryGetValue(order.TableStatusUid, out tablePaidAmount))
                    {
                        paidAmount += tablePaidAmount;
                    }
                }
            }

            // Group tickets not linked to any order add their full amount to both total and paid,
            // leaving unpaid unchanged.
            foreach (var ticket in groupTickets)
            {
                if (matchedTickets.Contains(ticket))
                {
                    continue;
                }
                totalAmount += ticket.TotalAmount;
                paidAmount += ticket.TotalAmount;
            }

            return new ChineseFoodTableGroupAmountResult
            {
                TotalAmount = totalAmount,
                PaidAmount = paidAmount,
                UnpaidAmount = totalAmount - paidAmount,
                CouponAmount = couponAmount,
                CouponUnpaidAmount = couponUnpaidAmount,
                FininshedTotalAmount = finishedAmount
            };
        }

        /// <summary>
        /// Keeps tickets whose TicketGroupUid equals the group key; a null list gives an empty one.
        /// </summary>
        private static IList<Ticket> BuildGroupTickets(IEnumerable<Ticket> tickets, long targetGroupUid)
        {
            return (tickets ?? Enumerable.Empty<Ticket>())
                .Where(t => t != null && t.TicketGroupUid == targetGroupUid)
                .ToList();
        }

        /// <summary>
        /// Marks every ticket whose hangOrderTempUids contains the order's Uid; a ticket matched by
        /// several orders is kept once by the set.
        /// </summary>
        private static void MarkMatchedTickets(PendingOrderForTableDisplay order, IEnumerable<Ticket> tickets, ISet<Ticket> matchedTickets)
        {
            if (order == null || tickets == null || matchedTickets == null)
            {
                return;
            }

            foreach (var ticket in tickets)
            {
                if (ticket == null || ticket.hangOrderTempUids == null)
                {
                    continue;
                }

                if (ticket.hangOrderTempUids.Contains(order.Uid))
                {
                    matchedTickets.Add(ticket);
                }
            }
        }

        /// <summary>
        /// Base amount of an order: for a Discharged table with a ReceivedAmount, the received
        /// amount decides; otherwise TotalAmount.
        /// </summary>
        private static decimal GetDisplayAmount(PendingOrderForTableDisplay order, IDictionary<long, TableStatus> statusMap)
        {
            if (order == null)
            {
                return 0;
            }
            TableStatus status;
            if (statusMap != null && statusMap.TryGetValue(order.TableStatusUid, out status)
                && status != null && status.Status == TableInStatus.Discharged
                && order.ReceivedAmount.HasValue)
            {
                // A positive received amount wins; zero received with zero discount gives 0; zero
                // received with a discount, or a negative amount, falls through to TotalAmount.
                if (order.ReceivedAmount.Value > 0)
                {
                    return order.ReceivedAmount.Value;
                }
                if (order.ReceivedAmount.Value == 0 && order.Discount == 0)
                {
                    return 0;
                }
            }
            return order.TotalAmount;
        }
    }
}
