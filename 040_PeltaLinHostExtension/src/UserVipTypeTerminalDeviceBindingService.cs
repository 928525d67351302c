/*
 * Manages device bindings in userVipTypeTerminalDeviceBinding for VIP type 7401 and checks the
 * user's vipuser rows of type 7400. Binding claims one free, unexpired slot for a device,
 * unbinding frees the slot held by that device, and query checks whether the device holds any
 * slot. needCtrlDevice decides from the vipuser rows whether devices need controlling. Each method
 * opens and disposes its own connection for the user.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.HostExtension
{
    public class UserVipTypeTerminalDeviceBindingService : BaseDataService
    {
        /// <summary>
        /// 调用ID
        /// </summary>
        private int vipType_7400 = 7400;

        /// <summary>
        /// 设备控制ID
        /// </summary>
        private int vipType_7401 = 7401;

        /// <summary>
        /// 绑定设备
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="deviceId">设备ID</param>
        /// <param name="deviceName">设备名称</param>
        /// <param name="channel">通道</param>
        /// <returns></returns>
        public bool bind(int userId, string deviceId,string deviceName, ClientChannel channel)
        {
            using (var conn = this.CreatePeltalinConn(userId))
            {
                // Only slots with no device and an expiry in the future or unset qualify; limit 1
                // means one slot is claimed even when several are free, and bindDateTime uses the
                // database clock.
                var sql = "update userVipTypeTerminalDeviceBinding set clientDeviceNO=@clientDeviceNO,clientDeviceName=@clientDeviceName ";
                sql += ",clientDeviceType=@clientDeviceType,clientDeviceTypeEnum=@clientDeviceTypeEnum,bindDateTime=now() ";
                sql += "where userid=@userId and vipType=@vipType and clientDeviceNO is null and (expiredDateTime > now() or expiredDateTime is null) limit 1";
                // True when a slot was taken; false when none was free, in which case the device
                // stays unbound.
                return conn.ExecuteNonQuery(sql, new DbParameter[] {
                    this.CreateHostDbParameter("@userId", userId),
                    this.CreateHostDbParameter("@vipType", this.vipType_7401),
                    this.CreateHostDbParameter("@clientDeviceNO", deviceId),
                    this.CreateHostDbParameter("@clientDeviceName", deviceName),
                    this.CreateHostDbParameter("@clientDeviceType", ClientChannelUtil.GetName(channel)),
                    this.CreateHostDbParameter("@clientDeviceTypeEnum", (int)channel)
                }) > 0;
            }

        }

        /// <summary>
        /// 解绑设备
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="deviceId">设备ID</param>
        public bool unbind(int userId, string deviceId)
        {
            using (var conn = this.CreatePeltalinConn(userId))
            {
                // Clears every binding field, which returns the slot to the pool that bind
                // searches; expiry is not checked.
                var sql = "update userVipTypeTerminalDeviceBinding set clientDeviceNO=null,clientDeviceName=null ";
                sql += ",clientDeviceType=null,clientDeviceTypeEnum=null,bindDateTime=null ";
                // Matches by device number, so only a slot held by this device is freed, and at
                // most one.
                sql += "where userid=@userId and vipType=@vipType and clientDeviceNO=@clientDeviceNO limit 1";
                return conn.ExecuteNonQuery(sql, new DbParameter[]
                {
                    this.CreateHostDbParameter("@userId", userId),
                    this.CreateHostDbParameter("@vipType",this.vipType_7401),
                    this.CreateHostDbParameter("@clientDeviceNO", deviceId)
                }) > 0;
            }
        }

        /// <summary>
        /// 验证某台设备是否已绑定
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="deviceId">设备id</param>
        /// <param name="channel">通道</param>
        /// <returns></returns>
        public bool query(int userId, string deviceId, ClientChannel channel)
        {
            using (var conn = this.CreatePeltalinConn(userId))
            {
                // Expired slots still count here, since the query has no expiry condition.
                var sql = "select id from userVipTypeTerminalDeviceBinding where userid=@userId and vipType=@vipType and clientDeviceNO=@clientDeviceNO limit 1 ";
                var dt = conn.GetDataTable(sql, new DbParameter[]
                {
                    this.CreateHostDbParameter("@userId", userId),
                    this.CreateHostDbParameter("@vipType",this.vipType_7401),
                    this.CreateHostDbParameter("@clientDeviceNO", deviceId)
                });
                // Any returned row means the device is bound.
                var userIds = dt.ToObjects<long>(o => o.GetValue<long>("id"));
                return userIds.Count > 0;
            }
        }

        /// <summary>
        /// 是否需要控制设备
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <returns></returns>
        public bool needCtrlDevice(int userId)
        {
            using (var conn = this.CreatePeltalinConn(userId))
            {
                // 1.获取开通的VIP
                var sql = "select id, endDatetime from vipuser where userid=@userId and vipTypeNumber=@vipTypeNumber ";
                var dt = conn.GetDataTable(sql, new DbParameter[]
                {
                this.CreateHostDbParameter("@userId", userId),
                this.CreateHostDbParameter("@vipTypeNumber",this.vipType_7400)
                });
                // Each row is mapped to a VipUser holding its id and nullable end time.
                var vipUsers = dt.ToObjects(row =>
                {
                    var vipUser = new VipUser()
                    {
                        Id = row.GetValue<int>("id"),
                        EndDatetime = row.GetNullableValue<DateTime>("endDatetime")
                    };
                    return vipUser;
                });

                // Control is required when the user has no type 7400 VIP rows at all; any row,
                // whatever its end time, turns it off.
                if (vipUsers == null || vipUsers.Count == 0) { return true; }
                return false;
            }
        }

        #region Cache
        /// <summary>
        /// 用户开通VIP的内部类
        /// </summary>
        private class VipUser
        {
            public int Id { get; set; }

            /// <summary>
            /// Nullable because GetNullableValue reads endDatetime, which may be missing for a row.
            /// </summary>
            public DateTime? EndDatetime { get; set; }
        }
        #endregion
    }
}
