using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 点单并收银 (DianDanAndShouYinAction): the table session and its settled order (lines and
    /// payments) are stored in one transaction; with isClearTable the order is finished and both
    /// are removed at once, as the paid table is cleared.
    /// </summary>
    partial class PendingOrderService
    {
        public bool DianDanAndShouYin(TableStatus tableStatus, PendingOrder order, IEnumerable<PendingOrderItem> orderItems, IEnumerable<PendingOrderPayment> payments,
            bool isClearTable, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            msg = null;
            simpleDto = null;
            int userId = order.UserId > 0 ? order.UserId : tableStatus.UserId;
            tableStatus.UserId = userId;
            tableStatus.PendingOrderUid = order.Uid;
            order.TableStatusUid = tableStatus.Uid;
            using (var conn = CreateHostConn(userId))
            {
                using (var tran = conn.BeginTransaction())
                {
                    SaveTableStatus(tran, tableStatus);
                    SaveOrderExtend(tran, userId, new PendingOrderExtend { Order = order, Items = orderItems, Payments = payments });
                    if (isClearTable)
                    {
                        tran.ExecuteNonQuery("update pendingOrder set state = @finish where userId = @userId and uid = @uid",
                            CreateHostDbParameter("@finish", (short)PendingOrderState.Finish), CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@uid", order.Uid));
                        SoftDelete(tran, "pendingOrder", userId, order.UpdatedBy, new List<long> { order.Uid });
                        SoftDelete(tran, "tableStatus", userId, tableStatus.UpdatedBy, new List<long> { tableStatus.Uid });
                    }
                    tran.Commit();
                }
            }
            if (isClearTable)
            {
                simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto
                {
                    TableUids = new[] { tableStatus.TableUid },
                    DeletePendingOrderUIds = new[] { order.Uid },
                    DeleteTableStatusUIds = new[] { tableStatus.Uid }
                };
                return true;
            }
            simpleDto = CreateOrderDto(userId, new List<long> { order.Uid });
            var statuses = new TableStatusService().GetTableStatusByUids(userId, new[] { tableStatus.Uid }).ToList();
            simpleDto.TableStatuses = statuses;
            simpleDto.TableUids = statuses.Select(i => i.TableUid).ToList();
            return true;
        }
    }

    public partial class TableStatusService
    {
        /// <summary>
        /// True when the table has a live session of another group than the given one (another
        /// device opened it).
        /// </summary>
        public bool hasTableStatus(int userId, long tableUid, long groupUid)
        {
            using (var conn = CreateHostConn(userId))
            {
                return hasTableStatus(conn, userId, tableUid, groupUid);
            }
        }
    }
}
