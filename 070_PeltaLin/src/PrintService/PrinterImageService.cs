/*
 * Looks up a printer image record by name with a parameterized SQLite query on the per-thread
 * database connection. The first matching row is mapped onto a PrinterImage.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;
using System;
using System.Data.SQLite;

namespace PeltaLin.PrintService
{
    class PrinterImageService
    {
        static DBThreadDataReader GetReader(string safeSql, params SQLiteParameter[] values)
        {
            var thrConn = DBThreadConnection.GetThreadConnection(default(Databases), 5000);
            using (var sqlWrap = thrConn.SetCommand(safeSql, values))
            {
                return new DBThreadDataReader(thrConn, sqlWrap, true);
            }
        }

        /// <summary>
        /// Returns null when no row matches; if several rows share the name, only the first one
        /// read is used.
        /// </summary>
        public static PrinterImage GetPrinterImage(string imgName)
        {
            PrinterImage result = null;
            string sql = "SELECT * FROM PrinterImage WHERE imageName = @imgName";
            using (var dbDataReader = GetReader(sql, new SQLiteParameter("@imgName", imgName)))
            {
                if (dbDataReader.Read())
                {
                    result = new PrinterImage();
                    // Columns holding DBNull are skipped, so that property keeps its default, such
                    // as 0 for uid or DateTime.MinValue for datetime.
                    if (DBNull.Value != dbDataReader["datetime"]) result.datetime = Convert.ToDateTime(dbDataReader["datetime"]);
                    if (DBNull.Value != dbDataReader["imageName"]) result.imageName = dbDataReader["imageName"].ToString();
                    if (DBNull.Value != dbDataReader["imagePath"]) result.imagePath = dbDataReader["imagePath"].ToString();
                    if (DBNull.Value != dbDataReader["uid"]) result.uid = Convert.ToInt64(dbDataReader[("uid")]);
                }
            }
            return result;
        }
    }
}
