/*
 * Reads and writes rows of the SQLite appointmentStatus table through DBHelper, and every query
 * maps each row into an AppointmentStatus object with the private Reader method. Queries run
 * through DBHelper.GetReader and writes run through DBHelper.ExecuteCommand. All values are passed
 * as SQLite parameters except the hang-order id list. Every method catches and logs exceptions,
 * but only the insert rethrows; the others fall back to false, an empty list, or whatever object
 * they hold at that point. A write counts as successful when at least one row is affected.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    /// <summary>
    /// All members are static, so callers use them without creating an instance.
    /// </summary>
    class AppointmentStatusService
    {
        /// <summary>
        /// Inserts a row from four fields only. Id and hangOrderUid are not part of the insert, and
        /// the full ModifyAppointmentStatus overload is the only method here that writes
        /// hangOrderUid. Returns true when ExecuteCommand reports at least one affected row. A
        /// failure is logged and then rethrown, unlike every other method in this class.
        /// </summary>
        internal static bool AddAppointmentStatus(AppointmentStatus appointmentStatus)
        {
            bool result = false;
            string safeSql = "INSERT INTO appointmentStatus (appointmentUId, appointmentTicketUId, status,arrival)" +
                "VALUES (@appointmentUId, @appointmentTicketUId, @status,@arrival)";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { 
                    new SQLiteParameter("@appointmentUId", appointmentStatus.AppointmentUId),
                    new SQLiteParameter("@appointmentTicketUId", appointmentStatus.AppointmentTicketUId),
                    new SQLiteParameter("@status", appointmentStatus.Status),
                    new SQLiteParameter("@arrival", appointmentStatus.Arrival),

                };
                result = DBHelper.ExecuteCommand(safeSql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增预约状态表数据时出错：" + ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Runs an unfiltered SELECT and checks HasRows without reading any row, so the answer is
        /// whether the table holds any row at all. A failed query is logged and answered with
        /// false, which looks the same as an empty table.
        /// </summary>
        internal static bool IsExist()
        {
            string sql = "SELECT * FROM appointmentStatus";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    return reader.HasRows;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取预约状态表时出错：" + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Rows are added one at a time, so if reading fails partway the rows already mapped stay
        /// in the list and come back after the error is logged.
        /// </summary>
        internal static List<AppointmentStatus> GetAll()
        {
            List<AppointmentStatus> list = new List<AppointmentStatus>();
            string sql = "SELECT * FROM appointmentStatus";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        list.Add(Reader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取预约状态表时出错：" + ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// A null list throws at the Join before the try block, so that exception reaches the
        /// caller unlogged. An empty id list or a failed query both end with an empty result list.
        /// </summary>
        internal static List<AppointmentStatus> GetByHangOrderUids(List<long> HangOrderUids)
        {
            List<AppointmentStatus> list = new List<AppointmentStatus>();
            // The ids are joined with commas straight into the IN clause, so [5, 7] becomes
            // hangOrderUid IN (5,7).
            string hangOrderUidsStr = string.Join(",", HangOrderUids.ToArray()); 
            string sql = "SELECT * FROM appointmentStatus where hangOrderUid IN (" + hangOrderUidsStr + ")";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    while (reader.Read())
                    {
                        list.Add(Reader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取预约状态表时出错：" + ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// Starts from a new, empty AppointmentStatus. If no row matches, the result becomes null.
        /// If several rows share the appointmentUId, each read overwrites the previous one, so the
        /// last row wins. If the query throws, the still-empty starting object is returned, so
        /// callers can receive a filled object, null, or an empty object.
        /// </summary>
        internal static AppointmentStatus GetByAppointmentUId(long? appointmentUId)
        {
            AppointmentStatus appointmentStatus = new AppointmentStatus();
            string sql = "SELECT * FROM appointmentStatus WHERE appointmentUId = @appointmentUId";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, new SQLiteParameter("@appointmentUId", appointmentUId)))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            appointmentStatus = Reader(reader);
                        }
                    }
                    else
                    {
                        appointmentStatus = null;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取预约状态表时出错：" + ex.ToString());
            }
            return appointmentStatus;
        }
        /// <summary>
        /// The HasRows check only skips the loop. No matching rows and a logged failure both give
        /// an empty list, though rows read before a failure are kept.
        /// </summary>
        internal static List<AppointmentStatus> GetByAppointmentTicketUId(long? appointmentTicketUId)
        {
            List<AppointmentStatus> list = new List<AppointmentStatus>();
            string sql = "SELECT * FROM appointmentStatus WHERE appointmentTicketUId = @appointmentTicketUId";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, new SQLiteParameter("@appointmentTicketUId", appointmentTicketUId)))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            list.Add(Reader(reader));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取预约状态表时出错：" + ex.ToString());
            }
            return list;
        }


        /// <summary>
        /// Overwrites all five data columns, hangOrderUid included, on the row whose Id matches.
        /// False means no row has that Id or the update failed; a failure is logged, not thrown.
        /// SQLite matches table names without regard to case, so AppointmentStatus here is the same
        /// table the queries name appointmentStatus.
        /// </summary>
        internal static bool ModifyAppointmentStatus(AppointmentStatus AppointmentStatus)
        {
            bool result = false;
            string safeSql = "UPDATE AppointmentStatus SET appointmentUId=@appointmentUId, appointmentTicketUId=@appointmentTicketUId, status=@status,arrival=@arrival,hangOrderUid=@hangOrderUid WHERE Id=@Id";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@Id",AppointmentStatus.Id),
                    new SQLiteParameter("@appointmentUId",AppointmentStatus.AppointmentUId),
                    new SQLiteParameter("@appointmentTicketUId",AppointmentStatus.AppointmentTicketUId),
                    new SQLiteParameter("@status",AppointmentStatus.Status),
                    new SQLiteParameter("@arrival",AppointmentStatus.Arrival),
                    new SQLiteParameter("@hangOrderUid",AppointmentStatus.hangOrderUid)
                };
                result = DBHelper.ExecuteCommand(safeSql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改预约状态表时出错：" + ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// Sets status to 1 on every row with this appointmentUId and leaves the other columns
        /// untouched. An unknown appointmentUId changes nothing and returns false.
        /// </summary>
        internal static bool ModifyAppointmentStatus(long appointmentUId)
        {
            bool result = false;
            string safeSql = "UPDATE AppointmentStatus SET status=1 WHERE appointmentUId=@appointmentUId";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                    new SQLiteParameter("@appointmentUId",appointmentUId)
                };
                result = DBHelper.ExecuteCommand(safeSql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改预约状态表时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Removes the row with this Id. False covers both a missing row and a logged failure.
        /// </summary>
        internal static bool DeleteAppointmentStatusById(long Id)
        {
            bool result = false;
            string safeSql = "DELETE from AppointmentStatus WHERE Id = @Id";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { 
                    new SQLiteParameter("@Id", Id)
                };
                result = DBHelper.ExecuteCommand(safeSql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除预约状态表数据时出错：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Nothing here limits appointmentUId to one row, so this may remove several rows. It
        /// returns true once any row is removed.
        /// </summary>
        internal static bool DeleteAppointmentStatusByAppointmentUid(long appointmentUId)
        {
            bool result = false;
            string safeSql = "DELETE from AppointmentStatus WHERE appointmentUId = @appointmentUId";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] {
                    new SQLiteParameter("@appointmentUId", appointmentUId)
                };
                result = DBHelper.ExecuteCommand(safeSql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据AppointmentUid删除预约状态表数据时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Reader maps id, appointmentUId, appointmentTicketUId, status, arrival and
        /// hangOrderUid. Records loaded here and passed back to the full ModifyAppointmentStatus
        /// will write whatever hangOrderUid the object holds at that point.
        /// </summary>
        private static AppointmentStatus Reader(DBThreadDataReader reader)
        {
            var appointmentStatus = new AppointmentStatus();
            // Each column is copied only when it is not DBNull, so a null column leaves the
            // property at its default instead of failing inside Convert.
            if (DBNull.Value != reader["id"])
            {
                // Id goes through Convert.ToInt32, so a stored value outside the Int32 range
                // throws OverflowException, which the calling query logs.
                appointmentStatus.Id = Convert.ToInt32(reader["id"]);
            }

            if (DBNull.Value != reader["appointmentUId"])
            {
                appointmentStatus.AppointmentUId = Convert.ToInt64(reader["appointmentUId"]);
            }

            if (DBNull.Value != reader["appointmentTicketUId"])
            {
                appointmentStatus.AppointmentTicketUId = Convert.ToInt64(reader["appointmentTicketUId"]);
            }

            if (DBNull.Value != reader["status"])
            {
                appointmentStatus.Status = Convert.ToInt32(reader["status"]);
            }

            if (DBNull.Value != reader["arrival"])
            {
                appointmentStatus.Arrival = Convert.ToInt32(reader["arrival"]);
            }

            if (DBNull.Value != reader["hangOrderUid"])
            {
                appointmentStatus.hangOrderUid = Convert.ToInt64(reader["hangOrderUid"]);
            }

            return appointmentStatus;

        }

    }
    
}
