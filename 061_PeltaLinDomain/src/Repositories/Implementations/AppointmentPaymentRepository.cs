/*
 * Stores and reads the payment records tied to appointments in the SQLite AppointmentPayment
 * table. The single-row insert and the state update each open their own short-lived connection.
 * The list overload of AddAppointmentPayments runs a delete followed by inserts inside one unit of
 * work, committed by SaveChanges. The ticket and uid overloads look up the appointment through
 * IAppointmentServices and resolve IAppointmentPaymentRepository from ObjectsContainer. They then
 * pass the appointment's payments to that list overload, so both end in the same
 * delete-then-insert write. Most methods log failures and return false or an empty list, but the
 * single-row insert rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using SQLiteParameter = System.Data.SQLite.SQLiteParameter;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AppointmentPaymentRepository : IAppointmentPaymentRepository
    {

        /// <summary>
        /// Inserts one row with only appointmentUid, payMethodCode and amount; the type, order
        /// number and paymentId columns are not set by this statement. Returns true when at least
        /// one row is affected.
        /// </summary>
        public bool AddAppointmentPaymentRepository(AppointmentPayment model)
        {
            bool result = false;
            string sql = @"INSERT INTO AppointmentPayment ( appointmentUid, payMethodCode, amount)
                VALUES ( @appointmentUid, @payMethodCode, @amount)";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql,
                        new System.Data.SQLite.SQLiteParameter("@appointmentUid", model.appointmentUid),
                        new System.Data.SQLite.SQLiteParameter("@payMethodCode", model.payMethodCode),
                        new System.Data.SQLite.SQLiteParameter("@amount", model.amount)) > 0;
                }
            }
            catch (Exception ex)
            {
                 Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("AddAppointmentPaymentRepository失败：" + ex.ToString());
                // The exception is rethrown after logging, so unlike the other methods here the
                // caller sees the failure instead of a false result.
                throw ex;
            }

            return result;
        }

        public bool AddAppointmentPayments(List<AppointmentPayment> appointmentPayments)
        {
            bool result = false;
            // A null or empty list returns false without opening a unit of work.
            if (appointmentPayments == null || appointmentPayments.Count == 0) return result;
            string deleteSql = @"delete from AppointmentPayment where appointmentUid = @appointmentUid";
            string sql = @"INSERT INTO AppointmentPayment (appointmentUid, payMethodCode, amount, appointmentType, localOrderNo, externalOrderNo, paymentId) 
                VALUES ( @appointmentUid, @payMethodCode, @amount, @appointmentType, @localOrderNo, @externalOrderNo, @paymentId)";

            try
            {
                ISqliteUnitOfWork unitOfWork = DBConnectionFactory.CreateUintOfWork();
                // Existing rows are cleared only for the first item's appointmentUid, so saving
                // the same appointment again replaces its payments instead of duplicating them.
                // Items in the list that carry a different uid are inserted without their old rows
                // being removed.
                unitOfWork.ExecuteCommand(deleteSql,
                    new System.Data.SQLite.SQLiteParameter("@appointmentUid", appointmentPayments.FirstOrDefault().appointmentUid));
                foreach (var item in appointmentPayments)
                {
                    // Each insert is queued in the same unit of work as the delete; a null
                    // appointmentType is written as 1.
                    unitOfWork.ExecuteCommand(sql,
                        new System.Data.SQLite.SQLiteParameter("@appointmentUid", item.appointmentUid),
                        new System.Data.SQLite.SQLiteParameter("@payMethodCode", item.payMethodCode),
                        new System.Data.SQLite.SQLiteParameter("@amount", item.amount),
                        new System.Data.SQLite.SQLiteParameter("@appointmentType", item.appointmentType ?? 1),
                        new System.Data.SQLite.SQLiteParameter("@localOrderNo", item.localOrderNo),
                        new System.Data.SQLite.SQLiteParameter("@externalOrderNo", item.externalOrderNo),
                        new System.Data.SQLite.SQLiteParameter("@paymentId", item.paymentId));
                }
                // The method's result is whatever SaveChanges reports; if any command throws
                // before this line, result stays false.
                result = unitOfWork.SaveChanges();
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // SQLite result code 19 is a constraint violation; it is swallowed without
                // logging, while any other SQLite error is logged. Both paths return false.
                if (ex.ErrorCode != 19)
                {
                    Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("AddAppointmentPayments失败", ex);
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("AddAppointmentPayments失败", ex);
            }
            return result;
        }

        /// <summary>
        /// Returns true when the ticket is not linked to an appointment or the appointment has no
        /// payments, so callers treat "nothing to store" as success. False is returned only when
        /// the list save fails.
        /// </summary>
        public bool AddAppointmentPayments(TicketAddRequestModel.Ticket ticket)
        {
            bool result = false;
            long appintmentUid = 0;
            // Only source order type 5 is read as an appointment; if sourceOrderKey does not
            // parse, TryParse leaves the uid at 0 and the method returns true.
            if(ticket.sourceOrderInfo?.sourceOrderType == 5L)
                long.TryParse(ticket.sourceOrderInfo.sourceOrderKey,out appintmentUid);
            if (appintmentUid > 0)
            {
                var appointmentService = Infrastructure.ObjectsContainer.GetObject<Services.IAppointmentServices>();
                var appointmentInfo = appointmentService.QueryAppointmentDetail(appintmentUid);
                if (appointmentInfo != null && appointmentInfo?.payments?.Any() == true)
                {
                    // The repository is resolved from the container rather than called on this
                    // instance, so the write goes through whichever implementation is registered
                    // for the interface.
                    var appointmentPaymentRepository = Infrastructure.ObjectsContainer.GetObject<IAppointmentPaymentRepository>();
                    result = appointmentPaymentRepository.AddAppointmentPayments(appointmentInfo.payments);
                    if (!result)
                    {
                        Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugFormatAsync("{0}预订单预定金支付信息落库失败".Localize(), appointmentInfo.uid);
                        return false;
                    }
                }
                else
                    result = true;
            }
            else
                result = true;
            return result;
        }


        /// <summary>
        /// Same flow as the ticket overload, with one difference: an appointment the service cannot
        /// find returns false here, while a uid of zero or below still returns true.
        /// </summary>
        public bool AddAppointmentPaymentsByAppointmentUid(long appointmentUid)
        {
            bool result = false;
            if (appointmentUid > 0)
            {
                var appointmentService = Infrastructure.ObjectsContainer.GetObject<Services.IAppointmentServices>();
                var appointmentInfo = appointmentService.QueryAppointmentDetail(appointmentUid);
                if (appointmentInfo == null)
                {
                    result = false;
                }
                else
                {
                    if (appointmentInfo != null && appointmentInfo?.payments?.Any() == true)
                    {
                        var appointmentPaymentRepository = Infrastructure.ObjectsContainer.GetObject<IAppointmentPaymentRepository>();
                        result = appointmentPaymentRepository.AddAppointmentPayments(appointmentInfo.payments);
                        if (!result)
                        {
                            Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugFormatAsync("{0}预订单appointmentUid预定金支付信息落库失败".Localize(), appointmentInfo.uid);
                            return false;
                        }
                    }
                    else
                        result = true;
                }
               
            }
            else
                result = true;
            return result;
        }

        /// <summary>
        /// Returns an empty list both when no rows match and when the query fails. The connection
        /// is closed before the rows are mapped to AppointmentPayment.
        /// </summary>
        public List<AppointmentPayment> GetAppointmentPaymentByAppointmentUid(long appointmentUid)
        {
            var result = new List<AppointmentPayment>();
            string querySql = @"SELECT * FROM AppointmentPayment  WHERE appointmentUid = @appointmentUid";

            try
            {
                System.Data.DataTable dt;
                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(querySql, new SQLiteParameter("@appointmentUid", appointmentUid));
                }
                result = dt.ToObjects<AppointmentPayment>().ToList();
            }
            catch (Exception ex)

            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取AppointmentPayment时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Updates every payment row of the appointment at once; true when at least one row
        /// changed, false when none matched or an error was logged.
        /// </summary>
        public bool UpdateAppointmentPaymentOrderState(long appointmentUid, long cashierUId, int orderState, DateTime dt)
        {
            bool result = false;
            var sql = @"Update AppointmentPayment set orderState=@orderState,cashierUId=@cashierUId,updateTime=@updateTime where appointmentUid=@appointmentUid";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    result = conn.ExecuteNonQuery(sql,
                      new System.Data.SQLite.SQLiteParameter("@appointmentUid", appointmentUid),
                      new System.Data.SQLite.SQLiteParameter("@orderState", orderState),
                      new System.Data.SQLite.SQLiteParameter("@cashierUId", cashierUId),
                      new System.Data.SQLite.SQLiteParameter("@updateTime", dt)
                        ) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("UpdateAppointmentPaymentOrderState失败：" + ex.ToString());
            }
            return result;
        }
    }
}
