/*
 * Tests the product services that the object container maps, over a fresh till database seeded
 * with products 701 (stock 10) and 702 (stock 2). A RealProxy over IStoreApiServices records every
 * call's path and JSON body in `calls` and answers with whatever `reply` holds, so each test sets
 * `reply` before calling a service. The tests cover a successful stock query, which overwrites the
 * local stock, a refused query, which returns null with the server's message, serial-number
 * lookups, and the upload state of stock-occupation rows. Setup and teardown open, map and then
 * remove everything per test instance.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.WinClient.Product;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>IProductServices as ObjectInitializer maps it and the cart's online stock check and the serial
    /// number editor call it, over a till posDB; the store API is a stand-in answering with the reply set.</summary>
    [Collection("Domain database")]
    public class ProductServicesTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp directory, named by a GUID in "N" format (32 hex
        /// digits, no dashes), so runs never share a database file.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "product-services-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Holds one "path json" string per proxy call; tests assert with Single(), so each
        /// assertion window expects exactly one call.
        /// </summary>
        private readonly List<string> calls = new List<string>();
        /// <summary>
        /// The proxy lambda reads this field when the call happens, not when it is built, so a test
        /// can change the answer between two calls.
        /// </summary>
        private ApiResult reply;

        public ProductServicesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            // The domain is initialised on this instance's own posDB path, which creates the
            // database the seed rows below go into.
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            // The lambda takes a method's first two arguments as path and body; its return value
            // becomes the method's result, so `reply` must have the type the service casts it to,
            // such as ApiResult<List<ProductUidWithStock>>.
            var api = new StoreApi((path, body) => { calls.Add(path + " " + JsonHelper.ToJson(body)); return reply; });
            // Replaces the container's mapping for IStoreApiServices, so every service resolved in
            // the tests talks to this proxy instead of the network.
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IStoreApiServices)api.GetTransparentProxy());
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Seeded stock is 10 for Tea and 2 for Cake, the values LocalStocks still returns
                // when a refused query left the table alone.
                connection.ExecuteNonQuery("INSERT INTO product(uId, name, sellPrice, stock, enable) VALUES(701, 'Tea', 12.5, 10, 1), (702, 'Cake', 5, 2, 1)");
            }
        }

        public void Dispose()
        {
            // Removing the proxy mapping keeps it from leaking into later tests of the same
            // collection.
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Pooled SQLite connections can still hold the file open, so the pools are cleared
            // before the directory is deleted.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Reads stock back through the repository and orders by uId, so index 0 is always product
        /// 701 and index 1 is product 702, whatever order the query returns.
        /// </summary>
        private static decimal[] LocalStocks() =>
            ObjectsContainer.GetObject<IProductRepository>().GetPoductListByUids(new long[] { 701, 702 }).OrderBy(p => p.uId).Select(p => p.stock).ToArray();

        [Fact]
        public void OnlineStock_IsWrittenToTheTillSoTheCartChecksTheLinesAgainstIt()
        {
            // The server reports 3 for product 701 and 0.5 for product 702.
            reply = new ApiResult<List<ProductUidWithStock>> { Status = ResponseStatus.Success, Data = new List<ProductUidWithStock> { new ProductUidWithStock { productUid = 701, stock = 3 }, new ProductUidWithStock { productUid = 702, stock = 0.5m } } };

            var stocks = ObjectsContainer.GetObject<IProductServices>().QueryStockByProductUids(new List<long> { 701, 702 }, out var msg);

            Assert.Equal("", msg);
            Assert.Equal(2, stocks.Count);
            // Both uids go out in one request, as a productUids array in the body.
            Assert.Equal("peltalin-api2/pos/v1/product/queryStockByProductUids {\"productUids\":[701,702]}", calls.Single());
            // The local stock was overwritten from 10 and 2 to the server's 3 and 0.5.
            Assert.Equal(new decimal[] { 3m, 0.5m }, LocalStocks());
        }

        [Fact]
        public void RefusedStockQuery_GivesTheServersReason_AndLeavesTheTillsStock()
        {
            // A Fail status carrying a message; the service must return null and pass the message
            // on.
            reply = new ApiResult<List<ProductUidWithStock>> { Status = ResponseStatus.Fail, Message = "offline" };

            Assert.Null(ObjectsContainer.GetObject<IProductServices>().QueryStockByProductUids(new List<long> { 701 }, out var msg));

            Assert.Equal("offline", msg);   // the cart blocks the order with it
            // The seeded 10 and 2 are unchanged, so a refusal writes nothing.
            Assert.Equal(new decimal[] { 10m, 2m }, LocalStocks());
        }

        [Fact]
        public void SerialNumbers_UsedOnline_AreListed_AndARefusedCheckListsNone()
        {
            var services = ObjectsContainer.GetObject<IProductServices>();
            // Only SN2 comes back, so the result lists just the serial numbers the server reports.
            reply = new ApiResult<List<ProductSnErrorInfo>> { Status = ResponseStatus.Success, Data = new List<ProductSnErrorInfo> { new ProductSnErrorInfo { sn = "SN2", productName = "Cake", state = 1 } } };
            Assert.Equal("Cake", services.QueryProductSnVOs(new List<string> { "SN1", "SN2" }).Single().productName);
            // The call list is still empty at this point in the test, so Single() checks this one
            // request and its productSns body.
            Assert.Equal("peltalin-api2/pos/v1/product/queryProductSnVOs {\"productSns\":[\"SN1\",\"SN2\"]}", calls.Single());

            // A Fail with no message still yields null rather than an empty list.
            reply = new ApiResult<List<ProductSnErrorInfo>> { Status = ResponseStatus.Fail };
            Assert.Null(services.QueryProductSnVOs(new List<string> { "SN3" }));
        }

        [Fact]
        public void StockOccupation_ReportedForOneOrder_LeavesAnotherOrdersRowsToReport()
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // Two occupation rows for product 701, one for order B2 and one for order A1, each
                // changing stock by 1.
                connection.ExecuteNonQuery("INSERT INTO productStockOccupationDetail(uId, productUid, orderSn, stockChangeNum) VALUES(1, 701, 'B2', 1), (2, 701, 'A1', 1)");
            }
            var repository = ObjectsContainer.GetObject<IProductStockOccupationRepository>();

            // the store took order A1's report (ProductStockOccupationService.UploadStockOccupation marks it sent)
            Assert.True(repository.SetUploadState(repository.GetDetailsWithNeedUpload().Where(o => o.OrderSn == "A1"), 1, out _));

            // After A1's rows are set to upload state 1, only B2 is still pending.
            Assert.Equal(new[] { "B2" }, repository.GetDetailsWithNeedUpload().Select(o => o.OrderSn));
        }

        /// <summary>
        /// Every IStoreApiServices member call made on the transparent proxy arrives in Invoke as a
        /// message.
        /// </summary>
        private class StoreApi : RealProxy
        {
            private readonly Func<object, object, object> answer;

            public StoreApi(Func<object, object, object> answer) : base(typeof(IStoreApiServices)) { this.answer = answer; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Assumes the called method has at least two arguments; the arguments are handed
                // back unchanged along with the answer as the return value.
                return new ReturnMessage(answer(call.Args[0], call.Args[1]), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
