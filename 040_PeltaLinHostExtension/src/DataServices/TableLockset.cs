/*
 * Supplies the lock rules for tables. Lock keys are built per user and table uid, a uid of 0 needs
 * no lock, and the check refuses an action when host metadata shows the table held by another
 * device.
 */
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;

namespace PeltaLin.HostExtension.DataServices
{
    internal class TableLockset : Lockset<TableMeta>
    {
        public static string tableName = "Table";

        public TableLockset(int userId, bool isBlock = true)
            : base(userId, isBlock)
        {
        }

        protected override object GetLockKey(TableMeta meta)
        {
            // For user 5 and table 42 the key is "Table.5.42".
            return string.Format("Table.{0}.{1}", this.userId, meta.TableUid);
        }

        public override bool isNeedLock(TableMeta meta)
        {
            return meta.TableUid != 0;
        }

        public override string getHostMetaTableName()
        {
            return tableName;
        }

        public override long getHostMetaRowUid(TableMeta meta)
        {
            return meta.TableUid;
        }

        public override bool CheckMetaNotSync(ISQLExecutor conn, TableMeta tableMeta, out ActionResponse res)
        {
            HostMetadataService hostMetadataService = new HostMetadataService();
            // Returns true with res null when no metadata row exists or the same device holds it.
            // Otherwise it returns false with code -1001 naming the holding device and cashier.
            HostMetadata r1 = hostMetadataService.Get(conn, this.userId, tableName, tableMeta.TableUid);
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
