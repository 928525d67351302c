/*
 * Checks domain rules on their own objects: splitting a scale's weight barcode by its format,
 * balances before a card refund, and a guider's padded receipt line. It also covers which table
 * actions the table auth helper accepts, the online-payment sync policy and a manual order step
 * after the automatic run. The rest check voucher discount rows, timed-product billing, coupon
 * refund states, RFID EPC checks and a dish status label. Only the manual-step test starts
 * background work; it maps its own IProductOrderExecutor into InstanceFactory and removes the map
 * in finally.
 */
using System;
using System.Linq;
using System.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations.Coupon;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    /// <summary>
    /// Rules of the Domain joined to the build: a scale's weight barcode read by its format, a
    /// guider's line on a receipt padded by print columns, the table actions a cashier may be
    /// asked to authorise, and what an online (H5) payment sync does without a logged-in cashier.
    /// </summary>
    public class DomainRulesTests
    {
        [Fact]
        public void A_weight_barcode_gives_its_product_code_weight_and_amount_by_the_scale_format()
        {
            var rule = new ProductWeightBarcodeRule();
            // product code (F/W), weight in kg with 3 decimals (N), amount with 2 (E)
            rule.InitRule("FFWWWWWNN.NNNEEEE.EE");

            BarcodeInfo info;
            // The 18 digits split as the format's 2 F, 5 W, 5 N and 6 E characters, the dots
            // taking no digit. So 21 and 12345 form the product code 2112345, 01250 with three
            // decimals is 1.25 kg, and 001575 with two is 15.75.
            Assert.True(rule.TryParse("211234501250001575", out info));
            Assert.Equal("2112345", info.Barcode);
            Assert.Equal(BarcodeMode.WeightProductBarcode, info.BarcodeMode);
            Assert.Equal(1.25m, info.WeightOrQuantity);
            Assert.Equal(15.75m, info.Amount);

            // a plain product barcode of another length is not read as a weighed one
            Assert.False(rule.TryParse("6901234567892", out info));
            // A 13-digit code does not fit the 18-character format, and a failed parse leaves info
            // null.
            Assert.Null(info);
        }

        [Fact]
        public void A_scale_format_without_decimal_points_ending_in_its_amount_reads_by_the_default_precisions()
        {
            var rule = new ProductWeightBarcodeRule();
            rule.InitRule("FFWWWWWNNNNNEEEEEE");

            BarcodeInfo info;
            // With no dots the same digits give the same values, the weight read with three
            // decimals and the amount with two.
            Assert.True(rule.TryParse("211234501250001575", out info));
            Assert.Equal(1.25m, info.WeightOrQuantity);
            Assert.Equal(15.75m, info.Amount);
        }

        [Fact]
        public void A_refunds_card_balance_log_gives_the_balances_before_as_after_less_the_money_returned()
        {
            var refund = new CustomerBalanceUsedLog { operateType = 2, usedMoney = 30m, usedGiftMoney = 10m, afterUsedMoney = 80m, afterUsedGiftMoney = 25m };
            // The expected before balances are the after balances less the used amounts: 80 less
            // 30 is 50 and 25 less 10 is 15; the third, 35, is 50 less 15.
            Assert.Equal(new[] { 50m, 15m, 35m }, new[] { refund.beforeUsedMoney, refund.beforeUsedGiftMoney, refund.beforeCustomerMoney });
        }

        [Fact]
        public void A_guiders_receipt_line_pads_the_name_counting_chinese_characters_as_two_columns()
        {
            var guider = new TicketItemGuider { Name = "张三", JobNumber = "007", Tel = "138", LeftSpace = 12 };
            // The name counts as 4 columns and /007 as 4, so with LeftSpace 12 four spaces pad it
            // to 12 before the phone; with LeftSpace 0 the line still keeps two spaces.
            Assert.Equal("张三/007    138", guider.JobNumberAndNamePhoneTxt);

            guider.LeftSpace = 0;
            Assert.Equal("张三/007  138", guider.JobNumberAndNamePhoneTxt);
        }

        [Fact]
        public void The_stores_receipt_address_keeps_a_city_whose_street_is_named_after_a_municipality()
        {
            // the parse behind Owner.Address, which receipts print as the store's address
            Assert.Equal("苏州市北京路1号", ChineseAddress.Parse("苏州市北京路1号").ToAddressString(false));
            Assert.Equal("上海市浦东新区世纪大道1号", ChineseAddress.Parse("上海市浦东新区世纪大道1号").ToAddressString(false));
        }

        [Fact]
        public void Only_the_table_actions_can_be_checked_by_the_table_auth_helper()
        {
            // Six auth keys are listed, and CreateVerify rejects a key outside them, such as the
            // ticket discount, with an ArgumentException.
            Assert.Equal(6, ChineseFoodTableActionAuthHelper.GetAllAuthKeys().Count());
            Assert.Throws<ArgumentException>(() => ChineseFoodTableActionAuthHelper.CreateVerify(CashierAuthKey.TICKETDISCOUNT));
            Assert.NotNull(ChineseFoodTableActionAuthHelper.CreateOpenTableVerify());
        }

        [Fact]
        public void An_online_paid_order_waits_for_a_cashier_and_is_never_written_twice()
        {
            // Two true inputs give SkipExistingTicket, and two false inputs give
            // StoreUntilCashierLogin.
            Assert.Equal(PeltalinH5PaySyncAction.SkipExistingTicket, PeltalinH5PaySyncPolicy.Evaluate(true, true));
            var waiting = PeltalinH5PaySyncPolicy.Evaluate(false, false);
            Assert.Equal(PeltalinH5PaySyncAction.StoreUntilCashierLogin, waiting);
            bool fetched = false;
            // For a waiting order, ResolveFilterResult returns false without calling the delegate;
            // for Evaluate(false, true), it returns what the delegate returns.
            Assert.False(PeltalinH5PaySyncPolicy.ResolveFilterResult(waiting, () => fetched = true));
            Assert.False(fetched);
            Assert.True(PeltalinH5PaySyncPolicy.ResolveFilterResult(PeltalinH5PaySyncPolicy.Evaluate(false, true), () => true));
        }
    

        [Fact]
        public void A_manual_step_runs_on_an_order_whose_automatic_run_has_finished()
        {
            var executor = new OrderExecutor();
            // Replaces any existing map so the processor gets this executor; the finally removes
            // it so later tests resolve their own.
            InstanceFactory.Current.MapDelegateIfExitReplace<IProductOrderExecutor>(() => executor);
            try
            {
                var processor = new ProductOrderProcessor();
                processor.Add("W1");
                processor.Start();
                // The processor's automatic run must reach AutoPerform first, within five seconds.
                Assert.True(executor.AutoRun.Wait(5000));

                ProductOrderStepResult result = null;
                // The manual step is retried up to 50 times, 20 ms apart, for about a second in
                // all, in case the processor has not finished the automatic run when AutoPerform
                // returns. The message of the last result explains a failure.
                for (int i = 0; i < 50 && (result == null || !result.IsSuccess); i++)
                {
                    Thread.Sleep(20);
                    result = processor.ManualPerformStep(new ProductOrderStep { WebOrderNo = "W1" });
                }
                Assert.True(result.IsSuccess, result.Message);
            }
            finally
            {
                InstanceFactory.Current.RemoveMap<IProductOrderExecutor>(null);
            }
        }

        private class OrderExecutor : IProductOrderExecutor
        {
            public readonly ManualResetEventSlim AutoRun = new ManualResetEventSlim();

            public ProductOrderStepResult AutoPerform(string webOrderNo)
            {
                AutoRun.Set();
                return new ProductOrderStepResult { IsSuccess = true };
            }

            public ProductOrderStepResult ManualPerformStep(ProductOrderStep productOrderStep) => new ProductOrderStepResult { IsSuccess = true };

            public string GetProcessingOrderNo() => null;
        }

        [Fact]
        public void A_voucher_without_goods_still_gives_its_discount_row()
        {
            // discountInfo holds one voucher of 5 with no goods list.
            var discount = new PaymentDiscount { type = "voucher_info", discountInfo = "[{\"id\":\"V1\",\"discountAmount\":5}]" };

            // With no products passed, the voucher still yields one row carrying its 5 and an
            // empty product list.
            var row = discount.GetPaymentDiscounts(null).Single();
            Assert.Equal(5m, row.discountAmount);
            Assert.Empty(row.Products);
        }

        [Fact]
        public void A_timed_product_with_a_minimum_charge_bills_the_minimums_portions_and_its_whole_overage()
        {
            // minimum 20 for the first 60 minutes, 10 a 30-minute portion, 40 free minutes
            var product = new V_TimingProduct(1, 30, 60, 20m, 40, 10m);
            // taken at reception: the portions the minimum charge buys
            Assert.Equal(2m, product.getCopiesByTakeOrder());
            // 200 minutes: 2 portions of minimum, the 140 over are 4 portions and 20 minutes within the free 40
            Assert.Equal(6m, product.getCopies4FormatedTime(200));
            // getCopies on the same minutes gives the same 6 portions.
            Assert.Equal(product.getCopies(200), product.getCopies4FormatedTime(200));
        }

        [Fact]
        public void A_coupon_batch_is_refunded_on_the_platform_only_when_none_of_its_codes_is_active_there()
        {
            var detail = new CouponConsumeRecoveryDetail
            {
                CouponCodesResolved = true,
                CouponCodes = { "AB-1" },
                ThirdCoupons = { new OrderThirdCouponInfo() }
            };
            // codes compare ignoring case
            Assert.Equal(CouponRecoveryPlatformState.NotRefunded, CouponRecoveryPlatformStatePolicy.Evaluate(detail, true, new[] { "ab-1", "X" }));
            // The code AB-1 matches ab-1 on the platform list, so the batch is not refunded; with
            // only X listed, none of its codes is active and it counts as refunded.
            Assert.Equal(CouponRecoveryPlatformState.AlreadyRefunded, CouponRecoveryPlatformStatePolicy.Evaluate(detail, true, new[] { "X" }));
            // a failed query tells nothing; a promotion batch gone with external coupons left is its own state
            Assert.Equal(CouponRecoveryPlatformState.Unknown, CouponRecoveryPlatformStatePolicy.Evaluate(detail, false, new string[0]));
            Assert.Equal(CouponRecoveryPlatformState.ExternalCouponsRemaining, CouponRecoveryPromotionPlatformStatePolicy.Evaluate(true, false, true));
        }
    

        [Fact]
        public void A_printed_rfid_tag_is_refused_when_its_epc_is_not_the_expected_one_or_repeats_in_the_batch()
        {
            var validator = new RfidPrintValidator();
            var batch = new RfidPrintBatchContext();
            var options = new RfidPrintValidationOptions { ExpectedEpc = "e2 00 1a" };

            // The read EPC is trimmed of its spaces and line break and upper-cased; it then
            // matches the expected e2 00 1a once that is compared without spaces or case.
            var ok = validator.ValidateAndBind(RfidPrintResult.Successful(" E2001A\r\n"), options, batch, null);
            Assert.Equal(RfidPrintResultState.Success, ok.State);
            Assert.Equal("E2001A", ok.ActualEpc);

            // the same tag read again in this batch: a misread neighbour, not a new label
            var again = validator.ValidateAndBind(RfidPrintResult.Successful("E2001A"), new RfidPrintValidationOptions(), batch, null);
            // The batch remembers E2001A from the first read, so the same EPC fails as a duplicate
            // even with no expected EPC set.
            Assert.Equal(RfidPrintFailureStage.EpcDuplicate, again.FailureStage);

            var other = validator.ValidateAndBind(RfidPrintResult.Successful("E2001B"), options, new RfidPrintBatchContext(), null);
            Assert.Equal(RfidPrintFailureStage.EpcMismatch, other.FailureStage);
            // A fresh batch rules out a duplicate, so only the EPC differs from the expected one:
            // a mismatch, reported as a definite failure.
            Assert.Equal(RfidPrintResultState.DefiniteFailure, other.State);
        }

        [Fact]
        public void A_reprinted_dish_has_a_status_label()
        {
            // SwitchDishesStatusName must give RePrint the label this string holds.
            Assert.Equal("重印", DishesStatusUtil.SwitchDishesStatusName(DishesStatus.RePrint));
        }
    }
}
