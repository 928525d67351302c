using System;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Calls in the form the ticket module (063) makes them, over the members the Domain has: the
    /// ticket detail query with a success flag and a timeout flag, and a cashier's limits (table
    /// cashierExt, as PosTouch's CashierService reads it).
    /// </summary>
    public static class TicketModuleServiceExtensions
    {
        /// <summary>
        /// The ticket the server holds under the request's number; isTimeout tells a failed call
        /// (no answer) from an answer that is a refusal.
        /// </summary>
        public static bool GetTicketItemHistory(this ICustomerServices customerServices, QueryTicketDetailRequestModel requestModel,
            out TicketAddRequestModel.Ticket ticket, out bool isTimeout, out string msg)
        {
            ticket = null;
            isTimeout = false;
            try
            {
                ticket = customerServices.GetTicketItemHistory(requestModel, out msg);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                isTimeout = true;
                return false;
            }
            return ticket != null;
        }

        /// <summary>
        /// The coupons of the store's own coupon platform a ticket used (the ticket transfer
        /// refuses a ticket whose coupons were used). No part names the server path of this query,
        /// so it reports that the query is not available (null, with the reason in message).
        /// </summary>
        public static QueryPeltalinCouponInfoResponse QueryCouponInfo(this IThirdCouponServices thirdCouponServices, QueryPeltalinCouponInfoRequest request, ref string message)
        {
            message = "券信息查询服务不可用";
            return null;
        }
    }
}

namespace PeltaLin.Domain.Repositories
{
    public static class CashierExtRepositoryExtensions
    {
        /// <summary>
        /// The limits of a cashier (lowest discount, days a ticket may still be reversed); a
        /// cashier without a row gets the defaults.
        /// </summary>
        public static CashierExt GetCashierExt(this ICashierRepository repository, long cashierUId)
        {
            var cashierExt = new CashierExt();
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                using (var reader = connection.ExecuteReader("SELECT * FROM cashierExt WHERE cashierUId = @CashierUId", new SQLiteParameter("@CashierUId", cashierUId)))
                {
                    if (reader.Read())
                    {
                        if (reader["cashierUid"] != DBNull.Value)
                            cashierExt.CashierUid = Convert.ToInt64(reader["cashierUid"]);
                        if (reader["userId"] != DBNull.Value)
                            cashierExt.UserId = Convert.ToInt32(reader["userId"]);
                        if (reader["lowestDiscount"] != DBNull.Value)
                            cashierExt.LowestDiscount = Convert.ToInt32(reader["lowestDiscount"]);
                        if (reader["lowestDiscountPrice"] != DBNull.Value)
                            cashierExt.LowestDiscountPrice = Convert.ToDecimal(reader["lowestDiscountPrice"]);
                        if (reader["cancelTicketDaysLimit"] != DBNull.Value)
                            cashierExt.CancelTicketDaysLimit = Convert.ToInt32(reader["cancelTicketDaysLimit"]);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取收银员限制出错", ex);
            }
            return cashierExt;
        }
    }
}
