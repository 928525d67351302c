/*
 * Stores per-user, per-device settings in the hostSetting table, with each row tagged by an item
 * name from HostSettingType; the code here handles two of them, a once-per-day FullSync marker and
 * the SelfServiceOrder switch. Overloads that take only a userId open their own connection with
 * CreateHostConn and hand it to the ISQLExecutor overloads, which run parameterized SQL. The
 * self-service switch lives in one row per user. Opening and closing it rewrite that row's
 * deviceId, itemValue and isDel instead of inserting or deleting rows, so a later open can revive
 * the same row by id. GetListBySyncDateTime reads those rows back either in full or as changes
 * since a given time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.DataServices
{
    public class HostSettingService : BaseDataService
    {
        #region CreateParameters

        public DbParameter[] CreateParameters(HostSetting data)
        {
            return new DbParameter[] {
					CreateHostDbParameter("@userId", data.UserId),
                    CreateHostDbParameter("@deviceId", data.DeviceId),
                    CreateHostDbParameter("@itemName", data.ItemName),
                    CreateHostDbParameter("@itemValue", data.ItemValue),
                    CreateHostDbParameter("@itemDesc", data.ItemDesc),
                    CreateHostDbParameter("@createDateTime", data.CreateDateTime),
                    CreateHostDbParameter("@updateDateTime", data.UpdateDateTime),
                    CreateHostDbParameter("@isDel", data.IsDel)
             };
        }


        #endregion

        #region DB
        
        public bool Add(ISQLExecutor conn, HostSetting data)
        {
            // Both timestamps get the same local-time instant, and the caller's object is changed
            // in place, so the caller sees the stored times after the call.
            var now = DateTime.Now;
            data.CreateDateTime = now;
            data.UpdateDateTime = now;
            var sql = @"INSERT INTO hostSetting (userId,deviceId,itemName,itemValue,itemDesc,createDateTime,updateDateTime)
                                  VALUES (@userId,@deviceId,@itemName,@itemValue,@itemDesc,@createDateTime,@updateDateTime);";

            // True when the insert affected at least one row.
            var result = conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
            return result;
        }

        public HostSetting Get(ISQLExecutor conn, long id)
        {
            var sql = "SELECT * FROM hostSetting WHERE id=@id ";
            var dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@id", id));
            // Maps the first returned row, if there is one, through HostSetting.Create.
            var data = dataTable.FirstOrDefault(o => HostSetting.Create(o));
            return data;
        }
        #endregion

        #region 增量全量相关
        /// <summary>
        /// 当日该设备还没全量同步过,需要全量更新,并记录本次全量同步
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public bool IsNeedFullSyncByInit(int userId, string deviceId)
        {
            using (var conn = CreateHostConn(userId))
            {
                return IsNeedFullSyncByInit(conn, userId, deviceId);
            }
        }
        /// <summary>
        /// Check and record in one step: it looks for a FullSync row for this user and device
        /// created today, and inserts one if none exists. So the first call for a device on a given
        /// local day returns true, and later calls that day return false until DelFullSync removes
        /// the marker.
        /// </summary>
        public bool IsNeedFullSyncByInit(ISQLExecutor conn, int userId, string deviceId)
        {
            var nowDate = DateTime.Now;
            // Builds the bounds of the current local day: at 15:20 the window runs from
            // 00:00:00.000 to 23:59:59.999 of that date, both ends inclusive in the query.
            var startDate = new DateTime(nowDate.Year, nowDate.Month, nowDate.Day, 0, 0, 0, 0);
            var endDate = new DateTime(nowDate.Year, nowDate.Month, nowDate.Day, 23, 59, 59, 999);
            var sql = "SELECT id,deviceId,itemValue FROM hostSetting WHERE userId=@userId and deviceId=@deviceId and itemName=@itemName and createDateTime>=@startDateTime and createDateTime<=@endDateTime limit 1";
            var dataTable = conn.GetDataTable(sql,
                CreateHostDbParameter("@userId", userId),
                CreateHostDbParameter("@deviceId", deviceId),
                CreateHostDbParameter("@itemName", HostSettingType.FullSync.ToString()),
                CreateHostDbParameter("@startDateTime", startDate),
                CreateHostDbParameter("@endDateTime", endDate));

            // Only the row count matters below, so just three columns are mapped.
            var result = dataTable.ToObjects(row => new HostSetting
            {
                Id = row.GetValue<long>("id", 0),
                DeviceId = row.GetValue<string>("deviceId"),
                ItemValue = row.GetValue<string>("itemValue")
            });

            if (result.Count <= 0) //在今天,这个新机子第一次进来就不用清除以前数据
            {
                var setting = new HostSetting()
                {
                    UserId = userId,
                    DeviceId = deviceId,
                    ItemName = HostSettingType.FullSync.ToString(),
                    ItemValue = "1",
                };
                // The insert's result is not checked, so true is returned whether or not the row
                // was written.
                Add(conn, setting);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes FullSync markers for every user and device on this connection whose
        /// updateDateTime is at or before the given time. Devices that lose today's marker get true
        /// again from IsNeedFullSyncByInit. Returns true only if at least one row was deleted.
        /// </summary>
        public bool DelFullSync(ISQLExecutor conn, DateTime updateDateTime)
        {
            var sql = @"DELETE FROM hostSetting WHERE updateDateTime<=@updateDateTime and itemName=@itemName ";
            var result = conn.ExecuteNonQuery(sql, CreateHostDbParameter("@updateDateTime", updateDateTime), CreateHostDbParameter("@itemName", HostSettingType.FullSync.ToString())) > 0;

            return result;
        }
        #endregion

        #region 开启｜关闭自助下单
        /// <summary>
        /// Ignores isDel, so soft-deleted rows are returned too. Callers use IsDel to tell an
        /// active switch from a closed one.
        /// </summary>
        public HostSetting GetSelfServiceOrderWithDel(ISQLExecutor conn, int userId, string deviceId)
        {
            var sql = "SELECT * FROM hostSetting WHERE userId=@userId AND deviceId=@deviceId AND itemName=@itemName ";
            var dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@deviceId", deviceId), CreateHostDbParameter("@itemName", HostSettingType.SelfServiceOrder.ToString()));
            var data = dataTable.FirstOrDefault(o => HostSetting.Create(o));
            return data;
        }

        /// <summary>
        /// Revives a row by id for the given device: it sets itemValue to 1, clears isDel and
        /// refreshes updateDateTime. The itemName filter keeps the update on a SelfServiceOrder row
        /// even if the id is passed wrongly.
        /// </summary>
        public bool OpenSelfServiceOrder(ISQLExecutor conn, long id, string deviceId)
        {
            var sql = "UPDATE hostSetting SET deviceId=@deviceId,itemValue=1,isDel=0,updateDateTime=@updateDateTime WHERE id=@id AND itemName=@itemName ";
            var rs = conn.ExecuteNonQuery(sql, CreateHostDbParameter("@id", id),
                CreateHostDbParameter("@itemName", HostSettingType.SelfServiceOrder.ToString()),
                CreateHostDbParameter("@deviceId", deviceId),
                CreateHostDbParameter("@updateDateTime", DateTime.Now));
            return rs > 0;
        }

        /// <summary>
        /// Returns true on every path. msg and simpleDto are only non-null when a row was actually
        /// closed, and simpleDto then carries that row's id in DeleteHostSettingIds.
        /// </summary>
        public bool CloseSelfServiceOrder(int userId, string deviceId, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            using (var conn = CreateHostConn(userId))
            {
                var hostSetting = GetSelfServiceOrderWithDel(conn, userId, deviceId);

                if (hostSetting == null || hostSetting.IsDel)
                {
                    simpleDto = null;
                    msg = null;
                    return true; //切换成功,但是原来某台设备没有使用自助点单
                }

                // A soft delete: the row stays, so OpenSelfServiceOrder can later bring it back by
                // id.
                var sql = "UPDATE hostSetting SET itemValue=0,isDel=1,updateDateTime=@updateDateTime WHERE id=@id AND itemName=@itemName";
                var rs = conn.ExecuteNonQuery(sql,
                    CreateHostDbParameter("@id", hostSetting.Id),
                    CreateHostDbParameter("@itemName", HostSettingType.SelfServiceOrder.ToString()),
                    CreateHostDbParameter("@updateDateTime", DateTime.Now)) > 0;
                if (rs)
                {
                    simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto();
                    simpleDto.DeleteHostSettingIds = new List<long> { hostSetting.Id };
                    msg = "关闭" + deviceId + "设备自助接单";
                }
                else
                {
                    simpleDto = null;
                    msg = null;
                }
                return true;
            }
        }

        /// <summary>
        /// Reads every active self-service row through an area-level connection and groups device
        /// ids by userId. For example, rows (5,"A"), (5,"B") and (7,"C") give {5:["A","B"],
        /// 7:["C"]}. ToObjects is used only to walk the rows; its returned list is discarded.
        /// </summary>
        public Dictionary<int, List<string>> GetEnableSelfServiceOrders(int areaId)
        {
            using (var conn = CreateHostConnByArea(areaId))
            {
                var result = new Dictionary<int, List<string>>();
                var sql = "SELECT userId,deviceId FROM hostSetting WHERE itemName=@itemName and isDel=0";
                var dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@itemName", HostSettingType.SelfServiceOrder.ToString()));
                dataTable.ToObjects(row =>
                {
                    var userId = row.GetValue<int>("userId", 0);
                    var deviceId = row.GetValue<string>("deviceId");
                    List<string> deviceIds;
                    if (!result.TryGetValue(userId, out deviceIds))
                    {
                        deviceIds = new List<string>();
                        result[userId] = deviceIds;
                    }
                    deviceIds.Add(deviceId);
                    return userId;
                });
                return result;
            }
        }

        /// <summary>
        /// Cases are checked in order: no row means insert one; a soft-deleted row is revived for
        /// this device; a row already on this device is left alone; a row active on another device
        /// is moved only when forceEnable is set. Only that last refused case returns false.
        /// </summary>
        public bool OpenSelfServiceOrder(int userId, string deviceId, bool forceEnable, out string msg, out ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            using (var conn = CreateHostConn(userId))
            {
                // limit 1 with no deviceId filter reads the user's single self-service row,
                // whichever device currently holds it.
                var sql = "SELECT id,deviceId,isDel FROM hostSetting WHERE userId=@userId and itemName=@itemName limit 1";
                var dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@itemName", HostSettingType.SelfServiceOrder.ToString()));
                var existData = dataTable.FirstOrDefault(row =>
                    new HostSetting
                    {
                        Id = row.GetValue<long>("id", 0),
                        DeviceId = row.GetValue<string>("deviceId"),
                        IsDel = row.GetValue<bool>("isDel")
                    }
                  );
                if (existData == null)
                {
                    existData = new HostSetting
                    {
                        UserId = userId,
                        DeviceId = deviceId,
                        ItemName = HostSettingType.SelfServiceOrder.ToString(),
                        ItemValue = "1",
                    };
                    Add(conn, existData);

                    msg = deviceId + "设备开启自助接单";
                    simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto();
                    // Reads back by user and device so the DTO carries the stored row, with the id
                    // and timestamps the database assigned.
                    simpleDto.HostSettings = new List<HostSetting> { GetSelfServiceOrderWithDel(conn, userId, deviceId) };
                    return true;
                }

                if (existData.IsDel)
                {
                    OpenSelfServiceOrder(conn, existData.Id, deviceId);
                    existData.IsDel = false;
                    existData.DeviceId = deviceId;
                    existData.ItemValue = "1";
                    existData.UpdateDateTime = DateTime.Now;

                    msg = deviceId + "设备开启自助接单";
                    simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto();
                    // Re-reads by id so the DTO reflects the database after the update rather than
                    // the in-memory copy.
                    simpleDto.HostSettings = new List<HostSetting> { Get(conn, existData.Id) };
                    return true;
                }

                if (existData.DeviceId == deviceId)
                {
                    msg = deviceId + "该设备已开启自助接单，无需重复操作";
                    simpleDto = null;
                    return true;
                }

                if (forceEnable)
                {
                    // Moving the one row to the new device also takes the switch away from the old
                    // device.
                    OpenSelfServiceOrder(conn, existData.Id, deviceId);

                    msg = "自助接单由" + existData.DeviceId + "设备切换到" + deviceId + "设备";
                    simpleDto = new ChangeTableStatusAndPendingOrderSimpleDto();
                    simpleDto.HostSettings = new List<HostSetting> { Get(conn, existData.Id) };
                    return true;
                }
                msg = "已在" + existData.DeviceId + "设备开启了自助接单，无需重复开启";
                simpleDto = null;
                return false;
            }
        }
        #endregion
        #region CreateArea
        /// <summary>
        /// With no sync time, or the default DateTime, only active rows are returned as a full set.
        /// Otherwise every self-service row updated after the time is returned, soft-deleted ones
        /// included, so closes show up as changes.
        /// </summary>
        public List<HostSetting> GetListBySyncDateTime(ISQLExecutor conn, int userId, DateTime? syncDateTime)
        {
            string sql;
            if (!syncDateTime.HasValue || syncDateTime == default(DateTime))
            {
                sql = "select * from hostSetting where userId=@userId and isDel=0 and itemName=@itemName ";
            }
            else
            {
                sql = "select * from hostSetting where userId=@userId and updateDateTime > @syncDateTime and itemName=@itemName ";
            }

            // @syncDateTime is passed for both queries even though the full-set query does not
            // reference it.
            var dataTable = conn.GetDataTable(sql, CreateHostDbParameter("@userId", userId), CreateHostDbParameter("@syncDateTime", syncDateTime),
                CreateHostDbParameter("@itemName", HostSettingType.SelfServiceOrder.ToString()));
            return dataTable.ToObjects(o => HostSetting.Create(o));
        }

        #endregion
    }
}
