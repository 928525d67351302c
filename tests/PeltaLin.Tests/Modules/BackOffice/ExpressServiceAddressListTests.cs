/*
 * Checks OrderAddressService.GetOrderAddressPageList with the store-API client replaced in
 * InstanceFactory by a double. The test sets the double's Reply, and its Paths and Bodies record
 * each call. Page always asks for pages of two, from today to tomorrow, with status DaiTiJiao and
 * search "abc", and returns the ids of the page served. One reply of five ids serves every call,
 * so all the paging is done over those five.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using ApiResult = PeltaLin.Domain.Objects.ApiResult;
    using IApiSignature = PeltaLin.Domain.Services.IApiSignature;

    // The express-service list screen's query: OrderAddressService as the module maps it, paged the
    // way OrderAddressListViewModel.Query calls it. The store back end is not here, so a double at the
    // store-API client answers the order-API call with the reply JSON given.
    [Collection("Domain database")]
    public class ExpressServiceAddressListTests : IDisposable
    {
        private readonly WebOrderWriteOffTests.StoreApi api = new WebOrderWriteOffTests.StoreApi();
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        public ExpressServiceAddressListTests()
        {
            // Replaces any existing mapping, so every service instance in this test reaches the
            // double; Dispose removes the mapping again.
            InstanceFactory.Current.MapDelegateIfExitReplace<IStoreApiServices>(() => api);
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            InstanceFactory.Current.RemoveMap<IOrderAddressService>(null);
            till.Dispose();
        }

        private static IOrderAddressService Service()
        {
            // Maps the real service each time it is asked for, overriding whatever an earlier test
            // mapped.
            InstanceFactory.Current.MapDelegateIfExitReplace<IOrderAddressService>(() => new OrderAddressService());
            return InstanceFactory.Current.GetInstance<IOrderAddressService>();
        }

        private bool Page(int pageNumber, long lastId, out List<long> ids, out int servedPage, out int pageCount, out string msg)
        {
            IEnumerable<OrderAddress> list;
            var ok = Service().GetOrderAddressPageList(DateTime.Today, DateTime.Today.AddDays(1), OrderAddressStatus.DaiTiJiao, "abc",
                pageNumber, 2, lastId, out list, out servedPage, out pageCount, out msg);
            // A refused call leaves list null, so ids is null too.
            ids = list?.Select(o => o.id).ToList();
            return ok;
        }

        [Fact]
        public void AddressList_IsPagedFromTheCursor_AndPastTheEndGivesTheLastPage()
        {
            api.Reply = "{\"status\":2,\"data\":[{\"id\":11},{\"id\":12},{\"id\":13},{\"id\":14},{\"id\":15}]}";
            List<long> ids; int served, count; string msg;

            Assert.True(Page(1, 0, out ids, out served, out count, out msg));
            Assert.Equal(new long[] { 11, 12 }, ids);
            Assert.Equal(1, served);
            // Five ids in pages of two give three pages.
            Assert.Equal(3, count);
            Assert.Equal("/zdwlapi/mailing/getAddressList", api.Paths[0]);
            Assert.Contains("\"search\":\"abc\"", api.Bodies[0]);
            // DaiTiJiao goes into the request body as status 6.
            Assert.Contains("\"status\":6", api.Bodies[0]);

            // the cursor (last id of page 1) starts page 2 after it, wherever it stands
            Assert.True(Page(2, 13, out ids, out served, out count, out msg));
            Assert.Equal(new long[] { 14, 15 }, ids);
            // a cursor no longer in the list falls back to the page's offset
            Assert.True(Page(2, 99, out ids, out served, out count, out msg));
            // Page 2 starts at offset (2 - 1) × 2 = 2, which is the third id, 13.
            Assert.Equal(new long[] { 13, 14 }, ids);

            // Page 9 lies past the three pages, so the last page, holding only 15, is served and
            // reported as page 3.
            Assert.True(Page(9, 0, out ids, out served, out count, out msg));
            Assert.Equal(new long[] { 15 }, ids);
            Assert.Equal(3, served);
        }

        [Fact]
        public void AddressListRefusedByServer_IsFalseWithTheServersMessage()
        {
            api.Reply = "{\"status\":0,\"message\":\"no shop\"}";
            List<long> ids; int served, count; string msg;

            Assert.False(Page(1, 0, out ids, out served, out count, out msg));
            Assert.Equal("no shop", msg);
            Assert.Null(ids);
        }
    }
}
