/*
 * xUnit builds a fresh instance for each test, so each test gets its own temporary directory
 * holding its own KDS database. The constructor points the connection factory at that directory
 * and creates the database. Dispose releases every connection and pool before deleting the
 * directory. A proxy replaces the store API service in the container, records each call as text
 * and answers with whatever apiAnswer holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Xunit;

namespace PeltaLin.Tests.KDS
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>The kitchen display's jobs under its (WPF) server and window, through the Domain classes its App
    /// maps: a kitchen order from the till kept in the KDS db, numbers marked called for the TV, and the meal
    /// notices sent to the store server when a number is scanned.</summary>
    [Collection("Domain database")]
    public class KitchenOrderFlowTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so tests never share database files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "kds-" + Guid.NewGuid().ToString("N"));
        private readonly KitchenOrderRepository orders = new KitchenOrderRepository();
        /// <summary>
        /// Each entry is the method name, the first argument, and the second argument as JSON.
        /// </summary>
        private readonly List<string> apiCalls = new List<string>();
        /// <summary>
        /// A test sets this before calling a service, and the proxy returns it for every store API
        /// call.
        /// </summary>
        private ApiResult apiAnswer;

        public KitchenOrderFlowTests()
        {
            InstanceFactory.Current.MapDelegateIfNotExit<ILogger>(() => new Log4NetWrapper());
            var server = new Proxy(typeof(IStoreApiServices), (method, args) => { apiCalls.Add(method.Name + " " + args[0] + " " + JsonHelper.ToJson(args[1])); return apiAnswer; });
            // Replaces any earlier mapping, so services in this test resolve this proxy.
            InstanceFactory.Current.MapDelegateIfExitReplace(() => (IStoreApiServices)server.GetTransparentProxy());
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            DBConnectionFactory.UseBaseDirectory(dir);
            // Creates the KDS database under the directory set on the line before.
            DatabaseContext.IfNotExitCreateDB(Databases.KDS);
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IStoreApiServices>(null);
            DBConnectionFactory.CloseConnections(Databases.KDS);
            // Releases pooled connections before the directory holding the database file is
            // deleted.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        /// <summary>An order as the till sends it, read the way the KDS server reads it; orderDateTime is the
        /// store's local time (UTC+8), which the screen's state query compares with SQLite's UTC now.</summary>
        private static KitchenOrder FromTill(long uid, string number, int hoursAgo = 0) => JsonHelper.ToObject<KitchenOrder>(JsonHelper.ToJson(new KitchenOrder
        {
            Uid = uid, NumberName = number, OrderDateTime = DateTime.UtcNow.AddHours(8 - hoursAgo).ToString("yyyy-MM-dd HH:mm:ss"),
            OrderItems = new List<KitchenProductItem> { new KitchenProductItem { uid = uid * 10, orderUid = uid, name = "牛肉面" + uid, qty = 1 } },
            PayMethods = new List<KitchenOrderPayment> { new KitchenOrderPayment { Amount = 18m, PayMethod = "现金" } }
        }));

        /// <summary>
        /// Stores the order together with the payments and items it carries.
        /// </summary>
        private bool Receive(KitchenOrder order) => orders.AddKitchenOrder(order, order.PayMethods, order.OrderItems);

        [Fact]
        public void OrderFromTheTill_IsKeptAsMaking_ThenCalledNumbersMoveToTheWaitingList()
        {
            Assert.True(Receive(FromTill(1, "A12")));
            Assert.True(Receive(FromTill(2, "A13")));
            var stored = orders.GetKitchenOrdersForKDSNumberName("A12");
            Assert.Equal((int)TVOperateType.Make, stored.KDSState);
            // Item names are the fixed dish name plus the order uid, so order 1's item ends in 1.
            Assert.Equal(new[] { "牛肉面1" }, orders.GetKdsOrderItemByOrderId(stored.Uid).Select(o => o.name));

            // The scanner calls A12: the TV shows it waiting and A13 still being made.
            Assert.True(orders.ModifyKDSState("A12", (int)TVOperateType.Call, DateTime.Now));
            Assert.Equal(new[] { "A12" }, orders.GetKitchenOrdersForKDSState((int)TVOperateType.Call).Select(o => o.NumberName));
            Assert.Equal(new[] { "A13" }, orders.GetKitchenOrdersForKDSState((int)TVOperateType.Make).Select(o => o.NumberName));
            // An unknown number changes nothing and reports false.
            Assert.False(orders.ModifyKDSState("Z99", (int)TVOperateType.Call, DateTime.Now));
        }

        [Fact]
        public void ScannedNumber_FindsTheNewestOrderOfThatNumber()
        {
            // The same number arrives twice, a day apart, and the lookup returns the order with
            // uid 2.
            Receive(FromTill(1, "A12", hoursAgo: 24));
            Receive(FromTill(2, "A12"));

            Assert.Equal(2L, orders.GetKitchenOrdersForKDSNumberName("A12").Uid);
            Assert.Null(orders.GetKitchenOrdersForKDSNumberName("B01"));
        }

        [Fact]
        public void OrderWhoseItemsCannotBeWritten_IsNotKeptAtAll()
        {
            using (var conn = DBConnectionFactory.Create(Databases.KDS))
            {
                conn.ExecuteNonQuery("DROP TABLE kitchenOrderItem_KDS");
            }

            // With the item table gone the add fails, and the order row is not left behind either.
            Assert.False(Receive(FromTill(1, "A12")));
            Assert.Null(orders.GetKitchenOrdersForKDSNumberName("A12"));
        }

        [Fact]
        public void ClearScreen_RemovesAnOrderThatCameWithoutPayments()
        {
            var order = FromTill(1, "A12");
            // null payments are accepted.
            Assert.True(orders.AddKitchenOrder(order, null, order.OrderItems));

            Assert.True(orders.DeleteAll());   // the screen's 清屏 command
            Assert.Null(orders.GetKitchenOrdersForKDSNumberName("A12"));
        }

        [Fact]
        public void MealNotices_GoToTheStoreServer_AndOnlyASuccessReplyCounts()
        {
            var services = new ProductOrderServices();
            apiAnswer = new ApiResult { Status = ResponseStatus.Success };
            // The reply's Success status makes both calls return true.
            Assert.True(services.MealNotice(new MealNoticeRequestModel { orderId = 5, orderDetail = "牛肉面" }, out _));
            Assert.True(services.PreparationMealComplete(new ProductOrderStateChangeRequestModel { orderNo = "WM-88" }, out _));
            // Each call is recorded as method, path and request JSON, so these checks confirm
            // which API method and path each service uses.
            Assert.StartsWith("DoStoreApiRequest pos/v1/message/mealnotice ", apiCalls[0]);
            Assert.Contains("\"orderDetail\":\"牛肉面\"", apiCalls[0]);
            Assert.StartsWith("DoJavaApiRequest peltalin-api2/pos/v1/productOrder/preparationMealComplete ", apiCalls[1]);
            Assert.Contains("\"orderNo\":\"WM-88\"", apiCalls[1]);

            apiAnswer = new ApiResult { Status = ResponseStatus.Fail, Msg = "订单已取消" };
            // On a Fail reply the service returns false and passes the reply's Msg out.
            Assert.False(services.MealNotice(new MealNoticeRequestModel { orderId = 5 }, out var msg));
            Assert.Equal("订单已取消", msg);
        }

        /// <summary>Answers the store-API calls through the given function.</summary>
        private class Proxy : RealProxy
        {
            private readonly Func<System.Reflection.MethodBase, object[], object> answer;

            public Proxy(Type type, Func<System.Reflection.MethodBase, object[], object> answer) : base(type)
            {
                this.answer = answer;
            }

            /// <summary>
            /// Passes the method and arguments to the function and returns its result, with the
            /// arguments handed back as the call's out arguments.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(answer(call.MethodBase, call.Args), call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
        }
    }
}
