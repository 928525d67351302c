/*
 * Tests the rules PosTouch's member screens add on top of their services. Recorder, a RealProxy,
 * stands in for a service interface: it sends every call to a delegate that can record the
 * arguments, fill out-parameter slots and return a result. The constructor maps a recording
 * IAppointmentServices and makes WaitingWorkerThread run its work at once. Other facts map their
 * own recorders and remove them in finally blocks. Dispose undoes the shared setup and puts back
 * the industry version it saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using global::PosTouch;
    using global::PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;
    using global::PosTouch.ViewModels.Customers;
    using global::PosTouch.ViewModels.Customers.RechargeCard;
    using global::PosTouch.ViewModels.CustomerDisplay;
    using global::PosTouch.ViewModels.ShoppingCard;
    using global::PosTouch.ViewModels.CardDevices;
    using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;

    /// <summary>
    /// The rules PosTouch's member screens add, through their own code: the booking list's date range and edition
    /// filter (the mother-and-baby AppointmentViewModel, over a store booking service that records what it is asked),
    /// the recharge card payment (RechargePayment), the service-record pages of a pet member, a pet's age, the
    /// customer display's advertisements and the member panel's detail.
    /// </summary>
    [Collection("Domain database")]
    public class MemberScreenRulesTests : IDisposable
    {
        /// <summary>
        /// Captured when the instance is made, so Dispose can restore the edition a test changes.
        /// </summary>
        private readonly IndustryVersion industryBefore = PosClientContext.IndustryVersion;
        /// <summary>
        /// The argument array of each booking query, in call order.
        /// </summary>
        private readonly List<object[]> queries = new List<object[]>();
        /// <summary>
        /// What the recording booking service returns; while null, the service returns null.
        /// </summary>
        private List<AppointmentModel> bookings;

        public MemberScreenRulesTests()
        {
            // The work runs straight away on the test thread, so a search has finished when it
            // returns and no wait window is shown.
            WaitingWorkerThread.LockFunc = (title, message, action, timeout, closeButton, waitPicture) => action();
            // Slot 3 is handed back as an out value through the ReturnMessage, and a copy of
            // bookings is returned so the screen never changes the test's list.
            var services = new Recorder<IAppointmentServices>((name, args) =>
            {
                queries.Add(args);
                args[3] = "";
                return bookings == null ? null : new List<AppointmentModel>(bookings);
            });
            // Replaces any mapping that already exists; Dispose removes it.
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IAppointmentServices)services.GetTransparentProxy());
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IAppointmentServices>(null);
            WaitingWorkerThread.LockFunc = null;
            PosClientContext.IndustryVersion = industryBefore;
        }

        [Fact]
        public void BookingList_AsksForTodayAndTheWeekAfter_AndKeepsTheShownBookingsWhenNothingIsFound()
        {
            PosClientContext.IndustryVersion = IndustryVersion.MotherAndBaby;
            bookings = new List<AppointmentModel> { new AppointmentModel { uid = 1 }, new AppointmentModel { uid = 2 } };
            var list = new AppointmentViewModel { SearchKey = "Ann" };

            Assert.True(list.Search());
            // With no range given, the query covers today up to seven days on, and the search key
            // is the third argument.
            Assert.Equal(DateTime.Today, queries[0][0]);
            Assert.Equal(DateTime.Today.AddDays(7), queries[0][1]);
            Assert.Equal("Ann", queries[0][2]);
            Assert.Equal(2, list.Appointments.Count);

            bookings = new List<AppointmentModel>();
            // An empty result for an explicit range makes Search return false and keep the rows
            // shown, with a not-found message.
            Assert.False(list.Search(true, false, new DateTime(2026, 3, 1), new DateTime(2026, 3, 2)));
            Assert.Equal(new DateTime(2026, 3, 1), queries[1][0]);
            Assert.Equal(2, list.Appointments.Count);              // the bookings shown stay
            Assert.Equal("没有找到对应信息!", list.Message);

            Assert.True(list.Search(true, true));                   // on the first load an empty week is shown
            Assert.Empty(list.Appointments);
        }

        [Fact]
        public void OrnamentalGardenerEdition_ListsOnlyBookingsWithoutABookingType()
        {
            PosClientContext.IndustryVersion = IndustryVersion.OrnamentalGardener;
            // Only the booking whose appointmentType is left unset, uid 1, passes this edition's
            // filter.
            bookings = new List<AppointmentModel> { new AppointmentModel { uid = 1 }, new AppointmentModel { uid = 2, appointmentType = 5 } };
            var list = new AppointmentViewModel();

            Assert.True(list.Search());
            Assert.Equal(new long?[] { 1 }, list.Appointments.Select(o => o.uid));

            bookings = new List<AppointmentModel> { new AppointmentModel { uid = 3, appointmentType = 5 } };
            Assert.False(list.Search());                              // only typed bookings: nothing to show
        }

        [Fact]
        public void RechargeCardPayment_PassProductsAreBoughtNotRecharged_AndRefundsAreNegativeOrders()
        {
            // Buying a pass product is paid, not recharged, so the whole 120 is the amount due and
            // nothing is refunded.
            var buy = new RechargePayment(new RechargeOrder { OrderUid = 7, OrderSN = "R7", OrderAmount = 120m }, PaymentEntrance.BuyPassProductPayment);
            Assert.Equal(120m, buy.OrderAmount);
            Assert.Equal(0m, buy.RefundAmount);
            // Coupons are refused at this entrance: the discount is 0 and msg gives the reason.
            Assert.False(buy.SetUseCoupons(null, out var discount, out var msg));
            Assert.Equal(0m, discount);
            Assert.Equal("购买次卡不支持使用优惠券", msg);

            // A requested amount of 100 becomes the payable amount in place of 120.
            Assert.True(buy.SetRequestOrderAmount(100m, out msg));
            Assert.Equal(100m, buy.PayableAmount);

            // A negative order amount is a refund: OrderAmount shows 0, RefundAmount holds the −40
            // and the payment is in refund mode.
            var refund = new RechargePayment(new RechargeOrder { OrderAmount = -40m }, PaymentEntrance.Recharge);
            Assert.Equal(0m, refund.OrderAmount);
            Assert.Equal(-40m, refund.RefundAmount);
            Assert.Equal(PaymentRefundMode.Refund, refund.PaymentRefundMode);
            // A discount on this recharge refund is refused, with a message that starts with the
            // text shown.
            Assert.False(refund.SetOrderDiscount(90m, out _, out msg));
            Assert.StartsWith("充值", msg);
        }

        [Fact]
        public void RechargeCardPayment_PrepaidCardsPayTheRestInTurn()
        {
            var payment = new RechargePayment(new RechargeOrder { OrderAmount = 100m }, PaymentEntrance.Recharge);
            payment.InitOrderInfo(out _);
            var cards = new[]
            {
                new PrepaidCardDto { UId = 1, Balance = 30m },
                new PrepaidCardDto { UId = 2, Balance = 90m, UseAmount = 40m },    // asked for 40 of its 90
                new PrepaidCardDto { UId = 3, Balance = 60m },
            };

            // The cards pay the 100 due in their order: card 1 gives its whole balance 30 (70
            // left), card 2 gives the 40 asked for of its 90 (30 left), and card 3 gives only
            // those 30 of its 60.
            Assert.True(payment.GetCanUsePrepaidCard(null, cards, out var costs, out _));
            Assert.Equal(new[] { 30m, 40m, 30m }, costs.Select(o => o.amount));
            Assert.Equal(new long[] { 1, 2, 3 }, costs.Select(o => o.prepaidCardUid));
        }

        [Fact]
        public void PetServiceRecords_ArePagedByTheRowsTheListHas_NewestFirst()
        {
            // EnableShowRows is the page size, two records here.
            var records = new NursingRecordListViewModel(new Customer(9, "Ann", "A9", 0, 0)) { EnableShowRows = 2 };
            Assert.False(records.IsNotFirstPage);
            Assert.False(records.HasNextPage);

            // Five records give pages of two, two and one.
            for (int i = 0; i < 5; i++)
            {
                records.CreateCommand.Execute(null);
            }
            Assert.Equal(2, records.Items.Count);
            Assert.True(records.HasNextPage);

            // Two steps from page one reach page three, which holds only the fifth record.
            records.NextPageCommand.Execute(null);
            records.NextPageCommand.Execute(null);
            Assert.Single(records.Items);                      // the fifth record alone on the last page
            Assert.False(records.HasNextPage);
            Assert.True(records.IsNotFirstPage);

            records.EnableShowRows = 10;                       // a taller list goes back to the first page
            Assert.Equal(5, records.Items.Count);
            Assert.False(records.IsNotFirstPage);
        }

        [Fact]
        public void PetAge_IsWholeYearsAndMonths_DaysUnderAMonth()
        {
            var today = new DateTime(2026, 5, 20);
            // Full years and months are counted up to the reference day: a birthday two years and
            // three months back to the day gives 2岁3个月, and one day later the third month is not
            // yet full.
            Assert.Equal("2岁3个月", new DateTime(2024, 2, 20).TimeSpaceToAge(today));
            Assert.Equal("2岁2个月", new DateTime(2024, 2, 21).TimeSpaceToAge(today));     // the month is not full yet
            Assert.Equal("1岁", new DateTime(2025, 5, 20).TimeSpaceToAge(today));
            // Under a year only months show: the eleventh full month is complete, and the 19
            // remaining days are dropped.
            Assert.Equal("11个月", new DateTime(2025, 6, 1).TimeSpaceToAge(today));
            // Under a month the days show; a birth date after the reference day gives 0天.
            Assert.Equal("19天", new DateTime(2026, 5, 1).TimeSpaceToAge(today));
            Assert.Equal("0天", new DateTime(2026, 6, 1).TimeSpaceToAge(today));
        }

        [Fact]
        public void CustomerDisplayAds_VideosPlayAndOtherFilesShowAsPictures_InTheirOrder()
        {
            // The null and empty entries are dropped, so five sources give three items in their
            // given order.
            var items = CustomerDisplayCarousels.Create(new[]
            {
                "https://img.example/ad/summer.MP4?v=2", "https://img.example/ad/banner.png", null, "", "/local/ads/intro.wmv"
            });

            Assert.Equal(3, items.Count);
            // The .MP4 address with a query string is still taken as a video, so the case of the
            // extension and the query are ignored.
            Assert.Equal("https://img.example/ad/summer.MP4?v=2", Assert.IsType<CarouselMediaElementViewModel>(items[0]).Source);
            Assert.Equal("https://img.example/ad/banner.png", Assert.IsType<CarouselImgViewModel>(items[1]).ImgPath);
            // The local .wmv path is a video too.
            Assert.IsType<CarouselMediaElementViewModel>(items[2]);
        }

        [Fact]
        public void MemberPanelDetail_ShowsTheConsumptionOfTheAttachedInfo_AndNothingWithoutIt()
        {
            // The fourth and fifth constructor arguments are read back below as points 12 and
            // balance 50.
            var member = new Customer(801, "Ann", "A001", 12m, 50m)
            {
                AttachedInfoResult = new CustomerAttachedInfo
                {
                    cunsumeStatistics = new CunsumeStatistics { consumeTimes = 4, totalTicketAmount = 260m, averageAmount = 65m, totalRecharge = 500m, usedRecharge = 120m, latestFollowUpTime = new DateTime(2026, 4, 2, 15, 0, 0) },
                    fllowupGuiders = new List<CustomerFllowupGuiders> { new CustomerFllowupGuiders { guiderName = "Lee" } }
                }
            };
            Customer opened = null;
            var detail = new CustomerDetectDetailViewModel(member) { ShowCustomerDetail = o => opened = o };

            Assert.Equal(50m, detail.CustomerAmount);
            Assert.Equal(12m, detail.CustomerPoints);
            Assert.Equal(260m, detail.SaleTotalAmount);
            Assert.Equal("4", detail.ShowConsumeTimes);
            // What is left of the recharges is 500 − 120 = 380.
            Assert.Equal(380m, detail.TotalRecharge - detail.UsedRecharge);
            // The last visit is the follow-up time shown as the date only.
            Assert.Equal("2026-04-02", detail.LastVisit);
            Assert.Equal("Lee", detail.FllowupGuiders.Single().guiderName);
            // The command hands the panel's own member to ShowCustomerDetail.
            detail.CustomerDetailCommand.Execute(null);
            Assert.Same(member, opened);

            // Without attached info the panel shows 0 visits, an empty last visit and an empty
            // guider list, not null.
            var bare = new CustomerDetectDetailViewModel(new Customer(802, "Bo", "A002", 0, 0));
            Assert.Equal("0", bare.ShowConsumeTimes);
            Assert.Equal("", bare.LastVisit);
            Assert.Empty(bare.FllowupGuiders);
        }

        [Fact]
        public void GiftCouponSale_AddsEachCodeOnce_AndABatchTakesTheTypeOfItsBeginCode()
        {
            var batchQueries = new List<object[]>();
            // GetShoppingCardCouponDto finds codes starting with G, coupon 70 at 45, and for
            // others returns null with a message in slot 1; every other call is taken as the batch
            // query, recorded with slot 4 cleared, and answers codes G1 to G8.
            var coupons = new Recorder<ICouponServices>((name, args) =>
            {
                if (name == "GetShoppingCardCouponDto")
                {
                    var code = (string)args[0];
                    args[1] = code.StartsWith("G") ? "" : "券号不存在";
                    return code.StartsWith("G") ? new PromotionCouponDto { uid = 70, name = "Gift 50", promotionCouponCode = code, sellingPrice = 45m } : null;
                }
                batchQueries.Add(args);
                args[4] = "";
                return Enumerable.Range(1, 8).Select(i => new PromotionCouponDto { uid = 70, promotionCouponCode = "G" + i, sellingPrice = 45m }).ToList();
            });
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (ICouponServices)coupons.GetTransparentProxy());
            try
            {
                var sale = new PromotionCouponViewModel();
                // G1 is added, " G2 " is trimmed and added, the second G1 is skipped and X9 is not
                // found, so two codes at 45 make 90 and the last message is X9's.
                foreach (var code in new[] { "G1", " G2 ", "G1", "X9" })
                {
                    sale.Code = code;
                    sale.SearchCommand.Execute(null);
                }
                Assert.Equal(new[] { "G1", "G2" }, sale.SinglePromotionCouponitems.Select(o => o.Code));
                Assert.Equal("券号不存在", sale.Message);
                Assert.Equal(90m, sale.TotalAmount);

                // The batch command switches the screen to batch sale before the range is typed.
                sale.BatchCommand.Execute(null);
                sale.CouponBegin = "G1";
                sale.CouponEnd = "G8";
                // The batch takes the coupon type of its begin code, coupon 70 named Gift 50, and
                // asks with that uid and 0 in slot 3.
                Assert.True(sale.SearchBatch());
                Assert.Equal("Gift 50", sale.CouponText);
                Assert.Equal(70L, batchQueries[0][0]);
                Assert.Equal(0, batchQueries[0][3]);                  // only codes not sold yet
                // Eight codes are shown six to a page, so the next page holds G7 and G8.
                Assert.Equal(6, sale.Items.Count());                    // a page of six
                Assert.True(sale.BatchHasNextPage);
                sale.BatchNextPageCommand.Execute(null);
                Assert.Equal(new[] { "G7", "G8" }, sale.Items.Select(o => o.Code));
                // The batch replaces the single codes as what is sold: 8 × 45 = 360.
                Assert.Equal(360m, sale.TotalAmount);                 // the batch is what is sold now

                sale.ShowShoppingCardListCommand.Execute(null);        // change the coupon type
                Assert.Empty(sale.Items);
                Assert.Equal("", sale.CouponText);
            }
            finally
            {
                InstanceFactory.Current.RemoveMap<ICouponServices>(null);
            }
        }

        [Fact]
        public void CardWriting_RefusesEmptyAndOverlongNumbers_AndWritesOnTheTillsCardDevice()
        {
            var written = new List<string>();
            // The device services return a Desk setting, and the card device is mapped under
            // CardDeviceDesk, the name that matches that setting's type.
            var setting = new CardDeviceSetting { DeviceType = "Desk", Port = "COM3" };
            var devices = new Recorder<ILocalDeviceServices>((name, args) => setting);
            // Slot 2 is the number written and slot 0 the device's message; 8800 is refused with a
            // message, every other number is written.
            var device = new Recorder<ICardDevice>((name, args) =>
            {
                written.Add((string)args[2]);
                args[0] = (string)args[2] == "8800" ? "卡片已锁定" : "";
                return (string)args[2] != "8800";
            });
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (ILocalDeviceServices)devices.GetTransparentProxy());
            InstanceFactory.Current.MapDelegate(() => (ICardDevice)device.GetTransparentProxy(), "CardDeviceDesk");
            try
            {
                var writing = new WriteNumberViewModel();
                // A number of only spaces and one of 17 characters are both refused with their own
                // message before the device is called.
                Assert.False(writing.WriteCard("  "));
                Assert.Equal("请确认要写入的卡面号！", writing.Message);
                Assert.False(writing.WriteCard("12345678901234567"));       // 17 characters
                Assert.Equal("卡面号长度不能超过16位！", writing.Message);
                Assert.Empty(written);                                       // refused before the device

                writing.Confirmed(" 1234567890123456 ");                     // Enter in the number box
                // The number is trimmed to 16 characters, which is within the limit, and written
                // once.
                Assert.Equal(new[] { "1234567890123456" }, written);
                Assert.Equal("写卡成功", writing.Message);
                Assert.Equal("", writing.CardNumber);                        // ready for the next card

                // A refusal shows the device's message and keeps the number, so it can be tried
                // again.
                writing.CardNumber = "8800";
                writing.OperateCommand.Execute(null);
                Assert.Equal("卡片已锁定", writing.Message);                  // the device's refusal
                Assert.Equal("8800", writing.CardNumber);
            }
            finally
            {
                // Both mappings are removed even when an assert above fails, so later tests do not
                // get these recorders.
                InstanceFactory.Current.RemoveMap<ILocalDeviceServices>(null);
                InstanceFactory.Current.RemoveMap<ICardDevice>("CardDeviceDesk");
            }
        }

        /// <summary>Answers every call of TService with answer(method name, arguments).</summary>
        private class Recorder<TService> : RealProxy
        {
            private readonly Func<string, object[], object> answer;

            /// <summary>
            /// The proxy is made for TService, so GetTransparentProxy can be cast to that
            /// interface.
            /// </summary>
            public Recorder(Func<string, object[], object> answer) : base(typeof(TService)) { this.answer = answer; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // The arguments are copied to an array the answer may change, such as filling
                // out-parameter slots.
                var args = call.Args.ToArray();
                var result = answer(call.MethodName, args);
                // Every argument goes back as an out argument, so values the answer wrote into out
                // or ref slots reach the caller.
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }
    }
}
