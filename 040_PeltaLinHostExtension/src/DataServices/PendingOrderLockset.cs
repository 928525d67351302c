/*
 * Adapts the generic lockset to pending orders. Each order is keyed by user and order uid, orders
 * with uid 0 are not locked, and the conflict check looks first at host metadata and then at the
 * stored order's deletion flag and row version.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.DataServices
{
    /**
     * 挂单相关的锁
     */
    class PendingOrderLockset : Lockset<PendingOrderMeta>
    {
        public PendingOrderLockset(int userId, bool isBlock = true) : base(userId, isBlock)
        {
        }
        /// <summary>
        /// For example, user 12 and order 900 give "PendingOrder.12.900", so equal order uids under
        /// different users get different keys.
        /// </summary>
        protected override object GetLockKey(PendingOrderMeta t)
        {
            return string.Format("PendingOrder.{0}.{1}", userId, t.PendingOrderUid);
        }
        public override bool isNeedLock(PendingOrderMeta t)
        {
            return t.PendingOrderUid != 0;
        }
        public override string getHostMetaTableName()
        {
            return pendingOrderName;
        }
        public override long getHostMetaRowUid(PendingOrderMeta meta)
        {
            return meta.PendingOrderUid;
        }
        /// <summary>
        /// Rejects with -1001 when an active metadata row belongs to another device. Otherwise a
        /// missing order passes and a deleted order fails with -1002. An order last updated by
        /// another device fails with -1002 only when the caller's row version is older: caller
        /// version 3 against stored version 5 fails, while 5 against 5 passes. Updates made by the
        /// same device never fail on version.
        /// </summary>
        public override bool CheckMetaNotSync(ISQLExecutor conn, PendingOrderMeta pendingOrderMeta, out ActionResponse res)
        {
            res = null;
            // 判断有没有仍然活动的HostMetadata，以及能不能允许其锁定(只考虑当前订单“是否被某个员工锁定”这一条件)
            // 扩充后情况：如果该HostMetadata未失效且HostMetadata.DeviceId与当前订单的DeviceId不相同
            HostMetadataService HostMDService = new HostMetadataService();
            Objects.HostMetadata hostMetadata = HostMDService.Get(conn, userId, pendingOrderName, pendingOrderMeta.PendingOrderUid, false);
            if (hostMetadata != null && hostMetadata.DeviceId != pendingOrderMeta.DeviceId) // 存在“该hostmetadata未失效、Hostmetadata.DeviceId与当前挂单DeviceId不相同”
            {
                string strLockedMsg = string.Format("此订单正在被{0}登陆的员工{1}锁定", hostMetadata.DeviceName, hostMetadata.CashierName);
                res = ActionResponse.Create(-1001, strLockedMsg, false, 0, null);
                return false;
            }
            else //没有活动的HostMetadata 或者 Hostmetadata.DeviceId与当前订单的DeviceId相同
            {   //订单是否被其他设备已经删除了
                PendingOrderService pendingOrderService = new PendingOrderService();
                PeltaLin.Domain.Objects.PendingOrder HostPendingOrderFromDB = pendingOrderService.GetPendingOrderVersion(conn, userId, pendingOrderMeta.PendingOrderUid);
                // With no stored order there is nothing to conflict with, so the check passes.
                if (HostPendingOrderFromDB == null) { return true; }
                if (HostPendingOrderFromDB.Del)
                {
                    string tmpmsg = string.Format("其它设备已删除此订单，请刷新");
                    res = ActionResponse.Create(-1002, tmpmsg, false, 0, null);
                    return false;
                }
                else if (HostPendingOrderFromDB.UpdatedBy != pendingOrderMeta.DeviceId && pendingOrderMeta.PendingOrderRowVersion < HostPendingOrderFromDB.RowVersion)
                {
                    string tmpmsg = string.Format("其它设备已修改此订单，请刷新后再操作");
                    res = ActionResponse.Create(-1002, tmpmsg, false, 0, null);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Also used within this class as the table name for the metadata lookup. It is a public
        /// static field, so changing it affects every instance.
        /// </summary>
        public static string pendingOrderName = "PendingOrder";
    }
    public class PendingOrderMeta : TableStatusMeta
    {
        public long PendingOrderUid { get; set; }
        public long PendingOrderRowVersion { get; set; }
    }
}
