/*
 * Loads the enabled reasons that users can choose for operations and for ticket refund reversals
 * from the local SQLite database. Both methods start from an empty list, fill it from a thread
 * connection, and on any error log it and return that empty list rather than throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Tickets;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using SQLite = System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class UserOperationReasonRepository : IUserOperationReasonRepository
    {


        /// <summary>
        /// 获取不同类型操作原因
        /// </summary>
        /// <param name="type">操作类型</param>
        /// <returns></returns>
        public IEnumerable<UserOperationReason> GetUserOperationReasonsByType(UserOperationReasonType type)
        {
            // Starting with an empty list means callers get an empty sequence, not null, when the
            // query fails.
            IEnumerable<UserOperationReason> userOperationReasons = new List<UserOperationReason>();

            string sql = "SELECT * FROM userOperationReason WHERE type = @type And enable=1";
            try
            {
                DataTable dt;

                // Gets the connection through DBThreadConnection instead of DBConnectionFactory,
                // passing 1000 as the second argument.
                using (var db = DBThreadConnection.GetThreadConnection(Databases.PeltaLinLocalDB, 1000))
                {
                    // The enum is passed as its integer value, which is what the type column is
                    // matched against.
                    dt = db.GetDataTable(sql, new SQLite.SQLiteParameter("@type", (int)type));
                }
                userOperationReasons = dt.ToObjects<UserOperationReason>(true);

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据type获取userOperationReason时出错：" + ex.ToString());
            }
            return userOperationReasons;
        }



        /// <summary>
        /// 获取退单原因
        /// </summary>       
        /// <returns></returns>
        public IEnumerable<UserTicketRefundReversedReason> GetUserTicketRefundReversedReason()
        {
            IEnumerable<UserTicketRefundReversedReason> userRefundReasons = new List<UserTicketRefundReversedReason>();
            string sql = "SELECT * FROM userTicketRefundReversedReason WHERE  enable=1";
            DataTable dt;
            try
            {
                using (var db = DBThreadConnection.GetThreadConnection(Databases.PeltaLinLocalDB, 1000))
                {
                    dt = db.GetDataTable(sql);
                }
                // Rows are mapped through UserTicketRefundReversedReason.Create rather than the
                // default mapping.
                userRefundReasons = dt.ToObjects<UserTicketRefundReversedReason>(row => UserTicketRefundReversedReason.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetUserTicketRefundReversedReason时出错：" + ex.ToString());
            }
            return userRefundReasons;
        }
    }
}
