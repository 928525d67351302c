/*
 * Locks table statuses per user and status uid. Beyond the same device check used for tables, it
 * also rejects actions on a status that another device has deleted or changed since the caller
 * read it. The metadata check runs first, then the stored row version is compared.
 */
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;

namespace PeltaLin.HostExtension.DataServices
{
    internal class TableStatusLockset : Lockset<TableStatusMeta>
    {
        public static string tableStatusName = "TableStatus";

        public TableStatusLockset(int userId, bool isBlock = true)
            : base(userId, isBlock)
        {
        }

        protected override object GetLockKey(TableStatusMeta t)
        {
            // For user 5 and status 42 the key is "TableStatus.5.42".
            return string.Format("TableStatus.{0}.{1}", this.userId, t.TableStatusUid);
        }

        public override bool isNeedLock(TableStatusMeta t)
        {
            return t.TableStatusUid != 0;
        }

        public override string getHostMetaTableName()
        {
            return tableStatusName;
        }

        public override long getHostMetaRowUid(TableStatusMeta meta)
        {
            return meta.TableStatusUid;
        }

        public  override bool CheckMetaNotSync(ISQLExecutor conn, TableStatusMeta tableStatusMeta, out ActionResponse res) {
                res = null;

            HostMetadataService hostMetadataService = new HostMetadataService();
            HostMetadata r1 = hostMetadataService.Get(conn, this.userId, tableStatusName, tableStatusMeta.TableStatusUid);
            // When another device holds the metadata row, the action is refused with -1001 before
            // any version is read.
            if (r1 != null && r1.DeviceId != tableStatusMeta.DeviceId) {
                String msg = string.Format("此桌台正在被{0}登陆的员工{1}锁定", r1.DeviceName, r1.CashierName);
                res = ActionResponse.Create(-1001, msg, false);
                return false;
            }

            TableStatusService t = new TableStatusService();
            PeltaLin.Domain.Objects.TableStatus dbVer = t.GetTableStatusVersion(conn, this.userId, tableStatusMeta.TableStatusUid);
            // With no stored status there is nothing to compare, so the action is allowed.
            if (dbVer == null) {
                return true;
            }
            // A status whose stored row is marked deleted is refused with -1002.
            if (dbVer.Del) {
                String msg = string.Format("其它设备已删除此桌台数据，请刷新");
                res = ActionResponse.Create(-1002, msg, false);
                return false;
            }
            // For example, if the caller read version 3 and the stored version is 5, last updated
            // by another device, the action is rejected with -1002. If the stored update came from
            // the caller's own device, an older version still passes.
            if (dbVer.UpdatedBy != tableStatusMeta.DeviceId && tableStatusMeta.TableStatusRowVersion < dbVer.RowVersion) {
                String msg = string.Format("其它设备已修改此桌台数据，请刷新后再操作");
                res = ActionResponse.Create(-1002, msg, false);
                return false;
            }

            return true;
        }
    }
}
