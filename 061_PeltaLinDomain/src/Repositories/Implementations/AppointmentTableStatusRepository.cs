/*
 * Maintains the local SQLite appointmentTableStatus table, which links a table uid to an
 * appointment's time, party size, customer contact and completion flag. Single inserts, the
 * completion update, deletes and reads each open and close their own connection.
 * ReplaceAppointmentTableStatus instead wipes the whole table and writes a new set inside one unit
 * of work. Every method logs errors and returns false or an empty list rather than throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLiteParameter = System.Data.SQLite.SQLiteParameter;


namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AppointmentTableStatusRepository : IAppointmentTableStatusRepository
    {
        /// <summary>
        /// Inserts one status row and returns true when a row is written; a null argument returns
        /// false before any SQL runs.
        /// </summary>
        public bool AddTableStatus(AppointmentTableStatus appointmentTableStatus)
        {
            bool result = false; ;

            if (appointmentTableStatus == null) return result;
            string addSql = @"INSERT INTO appointmentTableStatus (tableUid, appointmentUid, appointmentTime, isCompleted, peopleCount, customerName, customerTel) VALUES (@tableUid, @appointmentUid, @appointmentTime, @isCompleted,@peopleCount, @customerName, @customerTel)";

            try
            {
                var parameters = new SQLiteParameter[]
                {
                     new SQLiteParameter("@tableUid", appointmentTableStatus.TableUid),
                     new SQLiteParameter("@appointmentUid", appointmentTableStatus.AppointmentUid),
                     new SQLiteParameter("@appointmentTime", appointmentTableStatus.AppointmentTime),
                     new SQLiteParameter("@isCompleted", appointmentTableStatus.IsCompleted),
                     new SQLiteParameter("@peopleCount",   appointmentTableStatus.PeopleCount),
                     new SQLiteParameter("@customerName", appointmentTableStatus.CustomerName),
                     new SQLiteParameter("@customerTel",  appointmentTableStatus.CustomerTel),

                };

                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(addSql, parameters) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新增appointmentTableStatus时出错" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Marks every row of the appointment as completed; returns false when no row has that
        /// appointmentUid or the update fails.
        /// </summary>
        public bool AppointmentCompleted(long appointmentUid)
        {
            bool result = false;
            string updateSql = @"UPDATE appointmentTableStatus SET isCompleted = true WHERE appointmentUid = @appointmentUid";
            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    var parameters = new SQLiteParameter[]
                    {
                            new SQLiteParameter("@appointmentUid", appointmentUid),
                    };
                    result = conn.ExecuteNonQuery(updateSql, parameters) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("预约完成状态更新时出错" + ex.Message);
            }
            return result;
        }

        public bool DeleteTableStatus(long appointmentUid)
        {
            bool result = false;
            // A uid of 0 returns false without touching the database; any other value, including a
            // negative one, is sent to the delete.
            if (appointmentUid == 0) return result;
            string deleteSql = @"DELETE from appointmentTableStatus WHERE appointmentUid = @appointmentUid";
            try
            {
                var parameters = new SQLiteParameter[]
                {
                     new SQLiteParameter("@appointmentUid", appointmentUid),
                };

                using (var conn = DBConnectionFactory.Create())
                {
                    // True when at least one row for the appointment was removed, so deleting an
                    // appointment with no status rows reports false.
                    result = conn.ExecuteNonQuery(deleteSql, parameters) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("删除appointmentTableStatus时出错" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns every row with no filter, mapped by column name through ToObjects; an empty list
        /// is returned on error.
        /// </summary>
        public List<AppointmentTableStatus> GetAll()
        {
            List<AppointmentTableStatus> appointmentTableStatuses = new List<AppointmentTableStatus>();
            string querySql = @"SELECT * FROM appointmentTableStatus";

            try
            {
                System.Data.DataTable dt;

                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(querySql);
                }
                appointmentTableStatuses = dt.ToObjects<AppointmentTableStatus>().ToList();
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取appointmentTableStatus时出错" + ex.Message);
            }

            return appointmentTableStatuses;
        }

        /// <summary>
        /// Full replacement rather than a merge: after this call the table holds exactly the given
        /// items. An empty sequence leaves the table empty.
        /// </summary>
        public bool ReplaceAppointmentTableStatus(IEnumerable<AppointmentTableStatus> appointmentTableStatuses)
        {
            bool result = false;
            string deleteAllSql = @"DELETE FROM appointmentTableStatus";
            string sql = @"INSERT INTO appointmentTableStatus (tableUid, appointmentUid, appointmentTime, isCompleted, peopleCount, customerName, customerTel) VALUES (@tableUid, @appointmentUid, @appointmentTime, @isCompleted,@peopleCount, @customerName, @customerTel)";
            try
            {
                using (var unitOfWork = DBConnectionFactory.CreateUintOfWork())
                {
                    // The delete-all and the inserts share one unit of work, so they are committed
                    // together by SaveChanges.
                    unitOfWork.ExecuteCommand(deleteAllSql);
                    // A null sequence throws here; the exception is logged and the method returns
                    // false.
                    foreach (var item in appointmentTableStatuses)
                    {
                        unitOfWork.ExecuteCommand(sql,
                                new SQLiteParameter("@tableUid", item.TableUid),
                                 new SQLiteParameter("@appointmentUid", item.AppointmentUid),
                                 new SQLiteParameter("@appointmentTime", item.AppointmentTime),
                                 new SQLiteParameter("@isCompleted", item.IsCompleted),
                                 new SQLiteParameter("@peopleCount", item.PeopleCount),
                                 new SQLiteParameter("@customerName", item.CustomerName),
                                 new SQLiteParameter("@customerTel", item.CustomerTel)
                            );
                    }
                    // The SaveChanges result is returned directly from inside the using block.
                    result = unitOfWork.SaveChanges();
                    return result;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("更新AppointmentTableStatus出错：" + ex.ToString());
            }
            // Reached only after an exception, so every failure returns false.
            return false;
        }
    }
}
