/*
 * These tests cover the ticket refund paths: voiding through TicketReverseContext, partial refunds
 * through TicketPartialRefundContext, and the checks DefaultReturnPartialProductCondition and
 * PaymentMethodRefundCondition. Each test builds the request and the server's validation answer
 * (aliased V) by hand. It then asserts which payments are left for the till to refund, how much is
 * still owed, and which inputs are refused. Only the last test starts a till and writes to the
 * cashier database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.TicketModule.Models;
using Xunit;
using V = PeltaLin.Domain.Objects.ValidateTicketResponseModel;

namespace PeltaLin.Tests.Modules.Selling
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, so these tests share the domain
    /// database with the other classes in the collection without racing them.
    /// </summary>
    [Collection("Domain database")]
    public class TicketRefundTests
    {
        [Fact]
        public void Voiding_a_ticket_refunds_at_the_till_what_the_server_leaves_and_splits_the_deposit_line()
        {
            // The ticket has one cash payment of 30 with UId 5. The validation's list for code 1
            // says 25 of it remains.
            var request = new TicketReverseServiceRequestModel
            {
                TicketSource = new Ticket { UId = 77 },
                TicketPaymentsSource = new[] { new TicketPayment { UId = 5, TicketUId = 77, PayMethod = "cash", PayMethodCode = 1, Amount = 30m } }
            };
            var validation = new V
            {
                refundInfos = new V.RefundInfos
                {
                    refundPayments = new List<V.RefundPayment>
                    {
                        new V.RefundPayment { payMethodCode = 1, remainedAmount = 25m }, // 5 of 30 refunded before
                        new V.RefundPayment { payMethodCode = 3, remainedAmount = 40m, serverRefund = true },
                        new V.RefundPayment { payMethodCode = 54, remainedAmount = 50m }, // deposit: its own payments
                    },
                    RefundAppointPayments = new List<V.RefundAppointPayment>
                    {
                        new V.RefundAppointPayment { payMethodCode = 60, remainedAmount = 20m },
                        new V.RefundAppointPayment { payMethodCode = 61, remainedAmount = 30m, serverRefund = true },
                    }
                }
            };

            var payments = new TicketReverseContext(request, validation).NeedClentRefundPayments;

            Assert.Equal(new[] { (1, 25m, 5L, 77L), (60, 20m, 0L, 77L) },
                payments.Select(p => (p.PayMethodCode.Value, p.Amount, p.UId, p.TicketUId)));
        }

        [Fact]
        public void A_till_refund_keeps_the_device_record_of_the_ticket_payment_and_the_server_pay_code()
        {
            // Assert.Same below compares references, so the refund must carry over this very
            // object.
            var record = new PayDeviceResult();
            var payments = new[] { new TicketPayment { UId = 5, TicketUId = 77, PayMethod = "card", PayMethodCode = 3, Amount = 30m, PayDeviceResult = record } };
            // Code 7 is not among the ticket's payments, yet both contexts still return it after
            // code 3.
            var validation = new V
            {
                refundInfos = new V.RefundInfos
                {
                    refundPayments = new List<V.RefundPayment>
                    {
                        new V.RefundPayment { payMethodCode = 3, remainedAmount = 30m }, // no localPayHistory
                        new V.RefundPayment { payMethodCode = 7, remainedAmount = 5m },  // not among the ticket's payments
                    }
                }
            };

            // The void request names its payments TicketPaymentsSource, while the refund request
            // below names them TicketSourcePayments. Both get the same array and the same
            // validation.
            var voided = new TicketReverseContext(new TicketReverseServiceRequestModel { TicketSource = new Ticket { UId = 77 }, TicketPaymentsSource = payments }, validation).NeedClentRefundPayments;
            var refunded = new TicketOrderRefundContext(new TicketRefundServiceRequestModel { TicketSource = new Ticket { UId = 77 }, TicketSourcePayments = payments }, validation).NeedClentRefundPayments;

            foreach (var p in new[] { voided, refunded })
            {
                // The order follows the validation's refund list, not the ticket's payments.
                Assert.Equal(new int?[] { 3, 7 }, p.Select(o => o.PayMethodCode));
                Assert.Same(record, p.First().PayDeviceResult);
            }
        }

        [Fact]
        public void Voiding_without_the_server_validation_is_refused()
        {
            // A null validation is rejected in the constructor, before any payment is worked out.
            Assert.Throws<ArgumentNullException>(() => new TicketReverseContext(new TicketReverseServiceRequestModel(), null));
        }

        [Fact]
        public void Partial_refund_owes_the_returned_total_less_what_is_booked_and_splits_the_deposit_line()
        {
            // 70 is owed in all, and no payment is booked yet.
            var request = new TicketRefundServiceRequestModel { RefundTotalAmount = 70m, Payments = new List<TicketPayment>() };
            var returned = new[] { new ReturnProductInfo(new TicketItem(), 1, 2m, 70m, false) };
            var validation = new V
            {
                refundInfos = new V.RefundInfos
                {
                    refundPayments = new List<V.RefundPayment>
                    {
                        new V.RefundPayment { payMethodCode = 1, payMethodName = "cash", remainedAmount = 30m },
                        new V.RefundPayment { payMethodCode = 54, remainedAmount = 50m },
                    },
                    RefundAppointPayments = new List<V.RefundAppointPayment>
                    {
                        new V.RefundAppointPayment { payMethodCode = 60, remainedAmount = 20m, serverRefund = true },
                        new V.RefundAppointPayment { payMethodCode = 60, remainedAmount = 30m },
                    }
                }
            };

            var context = new TicketPartialRefundContext(request, returned, validation);
            Assert.Equal(new[] { (1, 30m), (60, 20m), (60, 30m) }, context.RefundablePayments.Select(p => (p.PaymentCode, p.RefundableAmount)));

            var cash = context.RefundablePayments.First();
            context.MakeAsPendingRefundPayment(cash, 30m);
            // 70 owed less 30 pending leaves 40.
            Assert.Equal(40m, context.NeedRefundAmount);
            context.MakeAsPendingRefundPayment(context.RefundablePayments.Last(), 50m); // more than owed: nothing is owed
            // 40 less 50 would be -10, but the amount owed stops at 0.
            Assert.Equal(0m, context.NeedRefundAmount);
            // A negative amount is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => context.MakeAsPendingRefundPayment(cash, -1m));

            // Reset drops every pending payment, so the full 70 is owed again.
            context.Reset();
            Assert.Equal(70m, context.NeedRefundAmount);
            Assert.Empty(context.PendingRefundPayments);
        }

        [Fact]
        public void A_deposit_paid_with_mixed_methods_is_not_refunded_partially()
        {
            // The deposit was paid under two different codes, 60 and 61, so the constructor
            // throws.
            var validation = new V
            {
                refundInfos = new V.RefundInfos
                {
                    RefundAppointPayments = new List<V.RefundAppointPayment>
                    {
                        new V.RefundAppointPayment { payMethodCode = 60 },
                        new V.RefundAppointPayment { payMethodCode = 61 },
                    }
                }
            };

            Assert.Throws<ArgumentException>(() => new TicketPartialRefundContext(new TicketRefundServiceRequestModel(),
                new[] { new ReturnProductInfo(new TicketItem(), 1, 1m, 10m, false) }, validation));
        }

        [Fact]
        public void A_partial_return_refuses_point_paid_lines_and_a_seat_fee_alone()
        {
            var dish = new TicketItem { ProductUId = 1 };
            var seatFee = new TicketItem { ProductUId = 88881238886947888L };
            // DiscountTypes is a JSON array string. A line that lists POINT_TO_DEDUCTION in it may
            // not be returned on its own.
            var pointPaid = new TicketItem { ProductUId = 2, DiscountTypes = "[\"NORMAL\",\"POINT_TO_DEDUCTION\"]" };
            var all = new[] { dish, seatFee, pointPaid };
            var rule = new DefaultReturnPartialProductCondition();
            // Only the item and the quantity vary; the other arguments stay fixed for every
            // return.
            ReturnProductInfo Return(TicketItem item, decimal quantity) => new ReturnProductInfo(item, 1, quantity, 10m, false);

            Assert.False(rule.Check(all, new[] { Return(pointPaid, 1m) }, out string msg));
            // A refusal always comes with a message for the cashier.
            Assert.NotEmpty(msg);
            // A zero-quantity dish line does not count as a return, so the seat fee is left alone
            // and the check fails.
            Assert.False(rule.Check(all, new[] { Return(seatFee, 1m), Return(dish, 0m) }, out msg));
            Assert.True(rule.Check(all, new[] { Return(seatFee, 1m), Return(dish, 1m) }, out msg));
        }

        [Fact]
        public void Cancelling_a_ticket_paid_with_a_configured_third_party_drive_method_is_allowed_and_returning_it_is_not()
        {
            // The cashier database this test writes to exists only while the till is started.
            using (new PeltaLin.Tests.PosTouch.TillStart())
            {
                using (var connection = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.Cashier))
                {
                    // This enables pay method code -3222 for user 1, the same code as the ticket
                    // payment below.
                    connection.ExecuteNonQuery("INSERT INTO newThirdPartyDrivePayConfig (userId, paymethod, paymethodCode, enable) VALUES (1, 'drive', -3222, 1)");
                }
                var request = new TicketRefundServiceRequestModel
                {
                    Mode = TicketRefundServiceMode.CancelTicket,
                    TicketSource = new Ticket { UId = 77 },
                    TicketSourceUid = 77,
                    TicketSourceItems = new[] { new TicketItem { UId = 1, TicketUId = 77 } },
                    TicketSourcePayments = new[] { new TicketPayment { UId = 5, TicketUId = 77, PayMethod = "drive", PayMethodCode = -3222, Amount = 30m } }
                };

                // The message is passed as the failure text, so a refusal shows its reason.
                Assert.True(new PaymentMethodRefundCondition().Check(request, out string msg), msg);
                // Only the mode changes; the same request and payment are refused when voiding.
                request.Mode = TicketRefundServiceMode.Void;
                Assert.False(new PaymentMethodRefundCondition().Check(request, out msg));
            }
        }
    }
}
