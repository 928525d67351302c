using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.Objects;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    partial class PendingOrderService
    {
        /// <summary>
        /// 在线支付 (SelfServicePayOnlineAction): the online payments of a table's held order, given as
        /// the Domain's records, are attached to the stored order (a payment stored before under the
        /// same uid is replaced); the order and its table session move to their next version with the
        /// paying device as UpdatedBy. Fails when the session no longer holds the order.
        /// </summary>
        public bool PayOnline(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderPayment> payments, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            int userId = order.UserId > 0 ? order.UserId : tableStatus.UserId;
            var paid = (payments ?? Enumerable.Empty<PendingOrderPayment>()).ToList();
            using (var conn = CreateHostConn(userId))
            {
                if (!hasPendingOrder(conn, userId, tableStatus.Uid, order.Uid))
                {
                    msg = "订单已不存在，请刷新后操作！";
                    return false;
                }
                using (var tran = conn.BeginTransaction())
                {
                    if (paid.Any())
                    {
                        tran.ExecuteNonQuery("delete from pendingOrderPayment where userId = @userId and pendingOrderUid = @pendingOrderUid and uid in (@uids)",
                            P("@userId", userId), P("@pendingOrderUid", order.Uid), P("@uids", paid.Select(i => i.Uid).ToList()));
                    }
                    InsertPayments(tran, userId, order.Uid, tableStatus.Uid, paid);
                    TouchOrders(tran, userId, order.UpdatedBy, new List<long> { order.Uid });
                    TouchTableStatus(tran, userId, order.UpdatedBy, tableStatus.Uid);
                    tran.Commit();
                }
            }
            simpleDto = CreateStatusAndOrderDto(userId, new[] { tableStatus.Uid }, new List<long> { order.Uid });
            return true;
        }
    }
}
