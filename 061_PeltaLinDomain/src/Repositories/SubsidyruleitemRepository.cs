/*
 * Stores and reads rows of the SQLite table subsidyruleitem. Each row carries a rule's ruleUid and
 * ruleUserId together with customerUserId, customerCategoryUid and departmentUid columns. Each
 * method opens its own connection in a using block, runs one statement with named parameters and
 * closes it before returning, so calls share no state and need no set order. Any exception inside
 * a method's try block is logged, and the method then returns false, null or an empty list.
 * GetByRuleUid adds a lookup of every item that belongs to one rule uid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 规则使用人数据访问类
    /// 表名：subsidyruleitem
    /// 说明：限额规则可见范围/使用范围（规则使用人）
    /// </summary>
    public class SubsidyruleitemRepository : ISubsidyruleitemRepository
    {
        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="entity">要添加的实体</param>
        /// <returns>添加成功返回true，失败返回false</returns>
        public bool Add(Subsidyruleitem entity)
        {
            // Connection setup and the insert share this try, so a failure in either step gives
            // false rather than an exception.
            try
            {
                // The caller must set id, because it is inserted like the other five columns. If a
                // unique key on id rejects a duplicate, the constraint error lands in the catch
                // and the result is false.
                string sql = "INSERT INTO subsidyruleitem (id, ruleUserId, ruleUid, customerUserId, customerCategoryUid, departmentUid) VALUES (@id, @ruleUserId, @ruleUid, @customerUserId, @customerCategoryUid, @departmentUid)";
                using (var db = DBConnectionFactory.Create())
                {
                    // Values are bound by name, so each SQLiteParameter name must match its
                    // placeholder in the statement above.
                    var rows = db.ExecuteNonQuery(sql, new SQLiteParameter("@id", entity.id),
                                                        new SQLiteParameter("@ruleUserId", entity.ruleUserId),
                                                        new SQLiteParameter("@ruleUid", entity.ruleUid),
                                                        new SQLiteParameter("@customerUserId", entity.customerUserId),
                                                        new SQLiteParameter("@customerCategoryUid", entity.customerCategoryUid),
                                                        new SQLiteParameter("@departmentUid", entity.departmentUid));
                    // One inserted row makes the count 1, so true means the row was stored.
                    return rows > 0;
                }
            }
            catch (Exception ex)
            {
                // The whole exception text, stack trace included, goes to the log; the caller is
                // told only false.
                LoggerFactory.GetLogger().ErrorAsync("添加Subsidyruleitem时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 添加实体（如果已存在则替换）
        /// </summary>
        /// <param name="entity">要添加或替换的实体</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool AddOrReplace(Subsidyruleitem entity)
        {
            try
            {
                // REPLACE removes any existing row that conflicts on a primary key or unique
                // constraint before inserting, so the new row holds only the entity's values and
                // nothing from the old one.
                string sql = "REPLACE INTO subsidyruleitem (id, ruleUserId, ruleUid, customerUserId, customerCategoryUid, departmentUid) VALUES (@id, @ruleUserId, @ruleUid, @customerUserId, @customerCategoryUid, @departmentUid)";
                using (var db = DBConnectionFactory.Create())
                {
                    var rows = db.ExecuteNonQuery(sql, new SQLiteParameter("@id", entity.id),
                                                        new SQLiteParameter("@ruleUserId", entity.ruleUserId),
                                                        new SQLiteParameter("@ruleUid", entity.ruleUid),
                                                        new SQLiteParameter("@customerUserId", entity.customerUserId),
                                                        new SQLiteParameter("@customerCategoryUid", entity.customerCategoryUid),
                                                        new SQLiteParameter("@departmentUid", entity.departmentUid));
                    // The insert part always changes one row when it succeeds, so true does not
                    // show whether an older row was replaced.
                    return rows > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("添加或替换Subsidyruleitem时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <param name="entity">要更新的实体</param>
        /// <returns>更新成功返回true，失败返回false</returns>
        public bool Update(Subsidyruleitem entity)
        {
            try
            {
                // All five columns other than id are overwritten from the entity, and id only
                // picks the row. A null in, say, departmentUid is written as it stands.
                string sql = "UPDATE subsidyruleitem SET ruleUserId = @ruleUserId, ruleUid = @ruleUid, customerUserId = @customerUserId, customerCategoryUid = @customerCategoryUid, departmentUid = @departmentUid WHERE id = @id";
                using (var db = DBConnectionFactory.Create())
                {
                    var rows = db.ExecuteNonQuery(sql, new SQLiteParameter("@id", entity.id),
                                                        new SQLiteParameter("@ruleUserId", entity.ruleUserId),
                                                        new SQLiteParameter("@ruleUid", entity.ruleUid),
                                                        new SQLiteParameter("@customerUserId", entity.customerUserId),
                                                        new SQLiteParameter("@customerCategoryUid", entity.customerCategoryUid),
                                                        new SQLiteParameter("@departmentUid", entity.departmentUid));
                    // An id with no matching row changes 0 rows, so false covers both "not found"
                    // and a caught error.
                    return rows > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新Subsidyruleitem时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="id">要删除的实体ID</param>
        /// <returns>删除成功返回true，失败返回false</returns>
        public bool Delete(long? id)
        {
            try
            {
                string sql = "DELETE FROM subsidyruleitem WHERE id = @id";
                using (var db = DBConnectionFactory.Create())
                {
                    // Only the one subsidyruleitem row with this id is targeted; an absent id
                    // gives 0 rows and false.
                    var rows = db.ExecuteNonQuery(sql, new SQLiteParameter("@id", id));
                    return rows > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除Subsidyruleitem时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 通过ID获取实体
        /// </summary>
        /// <param name="id">实体ID</param>
        /// <returns>返回实体对象，失败返回null</returns>
        public Subsidyruleitem GetById(long? id)
        {
            try
            {
                string sql = "SELECT * FROM subsidyruleitem WHERE id = @id";
                using (var db = DBConnectionFactory.Create())
                {
                    var dt = db.GetDataTable(sql, new SQLiteParameter("@id", id));
                    // FirstOrDefault yields null when the id matches no row. The catch also yields
                    // null, so null cannot separate a missing item from a failed read.
                    var result = dt.ToObjects(row => Subsidyruleitem.Create(row)).FirstOrDefault();
                    return result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Subsidyruleitem时出错：" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取所有实体
        /// </summary>
        /// <returns>返回实体列表</returns>
        public List<Subsidyruleitem> GetAll()
        {
            try
            {
                string sql = "SELECT * FROM subsidyruleitem";
                using (var db = DBConnectionFactory.Create())
                {
                    var dt = db.GetDataTable(sql);
                    // Every row in the table is read into memory and mapped through
                    // Subsidyruleitem.Create in a single pass.
                    return dt.ToObjects(row => Subsidyruleitem.Create(row)).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有Subsidyruleitem时出错：" + ex.ToString());
                // On failure the result is an empty list, so it looks the same as an empty table.
                return new List<Subsidyruleitem>();
            }
        }

        /// <summary>
        /// 分页获取实体
        /// </summary>
        /// <param name="offsetSize">开始条数</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="recordCount">总记录数</param>
        /// <returns>返回实体列表</returns>
        public List<Subsidyruleitem> GetPage(int offsetSize, int pageSize, out int recordCount)
        {
            // recordCount has to be set on every path, the catch included, so it begins at 0.
            recordCount = 0;
            try
            {
                // ToCount builds the count query from this same SELECT, so the paged rows and the
                // total describe the same table.
                var sqlSelect = SqlStatements
                    .Select("*")
                    .From("subsidyruleitem");

                using (var db = DBConnectionFactory.Create())
                {
                    // offsetSize is a row offset: with pageSize 10, the third page needs
                    // offsetSize 20.
                    var dt = db.GetPageDatasWithOffset(
                        sqlSelect.ToSql(), 
                        sqlSelect.ToCount().ToSql(),
                        offsetSize, 
                        pageSize, 
                        out recordCount);
                    return dt.ToObjects(row =>  Subsidyruleitem.Create(row)).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("分页获取Subsidyruleitem时出错：" + ex.ToString());
                return new List<Subsidyruleitem>();
            }
        }

        /// <summary>
        /// 根据规则UID获取规则使用人列表
        /// </summary>
        /// <param name="ruleUid">规则UID</param>
        /// <returns>返回规则使用人列表</returns>
        public List<Subsidyruleitem> GetByRuleUid(long ruleUid)
        {
            // ruleUid is a non-nullable long, so a caller cannot ask for items whose ruleUid is
            // null.
            try
            {
                // Only ruleUid is filtered, not ruleUserId. Items with ruleUid 5 and ruleUserId 1
                // or 2 are both returned for ruleUid 5.
                string sql = @"SELECT * FROM subsidyruleitem WHERE ruleUid = @ruleUid";
                using (var db = DBConnectionFactory.Create())
                {
                    var dt = db.GetDataTable(sql, new SQLiteParameter("@ruleUid", ruleUid));
                    // All matching rows are mapped, not only the first, and no matches give an
                    // empty list.
                    List<Subsidyruleitem> result = dt.ToObjects(row => Subsidyruleitem.Create(row)).ToList();
                    return result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询Subsidyruleitem时出错：" + ex.ToString());
                // Returning an empty list on error lets callers loop over the result directly,
                // though a failed query then looks like a rule with no items.
                return new List<Subsidyruleitem>();
            }
        }
    }
}
