/*
 * Reads and writes rows of the hostSetting table through an ISQLExecutor, which may be a plain
 * connection or an open transaction. Single-row methods insert, update, look up or delete, and
 * AddOrUpdate combines Update and Add into an upsert by id. AddRange and syncCluster open their
 * own connection and transaction and commit only when every step succeeds.
 * IsCurrentDeviceSelfServiceOrderReceiver decides whether this device takes self-service orders,
 * preferring the newest host record over a system setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Objects.RequestDatas;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.DataServices
{
    public class HostSettingClientService : BaseDataService
    {
        public System.Data.Common.DbParameter[] CreateParameters(HostSetting data, string suff = "")
        {
            return new[]{
CreateHostDbParameter("@id" + suff, data.Id),
CreateHostDbParameter("@userId" + suff, data.UserId),
CreateHostDbParameter("@deviceId" + suff, data.DeviceId),
CreateHostDbParameter("@itemName" + suff, data.ItemName),
CreateHostDbParameter("@itemValue" + suff, data.ItemValue),
CreateHostDbParameter("@itemDesc" + suff, data.ItemDesc),
CreateHostDbParameter("@createDateTime" + suff, data.CreateDateTime),
CreateHostDbParameter("@updateDateTime" + suff, data.UpdateDateTime)
                };
        }

        public bool Add(ISQLExecutor conn, HostSetting data)
        {
            // One timestamp makes creation and update times equal on a new row, and it is written
            // back onto the caller's object.
            DateTime now = DateTime.Now;
            data.CreateDateTime = now;
            data.UpdateDateTime = now;
            string sql = @"INSERT INTO hostSetting (id,userId,deviceId,itemName,itemValue,itemDesc,createDateTime,updateDateTime)
                                  VALUES (@id,@userId,@deviceId,@itemName,@itemValue,@itemDesc,@createDateTime,@updateDateTime);";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        public HostSetting Get(ISQLExecutor conn, long id)
        {
            string sql = @"SELECT * FROM hostSetting WHERE id=@id ";
            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@id", id));
            // An id with no stored row yields null, as returnNullIfEmpty is set.
            return dt.FirstOrDefault<HostSetting>(o => HostSetting.Create(o), returnNullIfEmpty: true);
        }

        public HostSetting GetSelfServiceOrderReceiver(ISQLExecutor conn)
        {
            // Only enabled ("1") records qualify; among two such records, the one with the later
            // updateDateTime is returned.
            string sql = @"SELECT * FROM hostSetting WHERE itemName=@itemName AND itemValue=@itemValue ORDER BY updateDateTime DESC LIMIT 1 ";
            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@itemName", HostSettingType.SelfServiceOrder.ToString()), CreateHostDbParameter("@itemValue", "1"));
            return dt.FirstOrDefault<HostSetting>(o => HostSetting.Create(o), returnNullIfEmpty: true);
        }

        public HostSetting GetSelfServiceOrderSetting(ISQLExecutor conn)
        {
            // Takes the newest self-service-order record whatever its value, so a newer "0" record
            // hides an older "1".
            string sql = @"SELECT * FROM hostSetting WHERE itemName=@itemName ORDER BY updateDateTime DESC LIMIT 1 ";
            var dt = conn.GetDataTable(sql, CreateHostDbParameter("@itemName", HostSettingType.SelfServiceOrder.ToString()));
            return dt.FirstOrDefault<HostSetting>(o => HostSetting.Create(o), returnNullIfEmpty: true);
        }

        /// <summary>
        /// True when the newest host record is "1" and its DeviceId matches this device, ignoring
        /// case; with no record or a failed query, the helpOrderReceiver system setting decides
        /// instead.
        /// </summary>
        public bool IsCurrentDeviceSelfServiceOrderReceiver()
        {
            //以主机记录为准
            try
            {
                using (var conn = CreateHostConn(0))
                {
                    var setting = GetSelfServiceOrderSetting(conn);
                    if (setting != null)
                    {
                        // An existing record settles the answer even when disabled or owned by
                        // another device.
                        return setting.ItemValue == "1"
                                && string.Equals(setting.DeviceId, PosClientContext.DeviceId, StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            catch { }

            // Reached when no host record exists or the host query threw, as exceptions are
            // swallowed above.
            var systemSettingService = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);
            // A missing key defaults to "0", so the answer is false unless the setting is exactly
            // "1".
            return systemSettingService.GetValue(SystemSettingKey.helpOrderReceiver, "0") == "1";
        }

        public bool Update(ISQLExecutor conn, HostSetting data)
        {
            // Matches by id and writes the caller's values, createDateTime included; unlike Add,
            // no timestamps are stamped here.
            string sql = @"UPDATE hostSetting SET deviceId=@deviceId,itemName=@itemName,itemValue=@itemValue,itemDesc=@itemDesc,createDateTime=@createDateTime,
                   updateDateTime=@updateDateTime WHERE id=@id ";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        public bool Remove(ISQLExecutor conn, IEnumerable<long> ids)
        {
            string sql = @"delete from hostSetting where id in (@ids)";
            return conn.ExecuteNonQuery(sql, new[]{
                this.CreateHostDbParameter("@ids",ids)
            }) > 0;
        }
        /// <summary>
        /// Upsert by id: if Update changes no row, e.g. id 7 is not stored yet, the row is inserted
        /// and Add's result decides success.
        /// </summary>
        public bool AddOrUpdate(ISQLExecutor conn, HostSetting config)
        {
            if (!Update(conn, config))
            {
                return Add(conn, config);
            }
            return true;
        }

        /// <summary>
        /// With isFullSync the whole table is replaced by data and deleteIds is ignored; null data
        /// leaves the table empty. Otherwise deleteIds go first, then each item is upserted. Any
        /// failure or exception rolls everything back.
        /// </summary>
        public bool AddRange(bool isFullSync, IEnumerable<HostSetting> data, IEnumerable<long> deleteIds)
        {
            using (ConnectionWrapper conn = CreateHostConn())
            {
                using (TransactionWrapper tran = conn.BeginTransaction())
                {
                    try
                    {
                        if (isFullSync)
                        {
                            LoggerFactory.GetLogger().Info(string.Format("全量更新客户端HostSetting数据"));
                            if (data == null)
                            {
                                data = new List<HostSetting>();
                            }

                            string deleteSql = @"delete from hostSetting";
                            // The wipe shares the transaction, so a failed batch insert restores
                            // the deleted rows.
                            tran.ExecuteNonQuery(deleteSql);

                            if (!this.BatchAdd(tran, "hostSetting", data, CreateParameters))
                            {
                                tran.Rollback();
                                return false;
                            }
                        }
                        else
                        {
                            if (deleteIds != null && deleteIds.Any())
                            {
                                string deleteSql = @"delete from hostSetting where id in (@ids)";
                                tran.ExecuteNonQuery(deleteSql, new[]{
                                    this.CreateHostDbParameter("@ids",deleteIds)
                                });
                            }

                            if (data != null && data.Any())
                            {
                                foreach (HostSetting info in data)
                                {
                                    // The first failed upsert undoes the deletes and earlier
                                    // upserts of this call.
                                    if (!AddOrUpdate(tran, info))
                                    {
                                        tran.Rollback();
                                        return false;
                                    }
                                }
                            }
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Upserts each setting in one transaction on CreateHostConn(userId); a null or empty list
        /// returns true without opening a connection, and nothing is deleted.
        /// </summary>
        public bool syncCluster(int userId, IEnumerable<HostSetting> hostSettings)
        {
            if (hostSettings == null || !hostSettings.Any())
            {
                return true;
            }

            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                using (TransactionWrapper tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (HostSetting info in hostSettings)
                        {
                            if (!AddOrUpdate(tran, info))
                            {
                                tran.Rollback();
                                return false;
                            }
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
