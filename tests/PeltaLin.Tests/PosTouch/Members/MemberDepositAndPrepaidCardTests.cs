/*
 * Tests the member deposit services and the prepaid card sale services against a local listener
 * that stands for the store back end. Each test sets the listener's Reply before a call and then
 * reads store.Requests in call order. Every recorded request is the path, a space, then the body,
 * which is why the asserts match a prefix ending in a space and look for JSON fragments in the
 * rest. The services come from ObjectsContainer as the program's start maps them, and the sale
 * detail view model is made directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using global::PosTouch;
    using PeltaLin.Infrastructure;
    using ProductDeposit = PeltaLin.Domain.Objects.ProductDeposit;
    using DepositItem = PeltaLin.Domain.Objects.DepositItem;
    using global::PosTouch.ViewModels.PrePaidCard.PrePaidCardBuyLog;

    /// <summary>
    /// The member deposit take-out (frmTakeDeposit's services: the take-out of several stores' deposits, the record of a
    /// member's deposits) and the prepaid card sale (the sale detail page, the batch face value change) against the
    /// store back end of the till's area, a listener on 127.0.0.1, through the services the program's start maps.
    /// </summary>
    [Collection("Domain database")]
    public class MemberDepositAndPrepaidCardTests : IDisposable
    {
        /// <summary>
        /// One listener per test instance; Dispose stops it.
        /// </summary>
        private readonly StoreBackEndListener store = new StoreBackEndListener();

        public void Dispose()
        {
            store.Dispose();
        }

        [Fact]
        public void DepositTakeOut_SendsEveryAccountsDepositWithWhatStaysOnDeposit_AndGivesTheStoresRefusal()
        {
            var service = ObjectsContainer.GetObject<IProductDepositServices>();
            // Two deposits of the same member 801 held at stores 42 and 43; the first has 3 left
            // after 2 are taken, the second 0 after 1.
            var request = new TakeDepositRequest
            {
                deposits = new List<ProductDeposit>
                {
                    new ProductDeposit { uid = 1, chargeUserId = 42, customerUid = 801, items = new List<DepositItem> { new DepositItem { productUid = 5001, depositQuantity = 2, surplusQty = 3 } } },
                    new ProductDeposit { uid = 2, chargeUserId = 43, customerUid = 801, items = new List<DepositItem> { new DepositItem { productUid = 5002, depositQuantity = 1, surplusQty = 0 } } }
                }
            };
            store.Reply = "{\"status\":\"success\"}";
            string msg;

            Assert.True(service.TakeDepositSupportFromChainStore(request, out msg));

            // Both deposits travel in one request, with the quantity left and the till's own
            // account added to the body.
            Assert.StartsWith("/peltalin-api2/pos/v1/productDeposit/takeDepositSupportFromChainStore ", store.Requests[0]);
            Assert.Contains("\"chargeUserId\":43", store.Requests[0]);
            Assert.Contains("\"surplusQty\":3", store.Requests[0]);
            Assert.Contains("\"account\":\"store01\"", store.Requests[0]);

            // A fail reply makes the exchange return false, and msg is set to the first entry of
            // messages.
            store.Reply = "{\"status\":\"fail\",\"messages\":[\"寄存数量不足\"]}";
            Assert.False(service.ExchangeDeposit(new ExchangeDepositRequest { takeDeposit = request.deposits[0], saveDeposit = request.deposits[1] }, out msg));
            Assert.StartsWith("/peltalin-api2/pos/v1/productDeposit/exchangeDeposit ", store.Requests[1]);
            Assert.Equal("寄存数量不足", msg);
        }

        [Fact]
        public void DepositRecord_AsksForTheMembersHundredLatest_AndGivesTheStoresMessageWhenItFails()
        {
            store.Reply = "{\"status\":\"success\",\"data\":[{\"productUid\":5001,\"depositQuantity\":2,\"depositType\":1,\"remark\":\"取件\"},{\"productUid\":5002,\"depositQuantity\":6,\"depositType\":0}]}";
            List<DepositHistory> histories;
            string msg;

            // Page 0 of the member's history, which the manager asks for in pages of 100.
            Assert.True(ProductDepositManager.QueryDepositHistory(new Customer { UId = 801 }, 0, out histories, out msg));

            Assert.StartsWith("/peltalin-api2/pos/v1/productDeposit/qureyDepositHistory ", store.Requests[0]);
            Assert.Contains("\"customerUid\":801", store.Requests[0]);
            Assert.Contains("\"pageSize\":100", store.Requests[0]);
            Assert.Equal(new[] { 5001L, 5002L }, histories.Select(o => o.productUid));
            Assert.Equal(1, histories[0].depositType);

            store.Reply = "{\"status\":\"fail\",\"messages\":[\"会员不存在\"]}";
            // On failure histories is an empty list, not null, and msg carries the back end's
            // message.
            Assert.False(ProductDepositManager.QueryDepositHistory(new Customer { UId = 802 }, 0, out histories, out msg));
            Assert.Equal("会员不存在", msg);
            Assert.Empty(histories);
        }

        [Fact]
        public void PrepaidCardSaleDetail_ListsTheCardsSoldWithTheTypedCard_AndTotalsWhatWasReceived()
        {
            // The typed card number has spaces on both sides, which Search trims before it sends
            // the number.
            var detail = new PrePaidCardBuyLogViewModel { Number = " YFK00001 " };
            store.Reply = "{\"status\":\"success\",\"data\":[{\"cardNumber\":\"YFK00001\",\"reciveAmount\":90},{\"cardNumber\":\"YFK00002\",\"reciveAmount\":95.5}]}";

            Assert.True(detail.Search());

            Assert.StartsWith("/peltalin-api2/pos/v1/prepaidCard/queryLastSameGroupActiveLogs ", store.Requests[0]);
            Assert.Contains("\"number\":\"YFK00001\"", store.Requests[0]);     // trimmed
            Assert.Equal(new[] { "YFK00001", "YFK00002" }, detail.Logs.Select(o => o.cardNumber));
            // The received amounts are added: 90 + 95.5 = 185.5.
            Assert.Equal(185.5m, detail.TotalReceived);

            store.Reply = "{\"status\":\"fail\",\"messages\":[\"卡号不存在\"]}";
            Assert.False(detail.Search());
            // A failed search clears the rows and the total shown before, and shows the refusal.
            Assert.Empty(detail.Logs);
            Assert.Equal(0m, detail.TotalReceived);
            Assert.Equal("卡号不存在", detail.Message);

            // A number of only spaces ends the search before any request, so the count stays at
            // the two made above.
            detail.Number = "  ";
            Assert.False(detail.Search());                 // nothing typed: the store is not asked
            Assert.Equal(2, store.Requests.Count);
        }

        [Fact]
        public void PrepaidCardFaceValueChange_SendsTheNewBalanceOfEachCard_AndFailsWithTheStoresReason()
        {
            var service = ObjectsContainer.GetObject<IPrepaidCardServices>();
            // Batch 9 sets cards 11 and 12 to a balance of 200 each.
            var request = new BatchChangePrepaidCardBalanceRequestModel
            {
                changeBalanceDto = new BatchChangePrepaidCardBalanceInfo
                {
                    uid = 9,
                    cashierUid = 7,
                    changeCards = new List<BatchChangePrepaidCardInfo> { new BatchChangePrepaidCardInfo { cardUid = 11, balanceAfterChange = 200 }, new BatchChangePrepaidCardInfo { cardUid = 12, balanceAfterChange = 200 } }
                }
            };
            // BatchChangeCardBalance takes msg by ref, so it must be assigned before the call.
            string msg = string.Empty;
            store.Reply = "{\"status\":\"fail\",\"messages\":[\"卡已激活\"]}";

            Assert.False(service.BatchChangeCardBalance(request, ref msg));

            Assert.StartsWith("/peltalin-api2/pos/v1/prepaidCard/batchChangeBalance ", store.Requests[0]);
            Assert.Contains("\"cardUid\":12", store.Requests[0]);
            Assert.Contains("\"balanceAfterChange\":200", store.Requests[0]);
            Assert.Equal("卡已激活", msg);

            store.Reply = "{\"status\":\"success\",\"data\":[{\"uid\":11,\"cardNumber\":\"YFK00001\",\"enable\":0}]}";
            // The second call is the search of inactive cards by number range, so its request is
            // the second one recorded.
            var cards = service.GetBatchSearchPrepaidCard(new PrepaidCardBatchSearchReponse { startNumber = "YFK00001", endNumber = "YFK00020" });
            Assert.StartsWith("/peltalin-api2/pos/v1/prepaidCard/queryNoActiveCardsByNumberRange ", store.Requests[1]);
            Assert.Equal("YFK00001", cards.Single().cardNumber);
        }
    }
}
