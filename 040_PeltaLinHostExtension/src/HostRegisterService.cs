/*
 * Checks whether a device is registered for a user by looking up a hostregister row that matches
 * both the user id and the device uid, on a connection opened for that user.
 */
using PeltaLin.HostExtension.Common;
using System.Data;

namespace PeltaLin.HostExtension
{
    public class HostRegisterService : BaseDataService
    {
        /// <summary>
        /// 验证设备是否合法
        /// </summary>
        /// <returns></returns>
        public bool ValidHost(int userId,string deviceId)
        {
            var sql = "select id from hostregister where userId=@userId and deviceUid=@deviceId";
            DataTable dt;
            using (var conn = this.CreatePeltalinConn(userId))
            {
                dt = conn.GetDataTable(sql, CreatePeltalinDbParameter("@userId", userId), CreatePeltalinDbParameter("@deviceId", deviceId));
            }
            // The connection is already disposed here, so only the loaded DataTable is read; the
            // result is true when the id read from the first matching row is greater than zero.
            var result=dt.FirstOrDefault(row => row.GetValue<long>("id"))>0;
            return result;
        }
    }
}
