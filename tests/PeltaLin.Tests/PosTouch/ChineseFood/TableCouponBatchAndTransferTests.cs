/*
 * Exercises CouponBatchTicketPolicy and the table transfer helpers. StampSettlement writes a
 * coupon batch's settled amount and payment uids onto its cart lines, and CreateCouponBatchTicket
 * later cuts that batch out into its own ticket. The first test builds a cart from two stamped
 * batches plus an ordinary line, then checks both the split ticket and what stays on the cart. The
 * second test appends a transfer record to each item's order batch and reads the source-table
 * suffix back through the display helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.ChineseFood
{
    using PeltaLin.Domain.Objects;

    /// <summary>
    /// A table's coupon batches split out of its cart for their own order (CouponBatchTicketPolicy), and a
    /// dish moved to another table showing where it came from (OrderBatchTableTransfer).
    /// </summary>
    public class TableCouponBatchAndTransferTests
    {
        /// <summary>
        /// Creates one scan-coupon line at 1 × 10 with a single coupon code. The batch uid is the
        /// key that CreateCouponBatchTicket and GetBatchUids group lines by.
        /// </summary>
        private static V_TicketItem BatchItem(long batchUid, string code)
        {
            return new V_TicketItem
            {
                Quantity = 1,
                Price = 10,
                AdditionalInfo = new PendingOrderItemAdditionalInfoExt
                {
                    UseCouponInfo = new UseCouponInfo { IsScanCouponItem = true, CouponBatchUid = batchUid, CouponCodes = new List<string> { code } }
                }
            };
        }

        [Fact]
        public void A_coupon_batch_leaves_the_cart_as_its_own_order_with_its_settled_amount_once_and_its_own_payments()
        {
            var first = new[] { BatchItem(5, "A-1"), BatchItem(5, "A-1") };
            var second = new[] { BatchItem(6, "B-1") };
            // Batch 5 is settled at 30 with payment uids 11, 0 and 11. The split ticket later
            // holds only payment 11, once: uid 0 matches no cart payment, and the repeat adds
            // nothing.
            CouponBatchTicketPolicy.StampSettlement(first, 30m, new long[] { 11, 0, 11 });
            CouponBatchTicketPolicy.StampSettlement(second, 20m, new long[] { 12 });
            var cart = new V_Ticket
            {
                Items = first.Concat(second).Concat(new[] { new V_TicketItem { Quantity = 2, Price = 8 } }).ToList(),
                Payments = new List<TicketPayment> { new TicketPayment { UId = 11 }, new TicketPayment { UId = 12 }, new TicketPayment { UId = 13 } },
                OrderTradeNo = "T-100",
                TotalBusiMoney = 66m,
                PaymentSnapshot = new PaymentSnapshot(1)
            };

            // Splits off batch 5 alone. Batch 6 and the plain 2 × 8 line are not part of it.
            var batch = CouponBatchTicketPolicy.CreateCouponBatchTicket(cart, 5);

            Assert.Equal(2, batch.Items.Count);
            Assert.Equal(30m, batch.TotalAmount);          // stamped on both lines, counted once
            Assert.Equal(30m, batch.UnpaidAmount);
            Assert.Equal(new long[] { 11 }, batch.Payments.Select(o => o.UId).ToArray());
            // The split ticket gets its own uid, so it is a separate order rather than a view of
            // the cart.
            Assert.NotEqual(cart.Uid, batch.Uid);
            Assert.Null(batch.OrderTradeNo);                 // the cart's payment in progress stays with the cart
            Assert.Null(batch.TotalBusiMoney);
            Assert.Null(batch.PaymentSnapshot);
            Assert.Equal("T-100", cart.OrderTradeNo);
            // The cart still lists both batches after the split, so CreateCouponBatchTicket copies
            // lines out and does not remove them. Uids come back in order of first appearance.
            Assert.Equal(new long[] { 5, 6 }, CouponBatchTicketPolicy.GetBatchUids(cart.Items).ToArray());
            // 30 for batch 5 plus 20 for batch 6 gives 50. Each batch is counted once, whatever
            // its number of lines, and the plain 16 line is left out.
            Assert.Equal(50m, CouponBatchTicketPolicy.GetCouponPendingAmount(cart.Items));
        }

        [Fact]
        public void A_dish_moved_to_another_table_shows_the_table_it_came_from_and_a_repeated_move_is_kept_once()
        {
            // The first item has no OrderBatch yet. The later Assert.All shows that Append gives
            // it one carrying the history.
            var items = new[] { new PendingOrderItem { ProductUid = 1 }, new PendingOrderItem { ProductUid = 2, OrderBatch = new OrderBatch { CreatedDateTime = new DateTime(2026, 1, 2) } } };
            var move = new TableTransferRecord { Uid = 7, FromTableUid = 100, FromTableName = " A1 ", ToTableUid = 200, ToTableName = "B2" };

            Assert.True(OrderBatchTableTransferHistoryHelper.Append(items, move));
            // Appending the same record again returns false and adds nothing.
            Assert.False(OrderBatchTableTransferHistoryHelper.Append(items, move));
            // A record with Uid 0 is refused outright.
            Assert.False(OrderBatchTableTransferHistoryHelper.Append(items, new TableTransferRecord { Uid = 0, FromTableName = "C3" }));

            Assert.All(items, o => Assert.Single(o.OrderBatch.TableTransferHistory));
            // The suffix is built from the trimmed FromTableName: " A1 " appears as A1.
            Assert.Equal("（由A1转入）", OrderBatchTableTransferDisplayHelper.GetDirectSourceSuffix(items[1].OrderBatch));
            // A batch with no transfer history gives an empty string, not null.
            Assert.Equal(string.Empty, OrderBatchTableTransferDisplayHelper.GetDirectSourceSuffix(new OrderBatch()));
        }
    }
}
