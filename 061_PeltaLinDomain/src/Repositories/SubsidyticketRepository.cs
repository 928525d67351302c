/*
 * Gives create, read, update and delete access to the subsidyticket table of the main database,
 * and each call opens its own connection. Write methods bind all seven columns as parameters and
 * report success when at least one row is affected. Read methods map rows through
 * Subsidyticket.Create. Every method catches exceptions, logs them without awaiting the logger,
 * and returns false, null or an empty list, so callers see failure only through the return value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 订单补贴规则表 数据操作
    /// </summary>
    public class SubsidyticketRepository : ISubsidyticketRepository
    {
        /// <summary>
        /// 添加Subsidyticket
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>是否添加成功</returns>
        public bool Add(Subsidyticket entity)
        {
            try
            {
                // The caller supplies id. An insert the database rejects, for example on a key
                // conflict, raises an exception that is logged and reported as false.
                string sql = "INSERT INTO subsidyticket (id, ticketUid, subsidyRuleUid, subsidyRuleUserId, subsidyAmount, subsidyRuleType, subsidyDateTime) VALUES (@id, @ticketUid, @subsidyRuleUid, @subsidyRuleUserId, @subsidyAmount, @subsidyRuleType, @subsidyDateTime)";
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // A null entity throws when its fields are read; that also lands in the catch
                    // block and returns false.
                    var count = conn.ExecuteNonQuery(sql, 
                        new SQLiteParameter("@id", entity.id),
                        new SQLiteParameter("@ticketUid", entity.ticketUid),
                        new SQLiteParameter("@subsidyRuleUid", entity.subsidyRuleUid),
                        new SQLiteParameter("@subsidyRuleUserId", entity.subsidyRuleUserId),
                        new SQLiteParameter("@subsidyAmount", entity.subsidyAmount),
                        new SQLiteParameter("@subsidyRuleType", entity.subsidyRuleType),
                        new SQLiteParameter("@subsidyDateTime", entity.subsidyDateTime)
                    );
                    // ExecuteNonQuery returns the number of affected rows, so a single-row insert
                    // gives 1 and therefore true.
                    return count > 0;
                }
            }
            catch(Exception ex) 
            {
                // ex.ToString() puts the exception type, message and stack trace into one logged
                // string.
                LoggerFactory.GetLogger().ErrorAsync("添加Subsidyticket时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 添加或替换Subsidyticket
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>是否操作成功</returns>
        public bool AddOrReplace(Subsidyticket entity)
        {
            try
            {
                // SQLite REPLACE deletes any existing row that conflicts on a primary or unique
                // key and then inserts this one, so an existing id is overwritten rather than
                // causing an error.
                string sql = "REPLACE INTO subsidyticket (id, ticketUid, subsidyRuleUid, subsidyRuleUserId, subsidyAmount, subsidyRuleType, subsidyDateTime) VALUES (@id, @ticketUid, @subsidyRuleUid, @subsidyRuleUserId, @subsidyAmount, @subsidyRuleType, @subsidyDateTime)";
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    var count = conn.ExecuteNonQuery(sql, 
                        new SQLiteParameter("@id", entity.id),
                        new SQLiteParameter("@ticketUid", entity.ticketUid),
                        new SQLiteParameter("@subsidyRuleUid", entity.subsidyRuleUid),
                        new SQLiteParameter("@subsidyRuleUserId", entity.subsidyRuleUserId),
                        new SQLiteParameter("@subsidyAmount", entity.subsidyAmount),
                        new SQLiteParameter("@subsidyRuleType", entity.subsidyRuleType),
                        new SQLiteParameter("@subsidyDateTime", entity.subsidyDateTime)
                    );
                    // SQLite does not count rows removed by REPLACE, so the count is 1 both for a
                    // fresh insert and for a replacement; the result does not show which one
                    // happened.
                    return count > 0;
                }
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorAsync("添加或替换Subsidyticket时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新Subsidyticket
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <returns>是否更新成功</returns>
        public bool Update(Subsidyticket entity)
        {
            try
            {
                // Every column except id is overwritten from the entity, so fields the caller left
                // unset are written as whatever default values the entity holds.
                string sql = "UPDATE subsidyticket SET ticketUid = @ticketUid, subsidyRuleUid = @subsidyRuleUid, subsidyRuleUserId = @subsidyRuleUserId, subsidyAmount = @subsidyAmount, subsidyRuleType = @subsidyRuleType, subsidyDateTime = @subsidyDateTime WHERE id = @id";
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    var count = conn.ExecuteNonQuery(sql, 
                        new SQLiteParameter("@id", entity.id),
                        new SQLiteParameter("@ticketUid", entity.ticketUid),
                        new SQLiteParameter("@subsidyRuleUid", entity.subsidyRuleUid),
                        new SQLiteParameter("@subsidyRuleUserId", entity.subsidyRuleUserId),
                        new SQLiteParameter("@subsidyAmount", entity.subsidyAmount),
                        new SQLiteParameter("@subsidyRuleType", entity.subsidyRuleType),
                        new SQLiteParameter("@subsidyDateTime", entity.subsidyDateTime)
                    );
                    // An id that matches no row gives a count of 0 and returns false without an
                    // exception.
                    return count > 0;
                }
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorAsync("更新Subsidyticket时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除Subsidyticket
        /// </summary>
        /// <param name="id">主键ID</param>
        /// <returns>是否删除成功</returns>
        public bool Delete(long id)
        {
            try
            {
                string sql = "DELETE FROM subsidyticket WHERE id = @id";
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    var count = conn.ExecuteNonQuery(sql, 
                        new SQLiteParameter("@id", id)
                    );
                    // Deleting an id that does not exist returns false, the same result as a
                    // database error.
                    return count > 0;
                }
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorAsync("删除Subsidyticket时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 通过ID获取Subsidyticket
        /// </summary>
        /// <param name="id">主键ID</param>
        /// <returns>Subsidyticket实体</returns>
        public Subsidyticket GetById(long id)
        {
            try
            {
                string sql = "SELECT * FROM subsidyticket WHERE id = @id";
                // The DataTable is kept outside the using block, so mapping runs after the
                // connection has been disposed.
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@id", id));
                }
                // At most one entity is returned; an unknown id yields null, and so does a
                // failure.
                return dt.ToObjects<Subsidyticket>(row => Subsidyticket.Create(row)).FirstOrDefault();
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Subsidyticket时出错：" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取所有Subsidyticket
        /// </summary>
        /// <returns>Subsidyticket列表</returns>
        public List<Subsidyticket> GetAll()
        {
            try
            {
                string sql = "SELECT * FROM subsidyticket";
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(sql);
                }
                // ToList enumerates inside the try, so a row that fails to map is logged and
                // yields an empty list instead of throwing later.
                return dt.ToObjects<Subsidyticket>(row => Subsidyticket.Create(row)).ToList();
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有Subsidyticket时出错：" + ex.ToString());
                // On failure an empty list is returned, which looks the same as an empty table.
                return new List<Subsidyticket>();
            }
        }

        /// <summary>
        /// 分页获取Subsidyticket
        /// </summary>
        /// <param name="offsetSize">偏移量</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="recordCount">总记录数</param>
        /// <returns>Subsidyticket列表</returns>
        public List<Subsidyticket> GetPage(int offsetSize, int pageSize, out int recordCount)
        {
            // recordCount is assigned before the try so that the out parameter has a value on
            // every path, including the catch.
            recordCount = 0;
            try
            {
                // No ORDER BY is applied, so the rows that make up each page follow whatever order
                // SQLite returns.
                var builder = Infrastructure.Data.SqlBuilder.SqlStatements.Select("*")
                    .From("subsidyticket");

                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // The row query and its count query both come from one builder, so they share
                    // the same table and conditions.
                    dt = conn.GetPageDatasWithOffset(builder.ToSql(), builder.ToCount().ToSql(), offsetSize, pageSize, out recordCount);
                }
                return dt.ToObjects<Subsidyticket>(row => Subsidyticket.Create(row)).ToList();
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorAsync("分页获取Subsidyticket时出错：" + ex.ToString());
                return new List<Subsidyticket>();
            }
        }

        /// <summary>
        /// 通过订单UID获取补贴记录
        /// </summary>
        /// <param name="ticketUid">订单UID</param>
        /// <returns>Subsidyticket列表</returns>
        public List<Subsidyticket> GetByTicketUid(long ticketUid)
        {
            try
            {
                string sql = "SELECT * FROM subsidyticket WHERE ticketUid = @ticketUid";
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@ticketUid", ticketUid));
                }
                // Every row for the ticket is returned; an unknown ticketUid gives an empty list.
                return dt.ToObjects<Subsidyticket>(row => Subsidyticket.Create(row)).ToList();
            }
            catch(Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorAsync("查询Subsidyticket时出错：" + ex.ToString());
                return new List<Subsidyticket>();
            }
        }
    }
}
