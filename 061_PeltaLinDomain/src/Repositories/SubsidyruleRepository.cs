/*
 * Stores and reads subsidy rule records in the SQLite table subsidyrule, one row per Subsidyrule
 * object. Every method opens its own connection from DBConnectionFactory inside a using block,
 * runs one parameterised statement and disposes the connection before returning, so no state is
 * shared between calls and they may be made in any order. Writes report success as a bool taken
 * from the changed-row count. Reads turn each DataRow into a Subsidyrule through
 * Subsidyrule.Create. Any exception raised inside a method's try block is logged and replaced by
 * false, null or an empty list rather than passed to the caller.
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
    /// 消费限额规则数据访问类
    /// 表名：subsidyrule
    /// </summary>
    public class SubsidyruleRepository : ISubsidyruleRepository
    {
        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="entity">要添加的实体</param>
        /// <returns>添加成功返回true，失败返回false</returns>
        public bool Add(Subsidyrule entity)
        {
            // The try covers both opening the connection and running the insert, so a failure in
            // either ends in the catch below and the caller sees false.
            try
            {
                // All thirteen columns, id included, are listed, so the caller supplies the id. If
                // the table has a unique key on id, adding an id that already exists raises a
                // constraint error, which the catch turns into false; AddOrReplace handles that
                // case instead.
                string sql = "INSERT INTO subsidyrule (id, userId, uid, ruleName, ruleType, subsidyAmount, subsidyDay, resetSubsidies, isWhole, limitSubsidySettingJson, enable, createdDateTime, sysUpdateDatetime) VALUES (@id, @userId, @uid, @ruleName, @ruleType, @subsidyAmount, @subsidyDay, @resetSubsidies, @isWhole, @limitSubsidySettingJson, @enable, @createdDateTime, @sysUpdateDatetime)";
                // The using block disposes the connection on the return inside it and also when
                // ExecuteNonQuery throws.
                using (var db = DBConnectionFactory.Create())
                {
                    // Each placeholder gets its value through a named SQLiteParameter, so text
                    // such as ruleName or limitSubsidySettingJson travels as data and quotes
                    // inside it need no escaping. Every parameter name must match its placeholder
                    // in the SQL text exactly.
                    var rows = db.ExecuteNonQuery(sql, new SQLiteParameter("@id", entity.id),
                                                        new SQLiteParameter("@userId", entity.userId),
                                                        new SQLiteParameter("@uid", entity.uid),
                                                        new SQLiteParameter("@ruleName", entity.ruleName),
                                                        new SQLiteParameter("@ruleType", entity.ruleType),
                                                        new SQLiteParameter("@subsidyAmount", entity.subsidyAmount),
                                                        new SQLiteParameter("@subsidyDay", entity.subsidyDay),
                                                        new SQLiteParameter("@resetSubsidies", entity.resetSubsidies),
                                                        new SQLiteParameter("@isWhole", entity.isWhole),
                                                        new SQLiteParameter("@limitSubsidySettingJson", entity.limitSubsidySettingJson),
                                                        new SQLiteParameter("@enable", entity.enable),
                                                        new SQLiteParameter("@createdDateTime", entity.createdDateTime),
                                                        new SQLiteParameter("@sysUpdateDatetime", entity.sysUpdateDatetime));
                    // A single-row insert that succeeds changes one row, so true means the row was
                    // written.
                    return rows > 0;
                }
            }
            catch (Exception ex)
            {
                // The logged text is ex.ToString(), which holds the exception type, message and
                // stack trace. The caller receives only false, not the cause.
                LoggerFactory.GetLogger().ErrorAsync("添加Subsidyrule时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 添加实体（如果已存在则替换）
        /// </summary>
        /// <param name="entity">要添加或替换的实体</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool AddOrReplace(Subsidyrule entity)
        {
            try
            {
                // SQLite's REPLACE deletes any existing row that clashes on a primary key or
                // unique constraint and then inserts this one. Nothing from the old row is kept;
                // createdDateTime, for example, takes whatever value the entity carries.
                string sql = "REPLACE INTO subsidyrule (id, userId, uid, ruleName, ruleType, subsidyAmount, subsidyDay, resetSubsidies, isWhole, limitSubsidySettingJson, enable, createdDateTime, sysUpdateDatetime) VALUES (@id, @userId, @uid, @ruleName, @ruleType, @subsidyAmount, @subsidyDay, @resetSubsidies, @isWhole, @limitSubsidySettingJson, @enable, @createdDateTime, @sysUpdateDatetime)";
                using (var db = DBConnectionFactory.Create())
                {
                    var rows = db.ExecuteNonQuery(sql, new SQLiteParameter("@id", entity.id),
                                                        new SQLiteParameter("@userId", entity.userId),
                                                        new SQLiteParameter("@uid", entity.uid),
                                                        new SQLiteParameter("@ruleName", entity.ruleName),
                                                        new SQLiteParameter("@ruleType", entity.ruleType),
                                                        new SQLiteParameter("@subsidyAmount", entity.subsidyAmount),
                                                        new SQLiteParameter("@subsidyDay", entity.subsidyDay),
                                                        new SQLiteParameter("@resetSubsidies", entity.resetSubsidies),
                                                        new SQLiteParameter("@isWhole", entity.isWhole),
                                                        new SQLiteParameter("@limitSubsidySettingJson", entity.limitSubsidySettingJson),
                                                        new SQLiteParameter("@enable", entity.enable),
                                                        new SQLiteParameter("@createdDateTime", entity.createdDateTime),
                                                        new SQLiteParameter("@sysUpdateDatetime", entity.sysUpdateDatetime));
                    // A successful replace always inserts one row, so rows is at least 1 whether
                    // or not an old row was removed first. True therefore does not tell the caller
                    // which of the two cases happened.
                    return rows > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("添加或替换Subsidyrule时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新实体
        /// </summary>
        /// <param name="entity">要更新的实体</param>
        /// <returns>更新成功返回true，失败返回false</returns>
        public bool Update(Subsidyrule entity)
        {
            try
            {
                // Every column except id is overwritten from the entity, so fields the caller left
                // unset are written as they stand, createdDateTime included. id only selects the
                // row and is never changed.
                string sql = "UPDATE subsidyrule SET userId = @userId, uid = @uid, ruleName = @ruleName, ruleType = @ruleType, subsidyAmount = @subsidyAmount, subsidyDay = @subsidyDay, resetSubsidies = @resetSubsidies, isWhole = @isWhole, limitSubsidySettingJson = @limitSubsidySettingJson, enable = @enable, createdDateTime = @createdDateTime, sysUpdateDatetime = @sysUpdateDatetime WHERE id = @id";
                using (var db = DBConnectionFactory.Create())
                {
                    var rows = db.ExecuteNonQuery(sql, new SQLiteParameter("@id", entity.id),
                                                        new SQLiteParameter("@userId", entity.userId),
                                                        new SQLiteParameter("@uid", entity.uid),
                                                        new SQLiteParameter("@ruleName", entity.ruleName),
                                                        new SQLiteParameter("@ruleType", entity.ruleType),
                                                        new SQLiteParameter("@subsidyAmount", entity.subsidyAmount),
                                                        new SQLiteParameter("@subsidyDay", entity.subsidyDay),
                                                        new SQLiteParameter("@resetSubsidies", entity.resetSubsidies),
                                                        new SQLiteParameter("@isWhole", entity.isWhole),
                                                        new SQLiteParameter("@limitSubsidySettingJson", entity.limitSubsidySettingJson),
                                                        new SQLiteParameter("@enable", entity.enable),
                                                        new SQLiteParameter("@createdDateTime", entity.createdDateTime),
                                                        new SQLiteParameter("@sysUpdateDatetime", entity.sysUpdateDatetime));
                    // When no row has the given id the statement still succeeds, with 0 changed
                    // rows. False here can therefore mean either a missing row or an error caught
                    // below.
                    return rows > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新Subsidyrule时出错：" + ex.ToString());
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
                string sql = "DELETE FROM subsidyrule WHERE id = @id";
                using (var db = DBConnectionFactory.Create())
                {
                    var rows = db.ExecuteNonQuery(sql, new SQLiteParameter("@id", id));
                    // An id that matches no row changes 0 rows and returns false, the same result
                    // a failure gives.
                    return rows > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除Subsidyrule时出错：" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 通过ID获取实体
        /// </summary>
        /// <param name="id">实体ID</param>
        /// <returns>返回实体对象，失败返回null</returns>
        public Subsidyrule GetById(long? id)
        {
            try
            {
                string sql = "SELECT * FROM subsidyrule WHERE id = @id";
                using (var db = DBConnectionFactory.Create())
                {
                    var dt = db.GetDataTable(sql, new SQLiteParameter("@id", id));
                    // ToObjects maps each returned row through Subsidyrule.Create, and
                    // FirstOrDefault takes the first or null when nothing matched. Because the
                    // catch also returns null, null alone does not show whether the rule is absent
                    // or the read failed.
                    var result = dt.ToObjects(row => Subsidyrule.Create(row)).FirstOrDefault();
                    return result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取Subsidyrule时出错：" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取所有实体
        /// </summary>
        /// <returns>返回实体列表</returns>
        public List<Subsidyrule> GetAll()
        {
            try
            {
                string sql = "SELECT * FROM subsidyrule";
                using (var db = DBConnectionFactory.Create())
                {
                    // The whole table is loaded into one DataTable before any mapping, so memory
                    // use grows with the row count; GetPage reads one slice instead.
                    var dt = db.GetDataTable(sql);
                    return dt.ToObjects(row => Subsidyrule.Create(row)).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有Subsidyrule时出错：" + ex.ToString());
                // An empty list rather than null comes back on failure. Callers can iterate the
                // result without a null check, but they cannot tell an empty table from a failed
                // read.
                return new List<Subsidyrule>();
            }
        }

        /// <summary>
        /// 分页获取实体
        /// </summary>
        /// <param name="offsetSize">开始条数</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="recordCount">总记录数</param>
        /// <returns>返回实体列表</returns>
        public List<Subsidyrule> GetPage(int offsetSize, int pageSize, out int recordCount)
        {
            // An out parameter must be assigned on every path, the catch included. It starts at 0
            // and keeps that value if the failure happens before the paged call writes a count.
            recordCount = 0;
            try
            {
                // The builder yields a SELECT * over the table, and ToCount derives the matching
                // count query from the same statement. The page rows and recordCount therefore
                // come from the same FROM clause.
                var sqlSelect = SqlStatements
                    .Select("*")
                    .From("subsidyrule");

                using (var db = DBConnectionFactory.Create())
                {
                    // As the parameter description says, offsetSize is a starting row, not a page
                    // number: with pageSize 10, the third page needs offsetSize 20, not 3.
                    // recordCount receives the total from the count query, not the size of this
                    // page.
                    var dt = db.GetPageDatasWithOffset(
                        sqlSelect.ToSql(), 
                        sqlSelect.ToCount().ToSql(),
                        offsetSize, 
                        pageSize, 
                        out recordCount);
                    return dt.ToObjects(row =>  Subsidyrule.Create(row)).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("分页获取Subsidyrule时出错：" + ex.ToString());
                return new List<Subsidyrule>();
            }
        }
    }
}
