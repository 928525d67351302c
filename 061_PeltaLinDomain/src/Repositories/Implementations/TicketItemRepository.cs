/*
 * Queries and bulk-updates ticketItem rows. ExistTicketItem checks whether a barcode appears in a
 * row dated after a cutoff set relative to the start of today. Both update methods follow one
 * pattern: they turn a uid-to-value dictionary into one parameterised UPDATE per uid, held in two
 * dictionaries keyed by uid. They then run all the statements through an ISqliteUnitOfWork and
 * call SaveChanges once. Update failures are logged and rethrown, while the existence check logs
 * and reports false.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class TicketItemRepository : ITicketItemRepository
    {
        /// <summary>
        /// 是否存在近N天的ticket
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        public bool ExistTicketItem(string barcode, int day)
        {
            TicketItem record = null;
            // day is an int, so formatting it into the text inserts only a number; barcode stays a
            // bound parameter.
            string sqlMonthSalesVolume = string.Format(@"SELECT * FROM ticketItem WHERE  datetime > datetime('now', 'start of day', '{0} day') and barcode=@barcode ", day);

            try
            {
                DataTable dt = null;
                using (var work = DBConnectionFactory.Create())
                {
                    dt = work.GetDataTable(sqlMonthSalesVolume,
                        new SQLiteParameter("@barcode", barcode));
                }

                record = dt.FirstOrDefault<TicketItem>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取AIProductReplaceDetailHistory时出错：" + ex.ToString());
            }

            // A found row means true; no row, or any caught exception, means false.
            return record != null;
        }
        /// <summary>
        /// key:uid value:depositQuantity
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public bool UpdateTicketItemDepositQuantity(Dictionary<long, decimal> dic)
        {
            bool result = false;
            string sqlBase = "UPDATE ticketItem SET depositQuantity = @depositQuantity WHERE uId = @uId";
            Dictionary<long, string> sqldics = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> parametrsDics = new Dictionary<long, SQLiteParameter[]>();
            try
            {

                // Keys come from a Dictionary, so each uid appears once and neither Add call can
                // collide.
                foreach (var uid in dic.Keys)
                {
                    sqldics.Add(uid, sqlBase);

                    var paras = new SQLiteParameter[] {
                        new SQLiteParameter("@depositQuantity", dic[uid]),
                        new SQLiteParameter("@uId", uid)
                    };
                    parametrsDics.Add(uid, paras);
                }


                using (ISqliteUnitOfWork work = DBConnectionFactory.CreateUintOfWork())
                {
                    // Statements run in sqldics enumeration order, and each one's parameters are
                    // looked up by the same uid. A missing or null parameter array falls back to
                    // an empty one.
                    foreach (var workKv in sqldics)
                    {
                        var sql = workKv.Value;

                        if (string.IsNullOrEmpty(sql))
                        {
                            continue;
                        }
                        long keyWork = workKv.Key;

                        var paras = parametrsDics.ContainsKey(keyWork) ? parametrsDics[keyWork] ?? new SQLiteParameter[] { } : new SQLiteParameter[] { };
                        work.ExecuteCommand(sql, paras);
                    }
                    work.SaveChanges();
                }
                result = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新ticketItem寄存数量出错：" + ex.ToString());
                throw ex;

            }

            return result;
        }

        /// <summary>
        /// key:uid value:dishesStatus
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public bool UpdateTicketItemDishesStatus(Dictionary<long, DishesStatus> dic)
        {
            bool result = false;
            string sqlBase = "UPDATE ticketItem SET dishesStatus = @dishesStatus WHERE uId = @uId";
            Dictionary<long, string> sqldics = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> parametrsDics = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                foreach (var uid in dic.Keys)
                {
                    sqldics.Add(uid, sqlBase);

                    var paras = new SQLiteParameter[] {
                        new SQLiteParameter("@dishesStatus", dic[uid]),
                        new SQLiteParameter("@uId", uid)
                    };
                    parametrsDics.Add(uid, paras);
                }


                using (ISqliteUnitOfWork work = DBConnectionFactory.CreateUintOfWork())
                {
                    foreach (var workKv in sqldics)
                    {
                        var sql = workKv.Value;

                        if (string.IsNullOrEmpty(sql))
                        {
                            continue;
                        }
                        long keyWork = workKv.Key;

                        var paras = parametrsDics.ContainsKey(keyWork) ? parametrsDics[keyWork] ?? new SQLiteParameter[] { } : new SQLiteParameter[] { };
                        work.ExecuteCommand(sql, paras);
                    }
                    work.SaveChanges();
                }
                result = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新ticketItem菜品状态出错：" + ex.ToString());
                throw ex;

            }

            return result;
        }
    }
}
