/*
 * Calls the host's action handler directly with actions from device dev-a for user 1, then checks
 * the response and the stored rows. The constructor rebuilds the host database and seeds two table
 * sessions at known row versions: 21 for table 201 with order 31, and 22 for table 202 with order
 * 32. Send with a TableRowModel is shorthand for the automatic clear action; the other Send takes
 * any action code.
 */
using System;
using System.Data.SQLite;
using System.IO;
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
    /// Table and order actions of the newer host form handled by the host's action handler over the
    /// host's database: the automatic clear after a self-service online payment (the paid order is
    /// finished and removed with its table session; a stale version is refused) and the payments
    /// taken on a table (收款: they replace the order's payments; a gone order is refused), and the
    /// handler's cluster sync of another host's rows (a coupon deleted there is deleted here).
    /// </summary>
    [Collection("Domain database")]
    public class HostTableOrderActionsTests : IDisposable
    {
        public HostTableOrderActionsTests()
        {
            PeltaLin.Core.InstanceFactory.Current.MapDelegateIfNotExit<PeltaLin.Core.ILogger>(() => new PeltaLin.Infrastructure.Data.Log.Log4NetWrapper());
            HostService.HostDatabase.Create();
            Execute(@"
insert into tableStatus(uid, userId, tableUid, regionUid, groupUid, pendingOrderUid, status, rowVersion, del, updatedBy) values
 (21, 1, 201, 1, 21, 31, 3, 2, 0, 'dev-a'), (22, 1, 202, 1, 22, 32, 3, 1, 0, 'dev-a');
insert into pendingOrder(uid, userId, tableUid, tableStatusUid, state, totalAmount, rowVersion, del, updatedBy) values
 (31, 1, 201, 21, 2, 58, 4, 0, 'dev-a'), (32, 1, 202, 22, 2, 12, 5, 0, 'dev-b');");
        }

        public void Dispose()
        {
            // Releases pooled SQLite connections so that no handle to the database outlives the
            // test.
            SQLiteConnection.ClearAllPools();
        }

        private static ActionResponse Send(TableRowModel data)
        {
            return Send(ActionCodes.SelfServicePayOnlineAutoClear, data);
        }

        private static ActionResponse Send(int actionType, object data)
        {
            var item = new ActionItem { ActionType = actionType, FromDeviceId = "dev-a", TimeStamp = DateTime.Now };
            item.SetActionData(data);
            var e = new SocketAsyncEventArgs { UserToken = new AsyncUserToken { UserId = 1, DeviceId = "dev-a" } };
            return new HostActionHandler().OnExtensionAction(item, e);
        }

        [Fact]
        public void A_paid_self_service_order_clears_its_table_and_a_stale_one_is_refused()
        {
            // Versions 2 and 4 match the seeded session 21 and order 31, so the clear goes
            // through.
            var response = Send(new TableRowModel { TableUid = 201, TableStatusUid = 21, TableStatusRowVersion = 2, PendingOrderUid = 31, PendingOrderRowVersion = 4 });

            Assert.True(response.Code == 0, response.Message);
            Assert.Equal(ActionCodes.ChangeTableStatusAndPendingOrderSimpleDtoSync, response.NotifyClientActionType);
            var dto = response.GetNotifyData<ChangeTableStatusAndPendingOrderSimpleDto>();
            Assert.Equal(new long[] { 31 }, dto.DeletePendingOrderUIds);
            Assert.Equal(new long[] { 21 }, dto.DeleteTableStatusUIds);
            Assert.Equal(new long[] { 201 }, dto.TableUids);
            // Both rows are soft-deleted, with del set to 1, and the order's state moves from 2 to
            // 4.
            Assert.Equal(1L, Convert.ToInt64(Scalar("select del from tableStatus where uid = 21")));
            Assert.Equal(1L, Convert.ToInt64(Scalar("select del from pendingOrder where uid = 31")));
            Assert.Equal(4L, Convert.ToInt64(Scalar("select state from pendingOrder where uid = 31")));

            // order 32 was changed by another device after this terminal read version 3 of it
            var stale = Send(new TableRowModel { TableUid = 202, TableStatusUid = 22, TableStatusRowVersion = 1, PendingOrderUid = 32, PendingOrderRowVersion = 3 });
            // Order 32 is stored at version 5 while the request claims 3, so the clear is refused
            // and neither row changes.
            Assert.NotEqual(0, stale.Code);
            Assert.Equal(0L, Convert.ToInt64(Scalar("select del from pendingOrder where uid = 32")));
            Assert.Equal(0L, Convert.ToInt64(Scalar("select del from tableStatus where uid = 22")));
        }

        [Fact]
        public void Payments_taken_on_a_table_replace_the_orders_payments()
        {
            // Session version 1 and order version 5 match the seeded rows for table 202. The
            // single cash payment of 12 equals the order's total.
            var request = new AddPendingOrderPaymentRequestModel
            {
                TableStatus = new PeltaLin.Domain.Objects.TableStatus { Uid = 22, UserId = 1, RowVersion = 1 },
                Order = new PeltaLin.Domain.Objects.PendingOrder { Uid = 32, UserId = 1, RowVersion = 5 },
                OrderPayments = new[] { new PeltaLin.Domain.Objects.PendingOrderPayment { Uid = 901, PayMethodCode = 1, PayMethod = "Cash", Amount = 12 } }
            };
            var response = Send(ActionCodes.ShouKuan, request);

            Assert.True(response.Code == 0, response.Message);
            var dto = response.GetNotifyData<ChangeTableStatusAndPendingOrderSimpleDto>();
            var order = Assert.Single(dto.OrderExtends);
            Assert.Equal(12m, Assert.Single(order.Payments).Amount);
            // Order version 5 becomes 6.
            Assert.Equal(6L, order.Order.RowVersion);
            Assert.Equal(32L, Convert.ToInt64(Scalar("select pendingOrderUid from pendingOrderPayment where uid = 901")));

            // an order that is no longer on the host is refused, and nothing is stored for it
            request.Order = new PeltaLin.Domain.Objects.PendingOrder { Uid = 39, UserId = 1, RowVersion = 1 };
            // Order 39 was never seeded, so the handler finds no order to attach payment 902 to.
            request.OrderPayments = new[] { new PeltaLin.Domain.Objects.PendingOrderPayment { Uid = 902, Amount = 5 } };
            Assert.NotEqual(0, Send(ActionCodes.ShouKuan, request).Code);
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from pendingOrderPayment where uid = 902")));
        }

        [Fact]
        public void A_coupon_deleted_on_another_host_is_deleted_here_by_the_cluster_sync()
        {
            // Seeds coupon 61 on order 31 as not deleted, with equal created and updated times.
            Execute(@"insert into thirdCouponInfo(uid, userId, pendingOrderUid, caption, code, del, createdDateTime, updatedDateTime)
 values (61, 1, 31, 'coupon', 'c-61', 0, '2026-01-01 10:00:00', '2026-01-01 10:00:00');");
            // The incoming copy of coupon 61 has Del set and an update time five minutes after the
            // stored row's.
            var deleted = new PeltaLin.Domain.Objects.OrderThirdCouponInfo
            {
                Uid = 61, UserId = 1, PendingOrderUid = 31, Caption = "coupon", Code = "c-61", Del = true,
                CreatedDateTime = new DateTime(2026, 1, 1, 10, 0, 0), UpdatedDateTime = new DateTime(2026, 1, 1, 10, 5, 0)
            };

            // The model carries only ThirdCouponInfos; its other collections stay unset.
            Assert.True(new HostActionHandler().HandleClusterInitModel(1, new ClusterInitModel { ThirdCouponInfos = new[] { deleted } }));

            Assert.Equal(1L, Convert.ToInt64(Scalar("select del from thirdCouponInfo where uid = 61")));
        }
    }
}
