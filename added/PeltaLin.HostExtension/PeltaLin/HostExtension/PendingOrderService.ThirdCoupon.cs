/*
 * Voids an order that a third-party group coupon paid for. The order and its session must both
 * still be there. The session's table, coupon uids and coupon cost uids are read first, then the
 * order and session are soft-deleted and the coupon rows removed in one transaction. The dto lists
 * what went, so terminals drop it.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// The void of an order paid by a third-party group coupon: the order, its coupons and coupon
    /// costs and its table session are removed, so the table is empty again.
    /// </summary>
    partial class PendingOrderService
    {
        /// <summary>
        /// The live order of a table session (the order row only), or null.
        /// </summary>
        public PendingOrder GetPendingOrderByTableStatusUid(int userId, long tableStatusUid)
        {
            // Opens and closes its own connection, unlike the overload that takes one.
            using (var conn = CreateHostConn(userId))
            {
                return conn.GetDataTable("select * from pendingOrder where userId = @userId and tableStatusUid = @tableStatusUid and del = 0",
                    CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@tableStatusUid", tableStatusUid)).FirstOrDefault(PendingOrder.Create);
            }
        }

        public bool DeleteByThirdCoupon(int userId, string deviceId, long pendingOrderUid, long tableStatusUid, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            simpleDto = null;
            using (var conn = CreateHostConn(userId))
            {
                // If the order is not found on that session, nothing is written, false is returned
                // and simpleDto stays null.
                if (!hasPendingOrder(conn, userId, tableStatusUid, pendingOrderUid))
                {
                    return false;
                }
                // The session is read before it is deleted so the dto can name its table; a null
                // result gives an empty TableUids.
                var status = new TableStatusService().GetTableStatusVersion(conn, userId, tableStatusUid);
                var thirdCouponService = new OrderThirdCouponInfoService();
                var couponCostService = new PendingOrderCouponCostService();
                // The uids are collected before removal, because the dto must list the coupon rows
                // that are about to go.
                var couponUids = thirdCouponService.GetUidsByPendingOrder(conn, userId, pendingOrderUid);
                var couponCostUids = couponCostService.GetUidsByPendingOrder(conn, userId, pendingOrderUid);
                using (var tran = conn.BeginTransaction())
                {
                    // Order and session are soft-deleted with the deviceId, while the coupon rows
                    // are removed through their services; all four changes commit together.
                    SoftDelete(tran, "pendingOrder", userId, deviceId, new List<long> { pendingOrderUid });
                    SoftDelete(tran, "tableStatus", userId, deviceId, new List<long> { tableStatusUid });
                    thirdCouponService.RemoveByPendingOrderUid(tran, userId, pendingOrderUid);
                    couponCostService.RemoveByPendingOrderUid(tran, userId, pendingOrderUid);
                    tran.Commit();
                }
                simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto
                {
                    TableUids = status == null ? new List<long>() : new List<long> { status.TableUid },
                    DeletePendingOrderUIds = new[] { pendingOrderUid },
                    DeleteTableStatusUIds = new[] { tableStatusUid },
                    DeleteThirdCouponInfoUids = couponUids,
                    DeleteCouponCostUids = couponCostUids
                };
                return true;
            }
        }
    }
}
