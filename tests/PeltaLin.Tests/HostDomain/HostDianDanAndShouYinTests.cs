/*
 * Drives the host's action handler directly, without a socket. Send wraps the request in an
 * ActionItem from device dev-a and a token for user 1. The test checks the response's notify data
 * and the rows in the host database. The constructor rebuilds the database and seeds session 29
 * for table 209, opened by device dev-b under group 290, which the second request collides with.
 */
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
using static PeltaLin.Tests.HostService.HostDatabase;

namespace PeltaLin.Tests.HostDomain
{
    /// <summary>
    /// 点单并收银 (action 2016) as the till sends it (PendingManager: the host's records of the order,
    /// its lines and payments, the table session as the till's record) handled by the host's action
    /// handler over the host's database: the table's session and settled order are stored; a table another
    /// device opened under another group is refused.
    /// </summary>
    [Collection("Domain database")]
    public class HostDianDanAndShouYinTests : IDisposable
    {
        public HostDianDanAndShouYinTests()
        {
            // Maps a logger only if none is registered yet, so constructing the class for each
            // test keeps the first mapping.
            PeltaLin.Core.InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Core.ILogger>(() => new PeltaLin.Infrastructure.Data.Log.Log4NetWrapper());
            HostService.HostDatabase.Create();
            Execute("insert into tableStatus(userId, uid, groupUid, regionUid, tableUid, status, pendingOrderUid, rowVersion, del, updatedBy) values (1, 29, 290, 1, 209, 2, 0, 3, 0, 'dev-b');");
        }

        public void Dispose()
        {
            // Releases pooled SQLite connections so that no handle to the database outlives the
            // test.
            SQLiteConnection.ClearAllPools();
        }

        private static ActionResponse Send(int actionType, object data)
        {
            var item = new ActionItem { ActionType = actionType, FromDeviceId = "dev-a", CashierUid = 7, TimeStamp = DateTime.Now };
            item.SetActionData(data);
            // The user token on the socket arguments carries user 1 and device dev-a, as a
            // connected device's would.
            var e = new SocketAsyncEventArgs { UserToken = new AsyncUserToken { UserId = 1, DeviceId = "dev-a" } };
            return new HostActionHandler().OnExtensionAction(item, e);
        }

        /// <summary>
        /// Builds the combined open-table and add-order request. The item and payment uids are
        /// derived from the order uid: order 31 gives item 311 and payment 319, which the asserts
        /// query.
        /// </summary>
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
            // The payment is stored under session 21, although the payment in the request carries
            // no session uid.
            Assert.Equal(21L, Convert.ToInt64(Scalar("select tableStatusUid from pendingOrderPayment where uid = 319")));

            // table 209 was opened by another device under another group: nothing is stored for it
            var taken = Send(ActionCodes.DianDanAndShouYin, Request(22, 209, 220, 32));
            // Refused with -1002 because table 209's seeded session belongs to group 290, while
            // this request uses group 220.
            Assert.Equal(-1002, taken.Code);
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from pendingOrder where uid = 32")));
        }
    }
}
