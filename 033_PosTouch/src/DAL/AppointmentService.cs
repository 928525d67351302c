/*
 * Stores and reads appointments, their payment rows and per-appointment cross-store print JSON in
 * the POS SQLite database. Writes that go through a unit of work from DBConnectionFactory send
 * their statements and then call SaveChanges. Single-statement updates, deletes and reads go
 * instead through DBHelper, which returns affected-row counts or a DBThreadDataReader. Every
 * method with a try block logs the full exception text and rethrows it, so callers learn of
 * failures by exception rather than by a false or empty result. The bool results only report
 * whether a statement matched a row.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;


namespace PosTouch.DAL
{
    /// <summary>
    /// Stateless static class with no fields: each call builds its own SQL and parameters and opens
    /// its own unit of work or DBHelper command, so calls can be made in any order.
    /// </summary>
    internal static class AppointmentService
    {
        /// <summary>
        /// 增加预约
        /// </summary>
        internal static bool AddAppointment(PeltaLin.Domain.Objects.AppointmentModel appointment)
        {
            // Because every exception is rethrown, this method either returns true or throws; the
            // initial false is never returned.
            bool result = false;
            // REPLACE INTO means that when the new row conflicts on a unique or primary key,
            // SQLite deletes the existing row and inserts this one. Saving an already stored uid
            // therefore overwrites every listed column, and columns not listed here, such as
            // completedDatetime, come back as their column defaults.
            string sql = @"REPLACE INTO appointment (uId,beReservedorUid,beginDateTime,
                            endDateTime,customerName,customerTel,customerUid,
                            remarks,createdDatetime,ticketUid,prepayAount,appointAmount,appointDiscount,status,
                            cashierUid,appointmentType,areaNumber,markNumber,serviceObjectName,
                            serviceObjectSex,serviceObjectTypeName,serviceObjectEntityKey)
                            VALUES (
                            @uId,@beReservedorUid,@beginDateTime,
                            @endDateTime,@customerName,@customerTel,@customerUid,
                            @remarks,@createdDatetime,@ticketUid,@prepayAount,@appointAmount,@appointDiscount,@status,@cashierUid,@appointmentType,@areaNumber,@markNumber,@serviceObjectName,
                            @serviceObjectSex,@serviceObjectTypeName,@serviceObjectEntityKey)";

            // Payment rows are also written with REPLACE, so re-saving the same appointment
            // replaces payment rows that clash on a unique key in appointmentPayment instead of
            // failing.
            string insertAppointmentPaymentSql = @"REPLACE INTO appointmentPayment(appointmentUid,payMethodCode,amount,localOrderNo,externalOrderNo,paymentId) VALUES(@appointmentuid,@payMethodCode,@amount,@localOrderNo,@externalOrderNo,@paymentId)";
            try
            {
                // The header statement and all payment statements are issued on this one unit of
                // work, and SaveChanges is called only after the last of them.
                using (PeltaLin.Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitOfWork =
               PeltaLin.Domain.Objects.DBConnectionFactory.CreateUintOfWork(Databases.PosDb))
                {
                    // One parameter per placeholder in the header SQL. Names must match the @
                    // names in the SQL text exactly, including the prepayAount spelling.
                    SQLiteParameter[] parameters = new[]
                    {
                        new SQLiteParameter("@uId", appointment.uid),
                        new SQLiteParameter("@beReservedorUid", appointment.beReservedorUid),
                        new SQLiteParameter("@beginDateTime", appointment.beginDateTime),
                        new SQLiteParameter("@endDateTime", appointment.endDateTime),
                        new SQLiteParameter("@customerName", appointment.customerName),
                        new SQLiteParameter("@customerTel", appointment.customerTel),
                        new SQLiteParameter("@customerUid", appointment.customerUid),
                        new SQLiteParameter("@remarks", appointment.remarks),
                        new SQLiteParameter("@createdDatetime", appointment.createdDatetime),
                        new SQLiteParameter("@ticketUid", appointment.ticketUid),
                        new SQLiteParameter("@prepayAount", appointment.prepayAount),
                        new SQLiteParameter("@appointAmount", appointment.appointAmount),
                        new SQLiteParameter("@appointDiscount", appointment.appointDiscount),
                        new SQLiteParameter("@status", appointment.status),
                        new SQLiteParameter("@cashierUid", appointment.cashierUid),
                        new SQLiteParameter("@appointmentType", appointment.appointmentType),
                        new SQLiteParameter("@areaNumber", appointment.areaNumber),
                        new SQLiteParameter("@markNumber", appointment.markNumber),
                        new SQLiteParameter("@serviceObjectName", appointment.serviceObjectName),
                        new SQLiteParameter("@serviceObjectSex", appointment.serviceObjectSex),
                        new SQLiteParameter("@serviceObjectTypeName", appointment.serviceObjectTypeName),
                        new SQLiteParameter("@serviceObjectEntityKey", appointment.serviceObjectEntityKey)
                   };
                    unitOfWork.ExecuteCommand(sql, parameters);
                    // The null-conditional gives null when payments is null, and null > 0 is
                    // false, so a null list and an empty list both skip the payment loop.
                    if (appointment.payments?.Count > 0)
                    {
                        // Every payment row is keyed to the header's uid, so the header and its
                        // payments share the same link value.
                        long? appointmentuid = appointment.uid;
                        foreach (PeltaLin.Domain.Objects.AppointmentPayment appointmentPayment in appointment.payments)
                        {
                            SQLiteParameter[] insertAppointmentPaymentparameters = new[]
                            {
                                new SQLiteParameter("@appointmentuid", appointmentuid),
                                new SQLiteParameter("@payMethodCode", appointmentPayment.payMethod),
                                new SQLiteParameter("@amount", appointmentPayment.amount),
                                new SQLiteParameter("@localOrderNo", appointmentPayment.localOrderNo ?? appointment.localOrderNo),
                                new SQLiteParameter("@externalOrderNo", appointmentPayment.externalOrderNo),
                                new SQLiteParameter("@paymentId", appointmentPayment.paymentId)
                            };
                            unitOfWork.ExecuteCommand(insertAppointmentPaymentSql, insertAppointmentPaymentparameters);
                        }
                    }
                    // Reached only after the header and every payment statement have executed
                    // without throwing.
                    unitOfWork.SaveChanges();
                    result = true;
                }
            }
            catch (Exception exc)
            {
                // The log call is not awaited, and the exception is rethrown right away, so the
                // caller's own handling decides what happens next.
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// 增加预约付款信息
        /// </summary>
        internal static bool AddAppointmentPayment(long appointmentuid, PeltaLin.Domain.Objects.AppointmentPayment appointmentPayment)
        {
            bool result = false;
            // Plain INSERT, so unlike the payment write in AddAppointment it raises an error on a
            // unique-key conflict instead of replacing. It also fills appointmentType, leaves
            // externalOrderNo and paymentId unset, and has no fallback for a null localOrderNo.
            string insertAppointmentPaymentSql = @"INSERT INTO appointmentPayment(appointmentUid,payMethodCode,amount,appointmentType,localOrderNo) VALUES(@appointmentuid,@payMethodCode,@amount,@appointmentType,@localOrderNo)";
            try
            {
                using (PeltaLin.Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitOfWork =
             PeltaLin.Domain.Objects.DBConnectionFactory.CreateUintOfWork(Databases.PosDb))
                {
                    SQLiteParameter[] parameters = new[]
                    {
                        new SQLiteParameter("@appointmentuid", appointmentuid),
                        new SQLiteParameter("@payMethodCode", appointmentPayment.payMethod),
                        new SQLiteParameter("@amount", appointmentPayment.amount),
                        new SQLiteParameter("@appointmentType", appointmentPayment.appointmentType),
                        new SQLiteParameter("@localOrderNo", appointmentPayment.localOrderNo)
                    };
                    unitOfWork.ExecuteCommand(insertAppointmentPaymentSql, parameters);
                    unitOfWork.SaveChanges();
                    result = true;
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// 根据单头uid删除预约单
        /// </summary>
        internal static bool DeleteAppointmentByUId(long uId)
        {
            bool result = false;
            // Removes only the header row; payment rows in appointmentPayment and print rows in
            // appointmentPrintStore keyed to this uId are not touched by this statement.
            string sql = @"DELETE from appointment WHERE uId = @uId";
            try
            {
                SQLiteParameter[] parameters = new[]
                {
                    new  SQLiteParameter("@uId",uId)
                };
                // DBHelper.ExecuteCommand returns the affected-row count, so the result is true
                // only when a row with this uId existed and was deleted.
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// 根据单头uid修改预约单
        /// </summary>
        internal static bool ModifyAppointment(PeltaLin.Domain.Objects.AppointmentModel appointment)
        {
            bool result = false;

            // Only the listed columns change. customerUid, ticketUid, the amount and discount
            // fields, status, cashierUid, createdDatetime and completedDatetime keep their stored
            // values. No row is inserted when uId is unknown.
            string sql = @"UPDATE appointment
                           SET beReservedorUid = @beReservedorUid,
                           beginDateTime = @beginDateTime,
                           endDateTime = @endDateTime,
                           customerName = @customerName,
                           customerTel = @customerTel,
                           remarks = @remarks,
                           appointmentType = @appointmentType,
                           areaNumber = @areaNumber,
                           markNumber = @markNumber,
                           serviceObjectName = @serviceObjectName,
                           serviceObjectSex = @serviceObjectSex,
                           serviceObjectTypeName = @serviceObjectTypeName,
                           serviceObjectEntityKey = @serviceObjectEntityKey
                           WHERE uId = @uId";
            try
            {
                SQLiteParameter[] parameters = new[]
                {
                    new SQLiteParameter("@uId",appointment.uid),
                    new SQLiteParameter("@beReservedorUid", appointment.beReservedorUid),
                    new SQLiteParameter("@beginDateTime", appointment.beginDateTime),
                    new SQLiteParameter("@endDateTime", appointment.endDateTime),
                    new SQLiteParameter("@customerName", appointment.customerName),
                    new SQLiteParameter("@customerTel", appointment.customerTel),
                    new SQLiteParameter("@remarks", appointment.remarks),
                    new SQLiteParameter("@appointmentType",appointment.appointmentType),
                    new SQLiteParameter("@areaNumber",appointment.areaNumber),
                    new SQLiteParameter("@markNumber",appointment.markNumber),
                    new SQLiteParameter("@serviceObjectName",appointment.serviceObjectName),
                    new SQLiteParameter("@serviceObjectSex",appointment.serviceObjectSex),
                    new SQLiteParameter("@serviceObjectTypeName",appointment.serviceObjectTypeName),
                    new SQLiteParameter("@serviceObjectEntityKey",appointment.serviceObjectEntityKey)
                };
                // False when no appointment has this uId, for example after DeleteAppointmentByUId
                // removed it.
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// 根据单头uid完成预约单
        /// </summary>
        internal static bool CompletedAppointmentByUId(long uId)
        {
            bool result = false;

            // Stamps the completion time with the machine's local DateTime.Now at the moment of
            // the call. Calling again overwrites it with the later time, and a later
            // AddAppointment REPLACE of the same uid clears it.
            string sql = @"UPDATE appointment
                           SET completedDatetime = @completedDatetime
                           WHERE uId = @uId";
            try
            {
                SQLiteParameter[] parameters = new[]
                {
                    new SQLiteParameter("@uId",uId),
                    new SQLiteParameter("@completedDatetime",DateTime.Now)
                };
                // True only when a row with this uId was found and updated.
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// 根据收银员统计两笔预约金
        /// </summary>
        /// <param name="loginTime">收银员登录时间</param>
        /// <param name="logoutTime">登出时间</param>
        /// <returns>结果</returns>
        internal static List<VStatisticRecharge> GetAppointmentMoneyByCashierId(long cashierId, DateTime loginTime, DateTime logoutTime)
        {
            List<VStatisticRecharge> result = new List<VStatisticRecharge>();
            // Sums prepayAount per payMethod for one cashier, with both ends of the window
            // inclusive. Rows whose createdDatetime equals loginTime or logoutTime are counted.
            string sql = @"SELECT payMethod, SUM(prepayAount) as money FROM appointment WHERE cashierUid = @CashierId AND createdDatetime >= @LoginTime AND createdDatetime <= @LogoutTime GROUP BY payMethod";
            // Both bounds are passed as text, so the comparison with createdDatetime orders
            // chronologically only when the stored values use the same zero-padded layout.
            SQLiteParameter[] parameters = new[]
            {
               new SQLiteParameter("@CashierId",cashierId),
               new  SQLiteParameter("@LoginTime",loginTime.ToString("yyyy-MM-dd HH:mm:ss")),
               new  SQLiteParameter("@LogoutTime",logoutTime.ToString("yyyy-MM-dd HH:mm:ss"))
            };
            // No try block here, so reader or SQL failures propagate to the caller without being
            // logged.
            using (DBThreadDataReader reader = DBHelper.GetReader(sql, parameters))
            {
                VStatisticRecharge vStatisticRecharge = null;
                while (reader.Read())
                {
                    // A fresh object per grouped row. A NULL payMethod group or a NULL sum leaves
                    // that property at its default instead of throwing on conversion.
                    vStatisticRecharge = new VStatisticRecharge();
                    if (reader["payMethod"] != DBNull.Value)
                    {
                        vStatisticRecharge.Paymethod = Convert.ToString(reader["payMethod"]);
                    }
                    if (reader["money"] != DBNull.Value)
                    {
                        vStatisticRecharge.Money = Convert.ToDecimal(reader["money"]);
                    }
                    result.Add(vStatisticRecharge);
                }
            }
            // Empty list when the cashier has no appointments in the window.
            return result;
        }


        /// <summary>
        /// 判断是否存在预约
        /// </summary>
        internal static bool IsExist(long uId)
        {
            bool result = false;
            // The selected columns are never read; only whether any row matches is used.
            string sql = @"SELECT * from appointment WHERE uId = @uId";
            try
            {
                SQLiteParameter[] parameters = new[]
                {
                    new  SQLiteParameter("@uId",uId)
                };
                // HasRows is true when at least one appointment row has this uId, and false when
                // none does.
                result = DBHelper.GetReader(sql, parameters).HasRows;
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return result;
        }

        /// <summary>
        /// 增加跨店打印记录
        /// </summary>
        internal static string AddPrintCrossStore(long appointmentuid, string printCrossStoreJson)
        {
            string uId = "";
            // Plain INSERT, so each call adds a row, and whether a second row for the same
            // appointment is accepted depends on the table's constraints. Use
            // AddOrUpdatePrintCrossStore when an existing row should be replaced.
            string insertPrintCrossStoreSql = @"INSERT INTO appointmentPrintStore(appointmentUid,printCrossStoreJson) VALUES(@appointmentuid,@printCrossStoreJson)";
            try
            {
                using (PeltaLin.Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitOfWork =
             PeltaLin.Domain.Objects.DBConnectionFactory.CreateUintOfWork(Databases.PosDb))
                {
                    SQLiteParameter[] parameters = new[]
                    {
                        new SQLiteParameter("@appointmentuid", appointmentuid),
                        new SQLiteParameter("@printCrossStoreJson", printCrossStoreJson)
                    };
                    // The JSON string is stored as given; this method neither parses nor validates
                    // it.
                    unitOfWork.ExecuteCommand(insertPrintCrossStoreSql, parameters);
                    unitOfWork.SaveChanges();
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return uId;
        }

        /// <summary>
        /// 增加或更新跨店打印记录
        /// </summary>
        internal static string AddOrUpdatePrintCrossStore(long appointmentuid, string printCrossStoreJson)
        {
            string uId = "";
            // REPLACE acts as an upsert only when the insert conflicts on a unique key in
            // appointmentPrintStore. Without such a conflict it adds a row just as
            // AddPrintCrossStore does.
            string insertPrintCrossStoreSql = @"REPLACE INTO appointmentPrintStore(appointmentUid,printCrossStoreJson) VALUES(@appointmentuid,@printCrossStoreJson)";
            try
            {
                using (PeltaLin.Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitOfWork =
             PeltaLin.Domain.Objects.DBConnectionFactory.CreateUintOfWork(Databases.PosDb))
                {
                    SQLiteParameter[] parameters = new[]
                    {
                        new SQLiteParameter("@appointmentuid", appointmentuid),
                        new SQLiteParameter("@printCrossStoreJson", printCrossStoreJson)
                    };
                    unitOfWork.ExecuteCommand(insertPrintCrossStoreSql, parameters);
                    unitOfWork.SaveChanges();
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return uId;
        }

        /// <summary>
        /// 修改跨店打印记录
        /// </summary>
        internal static string ModifyPrintCrossStore(long appointmentuid, string printCrossStoreJson)
        {
            string uId = "";
            // Updates every print row for the appointment. When none exists nothing is changed and
            // no error is raised, and the method gives no sign of it, unlike
            // AddOrUpdatePrintCrossStore which would create the row.
            string insertPrintCrossStoreSql = @"UPDATE appointmentPrintStore Set printCrossStoreJson=@printCrossStoreJson Where appointmentUid=@appointmentuid";
            try
            {
                using (PeltaLin.Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitOfWork =
             PeltaLin.Domain.Objects.DBConnectionFactory.CreateUintOfWork(Databases.PosDb))
                {
                    SQLiteParameter[] parameters = new[]
                    {
                        new SQLiteParameter("@appointmentuid", appointmentuid),
                        new SQLiteParameter("@printCrossStoreJson", printCrossStoreJson)
                    };
                    unitOfWork.ExecuteCommand(insertPrintCrossStoreSql, parameters);
                    unitOfWork.SaveChanges();
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return uId;
        }

        /// <summary>
        /// 删除跨店打印记录
        /// </summary>
        internal static string DeletePrintCrossStore(long appointmentuid)
        {
            string uid = "";
            // Deletes every print row for the appointment; with no matching rows the statement
            // still succeeds.
            string deletePrintCrossStoreSql = @"Delete From appointmentPrintStore Where appointmentUid=@appointmentuid";
            try
            {
                using (PeltaLin.Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitOfWork =
             PeltaLin.Domain.Objects.DBConnectionFactory.CreateUintOfWork(Databases.PosDb))
                {
                    SQLiteParameter[] parameters = new[]
                    {
                        new SQLiteParameter("@appointmentuid", appointmentuid)
                    };
                    unitOfWork.ExecuteCommand(deletePrintCrossStoreSql, parameters);
                    unitOfWork.SaveChanges();
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return uid;
        }

        /// <summary>
        /// 获取跨店打印信息
        /// </summary>
        internal static string GetPrintCrossStore(long appointmentuid)
        {
            // Returned unchanged when no print row exists for the appointment.
            string printCrossStoreJson = "";
            string sql = @"SELECT printCrossStoreJson from appointmentPrintStore WHERE appointmentUid = @appointmentuid";
            try
            {
                SQLiteParameter[] parameters = new[]
                {
                    new  SQLiteParameter("@appointmentuid",appointmentuid)
                };
                using (DBThreadDataReader threadReader = DBHelper.GetReader(sql, parameters))
                {
                    // Each row read overwrites the previous value, so when several rows share the
                    // appointmentUid the last one the reader returns wins.
                    while (threadReader.Read())
                    {
                        // Convert.ToString turns a NULL column (DBNull.Value) into an empty string
                        // instead of throwing.
                        printCrossStoreJson = Convert.ToString(threadReader["printCrossStoreJson"]);
                    }
                }
            }
            catch (Exception exc)
            {
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
                throw exc;
            }
            return printCrossStoreJson;
        }
    }
}
