/*
 * Covers pure table-screen rules, each called directly on hand-built objects with no database. The
 * rules are: the minimum sell quantity counted across a table group, per-unit attribute prices
 * restored from a held line, appending dishes to linked tables that wait to be cleared, merging
 * table-level payments into a table's amount, and the decision for resuming an interrupted coupon
 * redemption. The tests share nothing, so each assertion follows only from its own inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using PeltaLin.Domain.Objects;

    /// <summary>
    /// Rules the table screens apply when dishes are ordered to a table, tables are linked (LorroDor) and a
    /// table's amounts or an interrupted coupon redemption are worked out.
    /// </summary>
    public class TableOrderRulesTests
    {
        /// <summary>
        /// Wraps items in an order that points at a table status uid. The counter matches orders to
        /// statuses through that uid.
        /// </summary>
        private static PendingOrderExtend Order(long tableStatusUid, params PendingOrderItem[] items)
        {
            return new PendingOrderExtend { Order = new PendingOrder { TableStatusUid = tableStatusUid }, Items = items };
        }

        [Fact]
        public void A_dishs_minimum_counts_what_the_tables_group_already_ordered()
        {
            // Group 1 holds tables 1 to 3. Table 4 carries the same product but belongs to group
            // 9.
            var statuses = new[]
            {
                new TableStatus { Uid = 1, GroupUid = 1, Status = TableInStatus.Ordered },
                new TableStatus { Uid = 2, GroupUid = 1, Status = TableInStatus.PartialPaid },
                new TableStatus { Uid = 3, GroupUid = 1, Status = TableInStatus.Paid },     // paid: its order no longer counts
                new TableStatus { Uid = 4, GroupUid = 9, Status = TableInStatus.Ordered },  // another group
            };
            var orders = new[]
            {
                Order(1, new PendingOrderItem { ProductUid = 77, Quantity = 2 }, new PendingOrderItem { ProductUid = 77, Quantity = 5, Del = true }),
                Order(2, new PendingOrderItem { ProductUid = 77, Quantity = 1 }, new PendingOrderItem { ProductUid = 78, Quantity = 4 }),
                Order(3, new PendingOrderItem { ProductUid = 77, Quantity = 10 }),
                Order(4, new PendingOrderItem { ProductUid = 77, Quantity = 10 }),
            };

            // Trace for product 77 in group 1: table 1 gives 2, since its deleted line of 5 is
            // skipped; table 2 gives 1, since product 78 is ignored; table 3 is Paid and table 4
            // is in group 9, so both are excluded. The total is 3.
            var ordered = MinSellQuantityPendingOrderCounter.GetOrderedQuantity(77, 1, statuses, orders);
            Assert.Equal(3m, ordered);

            // the first tap on a dish sold from 4 adds 4, unless the table already has it
            Assert.Equal(4m, MinSellQuantityRule.GetDefaultAddQuantity(4m, 0m, 0m));
            // With 3 already ordered, a first tap adds 1, which is 4 − 3 and brings the group up
            // to the minimum of 4.
            Assert.Equal(1m, MinSellQuantityRule.GetDefaultAddQuantity(4m, 0m, ordered));
            string msg;
            // 2 is below the 2.5 minimum, so the check fails. The message names the product and
            // the minimum.
            Assert.False(MinSellQuantityRule.ValidateQuantity(2.5m, 2m, "Dumplings", false, out msg));
            Assert.Equal("【Dumplings】的起售量为2.5", msg);
            Assert.True(MinSellQuantityRule.ValidateQuantity(2.5m, 2m, "Dumplings", true, out msg)); // a return is not held to it
        }

        [Fact]
        public void A_held_dish_of_three_brings_its_attribute_prices_back_per_unit()
        {
            // held as the till holds it: the line's attribute subtotals, 3 x 2.00 and 3 x 1.50 after discount
            var held = new PendingOrderItem { ProductUid = 77, Quantity = 3, SellPrice = 10, ProductAttributeSubtotal = 6m, DiscountedProductAttributeSubtotal = 4.5m };

            // Two separate converters, the PosTouch view-model one and the domain service one,
            // must give the same per-unit results.
            var restored = global::PosTouch.ViewModels.PendingOrderDataTransfer.ConvertPendingOrderItemToVTicketItem(held, new Product { uId = 77 });
            var atTable = new PeltaLin.Domain.Services.Implementations.PendingOrderServices().ConvertPendingOrderItemToVTicketItem(held, new Product { uId = 77 });

            // Each subtotal is divided by the quantity of 3: 6 / 3 = 2 and 4.5 / 3 = 1.5.
            Assert.Equal(new decimal?[] { 2m, 1.5m }, new[] { restored.AdditionalPrice, restored.DiscountedAdditionalPrice });
            Assert.Equal(new decimal?[] { 2m, 1.5m }, new[] { atTable.AdditionalPrice, atTable.DiscountedAdditionalPrice });
        }

        [Fact]
        public void Linked_tables_waiting_to_be_cleared_take_new_dishes_as_a_copy_of_the_occupied_table()
        {
            // Three tables share mark M1, all waiting to be cleared. Table 6 is the second table
            // of group 5.
            var linked = new[]
            {
                new TableStatus { Uid = 5, GroupUid = 5, MarkNo = "M1", Status = TableInStatus.ToBeCleared },
                new TableStatus { Uid = 6, GroupUid = 5, MarkNo = "M1", Status = TableInStatus.ToBeCleared },
                new TableStatus { Uid = 7, GroupUid = 7, MarkNo = "M1", Status = TableInStatus.ToBeCleared },
            };
            // The ToBeCleared path is taken only when every table under the mark waits to be
            // cleared. One Ordered table under M1 turns it off.
            Assert.True(LorroDorToBeClearedAppendHelper.ShouldUseToBeClearedActions(linked));
            Assert.False(LorroDorToBeClearedAppendHelper.ShouldUseToBeClearedActions(linked.Concat(new[] { new TableStatus { Uid = 8, GroupUid = 8, MarkNo = "M1", Status = TableInStatus.Ordered } })));
            // A lone table with no mark or group is not linked, so the path is not used even
            // though its status is ToBeCleared.
            Assert.False(LorroDorToBeClearedAppendHelper.ShouldUseToBeClearedActions(new[] { new TableStatus { Uid = 9, Status = TableInStatus.ToBeCleared } })); // not linked

            // Picks the group heads 5 and 7 and leaves out table 6, the second table of group 5.
            Assert.Equal(new long[] { 5, 7 }, LorroDorToBeClearedAppendHelper.GetMainTableStatuses(linked).Select(o => o.Uid));
            // The main groups of the linked set come first (5 and 7), followed by the given
            // status's own group 9.
            Assert.Equal(new long[] { 5, 7, 9 }, LorroDorToBeClearedAppendHelper.GetTicketGroupUidsForLookup(new TableStatus { Uid = 9, GroupUid = 9, MarkNo = "M1" }, linked));

            var old = new TableStatus { Uid = 6, GroupUid = 5, MarkNo = "M1", TableUid = 12, RegionUid = 1, PeopleCount = 4, OpenTableCashierUid = 0, Status = TableInStatus.ToBeCleared };
            var now = new DateTime(2024, 5, 1, 20, 0, 0);
            // The new uid 60, pending order 600 and cashier 3 come from the arguments. The group,
            // mark, table and people count come from the old status, and the creation time comes
            // from now.
            var copy = LorroDorToBeClearedAppendHelper.BuildAppendTableStatus(old, 60, 600, 3, 1, now, "加菜");
            Assert.Equal(TableInStatus.Ordered, copy.Status); // the table is in use again
            Assert.Equal(60, copy.Uid);
            Assert.Equal(600, copy.PendingOrderUid);
            Assert.Equal(5, copy.GroupUid);
            Assert.Equal("M1", copy.MarkNo);
            Assert.Equal(12, copy.TableUid);
            Assert.Equal(4, copy.PeopleCount);
            Assert.Equal(3, copy.OpenTableCashierUid); // no opener recorded: the cashier adding the dishes
            Assert.Equal(now, copy.CreatedDateTime);
            // A null old status is rejected with ArgumentNullException before any field is read.
            Assert.Throws<ArgumentNullException>(() => LorroDorToBeClearedAppendHelper.BuildAppendTableStatus(null, 60, 600, 3, 1, now, ""));
        }

        [Fact]
        public void A_tables_amount_adds_the_payments_made_on_the_table_without_an_order_once_each()
        {
            var orderPayments = new[] { new PendingOrderPaymentForTableDisplay { Uid = 1, PendingOrderUid = 10, Amount = 30m } };
            var tablePayments = new[]
            {
                new PendingOrderPayment { Uid = 2, PendingOrderUid = 0, TableStatusUid = 100, Amount = 50m },
                new PendingOrderPayment { Uid = 2, PendingOrderUid = 0, TableStatusUid = 100, Amount = 50m }, // read twice
                new PendingOrderPayment { Uid = 3, PendingOrderUid = 10, TableStatusUid = 100, Amount = 30m }, // already counted with its order
            };

            // Trace: order payment 1 (30) is kept. Table payment 2 appears twice but is added
            // once. Payment 3 already belongs to order 10, so it is skipped. The total is 30 + 50
            // = 80.
            var payments = ChineseFoodAmountPaymentBuilder.BuildForAmountDisplay(orderPayments, tablePayments);

            Assert.Equal(new long[] { 1, 2 }, payments.Select(o => o.Uid));
            Assert.Equal(80m, payments.Sum(o => o.Amount));
            // The added table payment keeps its TableStatusUid, so the display knows which table
            // it was paid on.
            Assert.Equal(100, payments[1].TableStatusUid);
            // Null for both inputs gives an empty list, not null.
            Assert.Empty(ChineseFoodAmountPaymentBuilder.BuildForAmountDisplay(null, null));
        }

        [Fact]
        public void An_interrupted_coupon_redemption_goes_back_to_its_table_by_the_tables_state()
        {
            var record = new CouponConsumeRecovery { TableUid = 12, OriginalTableStatusUid = 100 };

            // With no current table status, the original status must be created again.
            Assert.Equal(CouponRecoveryDecision.CreateOriginalTableStatus, CouponRecoveryDecisionPolicy.Decide(record, null, false));
            // Status 100 on table 12 is now Normal, so the table was freed and the original status
            // is created again.
            Assert.Equal(CouponRecoveryDecision.CreateOriginalTableStatus, CouponRecoveryDecisionPolicy.Decide(record, new TableStatus { Uid = 100, TableUid = 12, Status = TableInStatus.Normal }, false));
            // The same status 100 is still Ordered, so the redemption goes back onto it.
            Assert.Equal(CouponRecoveryDecision.UseCurrentStatus, CouponRecoveryDecisionPolicy.Decide(record, new TableStatus { Uid = 100, TableUid = 12, Status = TableInStatus.Ordered }, false));
            // Table 12 now has a different order, status 101. Appending to it needs the cashier's
            // confirmation, and ShouldProceed allows it only when that confirmation is given.
            var newer = CouponRecoveryDecisionPolicy.Decide(record, new TableStatus { Uid = 101, TableUid = 12, Status = TableInStatus.Ordered }, false);
            Assert.Equal(CouponRecoveryDecision.NeedConfirmAppendToNewOrder, newer);
            Assert.False(CouponRecoveryDecisionPolicy.ShouldProceed(newer, false));
            Assert.True(CouponRecoveryDecisionPolicy.ShouldProceed(newer, true));
            // With the last argument true, the result is AlreadyCompleted whatever the table
            // shows.
            Assert.Equal(CouponRecoveryDecision.AlreadyCompleted, CouponRecoveryDecisionPolicy.Decide(record, new TableStatus { Uid = 101, TableUid = 12 }, true));
            // Status 100 now sits on table 13, not the recorded table 12, so the original table is
            // invalid.
            Assert.Equal(CouponRecoveryDecision.InvalidOriginalTable, CouponRecoveryDecisionPolicy.Decide(record, new TableStatus { Uid = 100, TableUid = 13, Status = TableInStatus.Ordered }, false));
        }
    }
}
