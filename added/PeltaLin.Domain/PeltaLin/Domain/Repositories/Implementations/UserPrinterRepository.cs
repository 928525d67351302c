/*
 * Reads and updates device rows of the PosDb database, along with the printer list of each
 * product. Every method opens its own connection, logs any exception, and returns an empty or
 * failing value instead of throwing. Rows become UserPrinter objects through UserPrinter.Create,
 * and Update writes back only the listed columns of an existing row chosen by uid.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The store's kitchen printers and display devices (the userPrinter table of the till's
    /// database) and the printers each product prints on (the comma-separated printerUids of its
    /// cate row, as ProductPrinterRepository reads them).
    /// </summary>
    public class UserPrinterRepository : IUserPrinterRepository
    {
        /// <summary>
        /// The uids come back as the strings stored in cate, so callers parse them if they need
        /// numbers; no matching row or any error gives an empty array.
        /// </summary>
        public string[] GetByProductUId(long productUId)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    // Rows with a null or empty printerUids are filtered out in SQL, so a product
                    // without printers yields no scalar at all.
                    var value = conn.ExecuteScalar("SELECT printerUids FROM cate WHERE productuid = @ProductUId AND IFNULL(printerUids, '') <> ''",
                        new SQLiteParameter("@ProductUId", productUId));
                    // Both null and DBNull.Value are treated as no value. Splitting drops empty
                    // pieces; for example, "3,,7," gives "3" and "7".
                    return value == null || value == DBNull.Value
                        ? new string[0]
                        : value.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"根据商品编号获取其打印的设备信息：{ex}");
                return new string[0];
            }
        }

        /// <summary>All the devices; with <paramref name="isAvailable"/> only those with an address set.</summary>
        public List<UserPrinter> GetAll(bool isAvailable = false)
        {
            // Sorting by printSort and then uid keeps devices with equal sort values in a fixed
            // order; isAvailable drops rows whose address is null or empty.
            string sql = "SELECT * FROM userPrinter" + (isAvailable ? " WHERE IFNULL(address, '') <> ''" : "") + " ORDER BY printSort, uid";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    // Any exception, including one raised while mapping a row, yields an empty
                    // list rather than a partial one.
                    return conn.GetDataTable(sql).ToObjects(row => UserPrinter.Create(row)).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取打印设备出错：{ex}");
                return new List<UserPrinter>();
            }
        }

        public UserPrinter GetUserPrinterByUid(long uid)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    // Only the first mapped row is returned; null means either no such device or
                    // an error, and callers cannot tell which.
                    return conn.GetDataTable("SELECT * FROM userPrinter WHERE uid = @UId", new SQLiteParameter("@UId", uid))
                        .ToObjects(row => UserPrinter.Create(row)).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取打印设备出错：{ex}");
                return null;
            }
        }

        /// <summary>Saves a device's address, reserve address, name and print settings; true when it exists.</summary>
        public bool Update(UserPrinter userPrinter)
        {
            // uid only selects the row and is never changed; columns not listed here keep their
            // stored values.
            const string sql = "UPDATE userPrinter SET name = @Name, address = @Address, reserveAddress = @ReserveAddress, printType = @PrintType, " +
                               "printSize = @PrintSize, deviceType = @DeviceType, PrintMode = @PrintMode, DrivePrintName = @DrivePrintName WHERE uid = @UId";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    // A null userPrinter throws inside the try and comes back as false, the same
                    // as a uid that matches no row. A null PrintSize is passed explicitly as
                    // DBNull.Value, and PrintMode is stored as its integer value.
                    return conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@Name", userPrinter.Name),
                        new SQLiteParameter("@Address", userPrinter.Address),
                        new SQLiteParameter("@ReserveAddress", userPrinter.ReserveAddress),
                        new SQLiteParameter("@PrintType", userPrinter.PrintType),
                        new SQLiteParameter("@PrintSize", (object)userPrinter.PrintSize ?? DBNull.Value),
                        new SQLiteParameter("@DeviceType", userPrinter.DeviceType),
                        new SQLiteParameter("@PrintMode", (int)userPrinter.PrintMode),
                        new SQLiteParameter("@DrivePrintName", userPrinter.DrivePrintName),
                        new SQLiteParameter("@UId", userPrinter.UId)) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"打印设备修改失败：{ex}");
                return false;
            }
        }
    }
}
