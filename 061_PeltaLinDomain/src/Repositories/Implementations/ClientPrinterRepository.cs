/*
 * Reads and writes receipt-printer settings in the local SQLite database. GetAll selects every row
 * of the clientPrinter table and builds each object with ClientPrinter.Create. UpdateClientPrinter
 * writes one settings row into clientPrinterSetting through an insert-or-update statement keyed on
 * uid. Each method opens its own connection and disposes it before returning. On errors GetAll
 * logs and returns null, while UpdateClientPrinter logs and rethrows.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Infrastructure.Extensions;
    using Infrastructure.Data;
    using Infrastructure.Data.Log;
    using Infrastructure.Data.SqlBuilder;
    using Infrastructure.Data.SqlBuilder.Select;
    using Objects;
    using System.Data.SQLite;

    public class ClientPrinterRepository : IClientPrinterRepository
    {
        /// <summary>
        /// 获取所有的小票机打印列表
        /// </summary>
        public IEnumerable<ClientPrinter> GetAll()
        {
            // Stays null if the query or the mapping throws, so callers must handle a null
            // sequence as well as an empty one.
            IEnumerable<ClientPrinter> result = null;
            var sql = "SELECT * FROM clientPrinter";

            try
            {
                DataTable data;
                // The connection is disposed as soon as the DataTable is filled; the row-to-object
                // mapping below works on the in-memory table only.
                using (var connection = DBConnectionFactory.Create())
                {
                    data = connection.GetDataTable(sql);
                }
                result = data.ToObjects<ClientPrinter>(o => ClientPrinter.Create(o));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so control falls through to return the
                // still-null result.
                LoggerFactory.GetLogger().ErrorAsync("获取所有小票机打印设备时出错：" + ex);
            }
            return result;
        }


        /// <summary>
        /// 插入或更新小票机本机打印设置
        /// </summary>
        /// <param name="clientPrinter">小票机设置</param>
        /// <returns>成功true，失败false</returns>
        public bool UpdateClientPrinter(ClientPrinter clientPrinter)
        {
            var result = false;
            // The builder is given uid as its conflict column, so a save whose uid matches an
            // existing row targets that row instead of adding a second one.
            string sql = SqlStatements.InsertOrUpdate("clientPrinterSetting")
                .Columns("uid, address, deviceType,printMode,drivePrintName,localPrintSize,usbPrintName,usbPrintRegistryKey,usbPrintFullPath")
                .Values("@uid, @address, @deviceType,@printMode,@drivePrintName,@localPrintSize,@usbPrintName,@usbPrintRegistryKey,@usbPrintFullPath")
                .Conflict("uid").ToSql();
            try
            {
                using (var connection = DBConnectionFactory.Create())
                {
                    // The localPrintSize column is filled from the printSize property, not from a
                    // property of the same name; the result is true only when at least one row is
                    // reported as affected.
                    result = connection.ExecuteNonQuery(sql, new SQLiteParameter[]{
                        new SQLiteParameter("@uid",  clientPrinter.uid),
                        new SQLiteParameter("@address", clientPrinter.address),
                        new SQLiteParameter("@deviceType", clientPrinter.deviceType),
                        new SQLiteParameter("@printMode", clientPrinter.printMode),
                        new SQLiteParameter("@drivePrintName", clientPrinter.drivePrintName),
                        new SQLiteParameter("@localPrintSize", clientPrinter.printSize),
                        new SQLiteParameter("@usbPrintName", clientPrinter.usbPrintName),
                        new SQLiteParameter("@usbPrintRegistryKey", clientPrinter.usbPrintRegistryKey),
                        new SQLiteParameter("@usbPrintFullPath", clientPrinter.usbPrintFullPath)
                    }) > 0;
                }
            }
            catch (Exception ex)
            {
                // After logging, the exception is rethrown, so unlike GetAll a database failure
                // here reaches the caller instead of turning into false.
                LoggerFactory.GetLogger().ErrorAsync("更新小票机设置出错:" + ex);
                throw ex;
            }
            return result;
        }
    }
}
