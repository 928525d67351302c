/*
 * Supplies the lock rules for self orders. Lock keys are built per user and self-order uid, a uid
 * of 0 needs no lock, and the check refuses an action when host metadata shows the order held by
 * another device.
 */
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;

namespace PeltaLin.HostExtension.DataServices
{
    internal class SelfOrderLockset : Lockset<SelfOrderMeta>
    {
        public static string tableName = "SelfOrder";

        public SelfOrderLockset(int userId, bool isBlock = true)
            : base(userId, isBlock)
        {
        }

        protected override object GetLockKey(SelfOrderMeta meta)
        {
            // For user 5 and uid 42 the key is "SelfOrder.5.42", so locks on the same uid are
            // separate for each user.
            return string.Format("SelfOrder.{0}.{1}", this.userId, meta.SelfOrderUid);
        }

        public override bool isNeedLock(SelfOrderMeta meta)
        {
            return meta.SelfOrderUid != 0;
        }

        public override string getHostMetaTableName()
        {
            return tableName;
        }

        public override long getHostMetaRowUid(SelfOrderMeta meta)
        {
            return meta.SelfOrderUid;
        }

        public override bool CheckMetaNotSync(ISQLExecutor conn, SelfOrderMeta tableMeta, out ActionResponse res)
        {
            HostMetadataService hostMetadataService = new HostMetadataService();
            // Returns true with res null when no metadata row exists or the caller's own device
            // holds it. Otherwise it returns false with code -1001 and a message naming the
            // holding device and cashier.
            HostMetadata r1 = hostMetadataService.Get(conn, this.userId, tableName, tableMeta.SelfOrderUid);
            if (r1 != null && r1.DeviceId != tableMeta.DeviceId)
            {
                String msg = string.Format("此桌台正在被{0}登陆的员工{1}锁定", r1.DeviceName, r1.CashierName);
                res = ActionResponse.Create(-1001, msg, false);
                return false;
            }
            res = null;
            return true;
        }
    }
}
