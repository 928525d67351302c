/*
 * Implements the product printer repository against the PosDb SQLite database, opening a fresh
 * connection per call through DBConnectionFactory and disposing it before returning. The read
 * method takes a comma-separated printer list stored on a product's cate row. The three write
 * methods update the address, the device type or both on a userPrinter row keyed by uid. No method
 * lets an exception escape: each failure is logged through the shared logger and turned into a
 * null or false result, so callers cannot tell a database error from a missing row. The methods
 * share no state and can be called in any order.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductPrinterRepository : IProductPrinterRepository
    {
        public string[] GetByProductUId(long productUId)
        {
            string[] result = null;
            // The IFNULL filter skips rows whose printer list is NULL or empty, so an empty string
            // never reaches the split below.
            string sql = "SELECT printerUids FROM cate WHERE productuid = @ProductUId AND IFNULL(printerUids, '')<>''";
            try
            {
                DataTable dt;
                var parameter = new SQLiteParameter("@ProductUId", productUId);
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    dt = conn.GetDataTable(sql, parameter);
                }
                // The table is filled before the connection is disposed, so it can still be read
                // here. The first row's first column is split on commas, so "3,7" gives ["3","7"].
                // The result stays null if the extension yields null.
                result = dt.FirstOrDefault(dr => dr[0].ToString(), true)?.Split(',');
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"根据商品编号获取其打印的设备信息：{ex}");
            }

            return result;
        }

        public bool UpdateAddress(long printerUId, string address)
        {
            var result = false;
            const string sql = "UPDATE userPrinter SET address = @Address WHERE uid = @UId";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    // Parameters are bound by name, so their order need not match the SQL. The
                    // result is true only when at least one row with that uid changed.
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@UId", printerUId),
                                new SQLiteParameter("@Address", address)) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"打印设备地址修改失败(sql)：{ex}");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"打印设备地址修改失败：{ex}");
            }
            return result;
        }

        public bool UpdateDeviceType(long printerUId, int deviceType)
        {
            var result = false;
            const string sql = "UPDATE userPrinter SET deviceType = @DeviceType WHERE uid = @UId";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    result = conn.ExecuteNonQuery(sql, new SQLiteParameter("@UId", printerUId),
                                new SQLiteParameter("@DeviceType", deviceType)) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"打印数据是否发送KSD设置失败(sql)：{ex}");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"打印数据是否发送KSD设置失败：{ex}");
            }
            return result;
        }

        public bool UpdateAddressAndDeviceType(long printerUId, string address, int deviceType)
        {
            var result = false;
            const string sql = "UPDATE userPrinter SET address = @Address, deviceType = @DeviceType WHERE uid = @UId";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    result = conn.SetCommand(sql, new SQLiteParameter("@UId", printerUId),
                                 new SQLiteParameter("@Address", address), new SQLiteParameter("@DeviceType", deviceType)).ExecuteNonQuery() > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"更新UserPrinter设置失败(sql)：{ex}");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"更新UserPrinter设置失败：{ex}");
            }
            return result;
        }
    }
}
