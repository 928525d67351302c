/*
 * Reads label printer settings from UserLabelPrinter and writes them to the
 * userLabelPrinterSetting table, both in the BASIC database. Queries are built with SqlStatements
 * and narrowed by optional availability and print-mode clauses. Read methods log errors and return
 * empty lists. Writes either upsert the address alone or replace the whole row.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class UserLabelPrinterRepository : IUserLabelPrinterRepository
    {
        private static Dictionary<long, UserLabelPrinter> dicUserLabelPrinters = null;
        /// <summary>
        /// isAvailable keeps only rows with a non-empty address or drive printer name; a null
        /// printModeEnum adds no mode filter.
        /// </summary>
        public List<UserLabelPrinter> GetAllUserLabelPrinters(bool isAvailable = false, PrintModeEnum? printModeEnum = null)
        {
            var task = new List<UserLabelPrinter>();
            var sql = SqlStatements
            .Select("*")
            .From("UserLabelPrinter");
            if (isAvailable)
            {
                sql = sql.Where(" (ifnull(address, '') <> '' Or ifnull(DrivePrintName, '') <> '')");
            }
            if (printModeEnum != null)
            {
                // IFNULL makes a missing print mode compare as 0.
                sql = sql.Where("IFNULL(PrintMode,0) = @PrintMode");
            }
            try
            {
                DataTable dt;
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    // The @PrintMode parameter is passed even when no mode clause was added; it is
                    // only referenced when printModeEnum has a value.
                    dt = uow.GetDataTable(sql, new SQLiteParameter("@PrintMode", printModeEnum));
                }
                task = dt.ToObjects<UserLabelPrinter>().ToList();

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有设定的标签打印设备时出错：" + ex.ToString());
            }

            return task;
        }

        /// <summary>
        /// printerUids is a comma-separated list of uids. Each matched printer of that mode adds
        /// its address and its drive printer name, each only when non-empty, so a printer with both
        /// contributes two entries.
        /// </summary>
        public List<string> GetLabelPrinterIPsByPrinterUids(string printerUids, PrintModeEnum printModeEnum)
        {
            var labelPrinters = new List<string>();

            var sql = SqlStatements
            .Select("*")
            .From("UserLabelPrinter");

            var safeUids = new List<string>();
            // Tokens that do not parse as long are dropped and the rest are rewritten from the
            // parsed value, so "1, 2,abc" yields "Uid IN (1,2)" and only digits reach the SQL
            // text.
            foreach (var uid in (printerUids ?? string.Empty).Split(','))
            {
                long value;
                if (long.TryParse(uid.Trim(), out value))
                    safeUids.Add(value.ToString());
            }
            sql = sql.Where(string.Format("Uid IN ({0})", string.Join(",", safeUids)));
            // The mode is bound as a parameter rather than formatted into the string, unlike the
            // uid list.
            sql = sql.Where("IFNULL(PrintMode,0) = @PrintMode");
            try
            {
                DataTable dt;
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    dt = uow.GetDataTable(sql, new SQLiteParameter("@PrintMode", printModeEnum));
                }
                var userLabelPrinters = dt.ToObjects<UserLabelPrinter>().ToList();
                if (userLabelPrinters != null && userLabelPrinters.Count > 0)
                {
                    userLabelPrinters.ForEach(T =>
                    {
                        if (!string.IsNullOrEmpty(T.Address))
                            labelPrinters.Add(T.Address);
                        if (!string.IsNullOrEmpty(T.DrivePrintName))
                            labelPrinters.Add(T.DrivePrintName);
                    });
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有已设定的标签打印设备时出错：" + ex.ToString());
            }

            return labelPrinters;
        }

        /// <summary>
        /// Inserts a row for the uid if none exists, then updates its address, so columns not
        /// listed here, such as PrintMode and DrivePrintName, keep their old values.
        /// </summary>
        public bool UpdateUserLabelPrinter(long printerUId, string address)
        {
            bool result = false;

            string sql = @"INSERT OR IGNORE INTO userLabelPrinterSetting (
                                   uid,
                                   address
                               )
                               VALUES(
                                   @UId,
                                   @Address
                               );
                               UPDATE userLabelPrinterSetting SET address = @Address WHERE uid = @UId;
            ";
            try
            {
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    // Both statements run in one call; result is true when the affected-row count
                    // reported for them is positive.
                    result = (uow.ExecuteNonQuery(sql, new SQLiteParameter("@UId", printerUId), new SQLiteParameter("@Address", address)) > 0);
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新userLabelPrinterSetting设置失败(sql)：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新userLabelPrinterSetting设置失败：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// REPLACE sets all four listed columns from the object, replacing the old row, unlike
        /// UpdateUserLabelPrinter, which changes only the address. A null argument throws inside
        /// the try, is logged by the general catch and returns false.
        /// </summary>
        public bool ReplaceUserLabelPrinter(UserLabelPrinter userLabelPrinter)
        {
            bool result = false;

            string sql = @"Replace INTO userLabelPrinterSetting(uid,PrintMode,address,DrivePrintName)
                               VALUES(@UId,@PrintMode,@Address,@DrivePrintName
                               );
            ";
            try
            {
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    result = (uow.ExecuteNonQuery(sql, new SQLiteParameter("@UId", userLabelPrinter.Uid), new SQLiteParameter("@PrintMode", userLabelPrinter.PrintMode),
                        new SQLiteParameter("@Address", userLabelPrinter.Address), new SQLiteParameter("@DrivePrintName", userLabelPrinter.DrivePrintName)) > 0);
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("Replace userLabelPrinterSetting Error(sql)：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("Replace userLabelPrinterSetting Error：" + ex.ToString());
            }
            return result;
        }
    }
}
