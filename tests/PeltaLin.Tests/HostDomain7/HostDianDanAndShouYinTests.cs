using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using Xunit;

namespace PeltaLin.Tests.HostDomain7
{
    /// <summary>
    /// 点单并收银 (action 2016) as the till sends it (PendingGalvoNiaager: the host's records of the order,
    /// its lines and payments, the table session as the till's record) handled by the host's action
    /// handler over a host database: the table's session and settled order are stored; a table another
    /// device opened under another group is refused.
    /// </summary>
    [Collection("Domain database")]
    public class HostDianDanAndShouYinTests : IDisposable
    {
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "host-diandan-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly string cs;

        public HostDianDanAndShouYinTests()
        {
            PeltaLin.Core.InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Core.ILogger>(() => new PeltaLin.Infrastructure.Data.Log.Log4NetWrapper());
            cs = "Data Source=" + dbFile;
            using (var conn = new SQLiteConnection(cs))
            {
                conn.Open();
                new SQLiteCommand(@"
" + HostOrderTables + @"
insert into tableStatus(userId, uid, groupUid, regionUid, tableUid, status, pendingOrderUid, rowVersion, del, updatedBy) values (1, 29, 290, 1, 209, 2, 0, 3, 0, 'dev-b');", conn).ExecuteNonQuery();
            }
            ConnBuilder.Instance = new TempDbBuilder(cs);
        }

        public void Dispose()
        {
            ConnBuilder.Instance = new ConnBuilder();
            SQLiteConnection.ClearAllPools();
            File.Delete(dbFile);
        }

        private static ActionResponse Send(int actionType, object data)
        {
            var item = new ActionItem { ActionType = actionType, FromDeviceId = "dev-a", CashierUid = 7, TimeStamp = DateTime.Now };
            item.SetActionData(data);
            var e = new SocketAsyncEventArgs { UserToken = new AsyncUserToken { UserId = 1, DeviceId = "dev-a" } };
            return new HostActionHandler().OnExtensionAction(item, e);
        }

        private object Scalar(string sql)
        {
            using (var conn = new SQLiteConnection(cs))
            {
                conn.Open();
                return new SQLiteCommand(sql, conn).ExecuteScalar();
            }
        }

        private static DianDanAndShouYinRequestModel Request(long tableStatusUid, long tableUid, long groupUid, long orderUid)
        {
            return new DianDanAndShouYinRequestModel
            {
                KaiTaiRequestModel = new KaiTaiRequestModel { Uid = tableStatusUid, RegionUid = 1, TableUid = tableUid, CashierUid = 7 },
                AddPendingOrderRequestModel = new AddPendingOrderRequestModel
                {
                    TableStatus = new PeltaLin.Domain.Objects.TableStatus { Uid = tableStatusUid, UserId = 1, RegionUid = 1, TableUid = tableUid, GroupUid = groupUid, CashierUid = 7 },
                    Order = new PendingOrder { Uid = orderUid, UserId = 1, TableUid = tableUid, RegionUid = 1, TotalAmount = 30 },
                    OrderItems = new[] { new PendingOrderItem { Uid = orderUid * 10 + 1, UserId = 1, ProductUid = 501, Quantity = 2, SubTotal = 30 } },
                    Payments = new[] { new PendingOrderPayment { Uid = orderUid * 10 + 9, UserId = 1, PendingOrderUid = orderUid, PayMethodCode = 1, PayMethod = "Cash", Amount = 30 } },
                },
                TicketSn = "T-1",
            };
        }

        [Fact]
        public void Ordering_and_paying_at_once_stores_the_tables_session_and_settled_order()
        {
            var response = Send(ActionCodes.DianDanAndShouYin, Request(21, 201, 210, 31));

            Assert.True(response.Code == 0, response.Message);
            var dto = response.GetNotifyData<ChangeTableStatusAndPendingOrderSimpleDto>();
            var order = Assert.Single(dto.OrderExtends);
            Assert.Equal(21L, order.Order.TableStatusUid);
            Assert.Equal(30m, Assert.Single(order.Payments).Amount);
            Assert.Equal(new long[] { 201 }, dto.TableUids);
            Assert.Equal(31L, Convert.ToInt64(Scalar("select pendingOrderUid from tableStatus where uid = 21 and del = 0")));
            Assert.Equal("dev-a", Scalar("select updatedBy from pendingOrder where uid = 31"));
            Assert.Equal(501L, Convert.ToInt64(Scalar("select productUid from pendingOrderItem where pendingOrderUid = 31")));
            Assert.Equal(21L, Convert.ToInt64(Scalar("select tableStatusUid from pendingOrderPayment where uid = 319")));

            // table 209 was opened by another device under another group: nothing is stored for it
            var taken = Send(ActionCodes.DianDanAndShouYin, Request(22, 209, 220, 32));
            Assert.Equal(-1002, taken.Code);
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from pendingOrder where uid = 32")));
        }

        /// <summary>The host's table-session and held-order tables (with their payments and row locks).</summary>
        internal const string HostOrderTables = @"
create table tableStatus(id integer primary key autoincrement, userId integer, uid integer, groupUid integer, regionUid integer, tableUid integer, peopleCount integer,
 childrenCount integer, status integer, pendingOrderUid integer, cashierUid integer, guiders text, markNo text, updatedDateTime datetime, createdDateTime datetime,
 customerUid integer, remark text, isPrepare bit, sourceType integer, sourceUid integer, sourceNumber text, deposit decimal, rowVersion integer, del bit, updatedBy text);
create table pendingOrder(id integer primary key autoincrement, uid integer, userId integer, wipeZero decimal, discount decimal, promotionDiscount decimal,
 manualDiscount decimal, serviceFee decimal, totalProfit decimal, totalAmount decimal, unpaidAmount decimal, taxAmount decimal, originalTotalAmount decimal,
 receivedAmount decimal, peopleCount integer, remark text, guiders text, customerUid integer, cashierUid integer, tableUid integer, regionUid integer, orderTagUids text,
 sourceType integer, sourceUid integer, sourceNumber text, state integer, createdDateTime datetime, updatedDateTime datetime, quantity decimal, tableStatusUid integer,
 deposit decimal, groupUid integer, orderNo integer, rowVersion integer, del bit, updatedBy text);
create table pendingOrderItem(id integer primary key autoincrement, userId integer, uid integer, pendingOrderUid integer, productUid integer, isNullCodeProduct bit,
 buyPrice decimal, systemPrice decimal, sellPrice decimal, customerPrice decimal, customerDiscount decimal, manualDiscount decimal, promotionDiscount decimal,
 quantity decimal, sellPriceWithoutTax decimal, taxFee decimal, promotionComboGroupBatchNo text, promotionComboGroupUid integer, promotionComboGroupQuantity decimal,
 promotionComboGroupName text, promotionComboGroupSystemPrice decimal, promotionComboGroupSellPrice decimal, promotionComboGroupRuleUid integer, productName text,
 barcode text, scanBarcode text, totalProfit decimal, subTotal decimal, giveReason text, orderBatchUid integer, orderBatch text, productAttributes text, guiders text,
 discountDetails text, dishesStatus integer, createdDateTime datetime, updatedDateTime datetime, remark text, productAttributeSubtotal decimal,
 discountedProductAttributeSubtotal decimal, promotionalPrice decimal, del bit);
create table pendingOrderPayment(id integer primary key autoincrement, uid integer, userId integer, pendingOrderUid integer, tableStatusUid integer,
 payMethodCode integer, payMethod text, payMethodCaption text, localOrderNo text, paymentId text, extenalOrderNo text, code text, otherDatas text,
 amount decimal, changeAmount decimal, createdDateTime datetime, updatedDateTime datetime);
create table hostMetadata(id integer primary key autoincrement, uid integer, userId integer, tableName text, rowUid integer, rowKey text, deviceId text,
 deviceName text, cashierUid integer, cashierName text, `lock` integer, lockType integer, sessionId text, createdDateTime datetime, updatedDateTime datetime);";

        internal class TempDbBuilder : ConnBuilder
        {
            private readonly string cs;

            public TempDbBuilder(string cs)
            {
                this.cs = cs;
            }

            public override ConnectionWrapper CreateHostConnByUserId(int userId = 0)
            {
                return new TempDbConnection(cs);
            }
        }

        private class TempDbConnection : PeltaLinConnectionWrapper
        {
            public TempDbConnection(string cs)
            {
                Init(cs, ConnectionWrapper.SQLiteProvider);
            }
        }
    }
}
