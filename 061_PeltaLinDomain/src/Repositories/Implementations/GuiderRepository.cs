/*
 * Reads guider records and their related tag, position, group and schedule data from the main
 * SQLite database and maps the rows into domain objects. Each method gets a connection inside a
 * using block, fills a DataTable, and converts the rows only after the connection block has ended.
 * GetGuiders and GetGuiderAndTagsAndTagMapping build nearly the same guider query with the fluent
 * SQL builder, optionally filtering by product selection rules and adding a computed GuiderStatus
 * column. Every method logs any exception through the logger and then rethrows it, so callers must
 * handle database failures themselves.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Windows;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Holds no fields; each method acquires its own connection per call, so one instance can serve
    /// many callers.
    /// </summary>
    public class GuiderRepository:IGuiderRepository
    {
        /// <summary>
        /// 根据Uid获取导购员
        /// </summary>
        /// <param name="uId"></param>
        /// <returns></returns>
        public Guider GetGuiderByUId(Int64 uId)
        {
            string cmdText = @"SELECT * FROM guider WHERE UId = @UId";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText, new SQLiteParameter("@UId", uId));
                }
                // The rows are already copied into the DataTable, so mapping runs after the
                // connection has been disposed; only the first matching row is used.
                var result = dt.FirstOrDefault<Guider>(true, true, null);
                return result;
            }
            catch (Exception ex)
            {
                // The error is logged without awaiting the logger, then rethrown, so nothing is
                // swallowed here.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 使用productuid过滤可用导购员
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public IEnumerable<Guider> GetGuiders(long? productUId = null, bool isGetGuiderStatus = false)
        {
            // Starts as an empty list, but because the catch rethrows, callers only ever receive
            // the mapped query result.
            var result = new List<Guider>() as IEnumerable<Guider>;
            // Empty unless status is requested, so the select list is then a.* alone. Example of
            // the leisure time test: a setting dated today 00:00 and a local time of 09:30 give
            // 34200 elapsed seconds, which lies between an item's hourStart 28800 and hourEnd
            // 64800, so with hourType 1 that setting is counted.
            var strGuiderStatus = "";
            // A correlated subquery adds one GuiderStatus text per guider row (alias a). In the
            // leisure version it counts today's schedule settings for the guider whose datetime
            // equals today's local midnight and where the elapsed seconds fall inside the item
            // range with hourType 1, outside it with hourType 0, or scheduleType is 1. Only a
            // count of exactly 1 gives the rest label; otherwise the guider is busy if any
            // hangOrderItem's saleGuiderList text contains the uid, else idle. Other versions use
            // only the busy/idle check, with different labels.
            if (isGetGuiderStatus)
            {
               //如果是休闲要查看当天是否存在休统计表获取导购的服务状态
               if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                    strGuiderStatus = @",(CASE (select count(1) from GuiderScheduleSetting c
left join GuiderScheduleRule p on c.scheduleRuleUid == p.uid
left join GuiderScheduleRuleItem p1 on p.uid == p1.ruleUid

where datetime(strftime('%Y-%m-%d %H:%M:%S',c.datetime))== datetime(strftime('%Y-%m-%d', 'now', 'localtime'))
and((((strftime('%s', 'now', 'localtime') - strftime('%s', c.datetime)) between p1.hourStart and p1.hourEnd) and p1.hourType = 1) 
or c.scheduleType = 1 or(((strftime('%s', 'now', 'localtime') - strftime('%s', c.datetime)) > p1.hourEnd or(strftime('%s', 'now', 'localtime') - strftime('%s', c.datetime)) < p1.hourStart) and p1.hourType == 0))
and c.guiderUid = a.uId) WHEN 1 THEN '休' ELSE(CASE(SELECT COUNT(1) FROM hangOrderItem WHERE saleGuiderList  LIKE '%' || a.uid || '%') WHEN 0 THEN '闲' ELSE  '忙' END)  END) AS GuiderStatus ";
                else
                    strGuiderStatus = @", (CASE(SELECT COUNT(1) FROM hangOrderItem WHERE saleGuiderList LIKE '%' || a.uid || '%') WHEN 0 THEN '空闲' ELSE  '服务中' END) AS GuiderStatus";
            }
                // strGuiderStatus begins with a comma, so it is appended straight onto the a.*
                // select list.
                var cmd =SqlStatements.Select("a.*"+ strGuiderStatus)
                                      .From("guider a");

            // With a product, unrestricted guiders (limitGuideProduct=0) always pass, while
            // restricted ones (limitGuideProduct=1) pass only if the left-joined rule row includes
            // this product with includetype 1. Any other limitGuideProduct value, including NULL,
            // drops the guider.
            if (productUId.HasValue)
            {
                cmd = cmd.LeftOuterJoin(new TableClause("guiderproductselectionruleitem b"),"a.uid=b.guideruid and b.entitytype='product' and b.entitykey=@productUId")
                                       .Where("(a.limitGuideProduct=0 or (a.limitGuideProduct=1 and (b.includetype=1 and b.entitytype='product' and b.entitykey=@productUId)))",false);
            }
            // AND binds tighter than OR, so a guider with NULL enable passes whatever showInClient
            // holds, while enable 1 also needs showInClient to be 1 or NULL.
            cmd = cmd.Where("(a.enable IS NULL OR a.enable == 1 and ifnull(a.showInClient,1)==1)", false)
                     .OrderBy("a.jobNumber",true);
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // @productUId is bound even when it is null; the SQL only refers to it when
                    // the product join was added.
                    dt = conn.GetDataTable(cmd, new SQLiteParameter("@productUId", productUId));
                }
                // Rows go through Guider.Create, whereas GetGuiderByUId and GetGuiderByTag use the
                // generic mapper.
                result = dt.ToObjects(row=>Guider.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取导购员及相关属性
        /// </summary>
        public void GetGuiderAndTagsAndTagMapping(long? productUId, bool isGetGuiderStatus,
            out IEnumerable<Guider> guiders,
            out IEnumerable<GuiderTag> guiderTags,
            out IEnumerable<GuiderTagMapping> guiderTagMappings)
        {
            // The outputs start as empty arrays and are replaced only after all three queries and
            // mappings succeed.
            guiders = new Guider[] { };
            guiderTagMappings = new GuiderTagMapping[] { };
            guiderTags = new GuiderTag[] { };
            var strGuiderStatus = "";
            // Same status column as in GetGuiders; the two copies must be kept in step when either
            // is changed.
            if (isGetGuiderStatus)
            {
                //如果是休闲要查看当天是否存在休统计表获取导购的服务状态
                if (PosClientContext.IndustryVersion == IndustryVersion.Leisure)
                    strGuiderStatus = @",(CASE (select count(1) from GuiderScheduleSetting c
left join GuiderScheduleRule p on c.scheduleRuleUid == p.uid
left join GuiderScheduleRuleItem p1 on p.uid == p1.ruleUid

where datetime(strftime('%Y-%m-%d %H:%M:%S',c.datetime))== datetime(strftime('%Y-%m-%d', 'now', 'localtime'))
and((((strftime('%s', 'now', 'localtime') - strftime('%s', c.datetime)) between p1.hourStart and p1.hourEnd) and p1.hourType = 1) 
or c.scheduleType = 1 or(((strftime('%s', 'now', 'localtime') - strftime('%s', c.datetime)) > p1.hourEnd or(strftime('%s', 'now', 'localtime') - strftime('%s', c.datetime)) < p1.hourStart) and p1.hourType == 0))
and c.guiderUid = a.uId) WHEN 1 THEN '休' ELSE(CASE(SELECT COUNT(1) FROM hangOrderItem WHERE saleGuiderList  LIKE '%' || a.uid || '%') WHEN 0 THEN '闲' ELSE  '忙' END)  END) AS GuiderStatus ";
                else
                    strGuiderStatus = @", (CASE(SELECT COUNT(1) FROM hangOrderItem WHERE saleGuiderList LIKE '%' || a.uid || '%') WHEN 0 THEN '空闲' ELSE  '服务中' END) AS GuiderStatus";
            }
                var cmd = SqlStatements.Select("a.*" + strGuiderStatus)
                                  .From("guider a");

            if (productUId.HasValue)
            {
                cmd = cmd.LeftOuterJoin(new TableClause("guiderproductselectionruleitem b"),"a.uid=b.guideruid and b.entitytype='product' and b.entitykey=@productUId")
                    .Where("(a.limitGuideProduct=0 or (a.limitGuideProduct=1 and (b.includetype=1 and b.entitytype='product' and b.entitykey=@productUId)))",false);
            }
            // Unlike GetGuiders, there is no showInClient condition here, so guiders with NULL or
            // 1 in enable are returned whether or not they are shown in the client.
            cmd = cmd.Where("(a.enable IS NULL OR a.enable == 1)", false)
                     .OrderBy("a.jobNumber", true);
           // Tags and mappings are loaded whole, not filtered by the guiders this query returns.
           var guiderTagMappingCmd = "select * from GuiderTagMapping";
           // Same ordering as GetGuiderTagAll: orderIndex descending.
           var guiderTagCmd = "select * from GuiderTag order by orderIndex desc";
            try
            {
                DataTable dt;
                DataTable mappingTable;
                DataTable tagTable;
                // All three queries share one connection from DBThreadConnection with a timeout of
                // 1000, instead of opening a new connection for each query.
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Main, timeout: 1000))
                {
                    
                    dt = conn.GetDataTable(cmd, new SQLiteParameter("@productUId", productUId));
                    mappingTable = conn.GetDataTable(guiderTagMappingCmd);
                    tagTable = conn.GetDataTable(guiderTagCmd);
                }
                // A failure in any query or mapping skips the remaining assignments and rethrows,
                // so no partial set of results is returned.
                guiders = dt.ToObjects(row => Guider.Create(row), true);
                guiderTagMappings = mappingTable.ToObjects(row => GuiderTagMapping.Create(row), true);
                guiderTags = tagTable.ToObjects(row => GuiderTag.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 获取所有导购员角色
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GuiderTag> GetGuiderTagAll()
        {
            var result = new List<GuiderTag>() as IEnumerable<GuiderTag>;
            var cmdText = "select * from GuiderTag order by orderIndex desc";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText);
                }
                result = dt.ToObjects(row => GuiderTag.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取导购员角色和关系
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GuiderTagMapping> GetGuiderTagMappingAll()
        {
            var result = new List<GuiderTagMapping>() as IEnumerable<GuiderTagMapping>;
            var cmdText = "select * from GuiderTagMapping";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText);
                }
                result = dt.ToObjects(row => GuiderTagMapping.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取导购员职位
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GuiderPosition> GetGuiderPositionAll()
        {
            var result = new List<GuiderPosition>() as IEnumerable<GuiderPosition>;
            var cmdText = "select * from guiderPosition";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText);
                }
                // Uses the generic column-to-property mapper rather than a Create factory.
                result = dt.ToObjects<GuiderPosition>(true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取导购员分组
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GuiderTagGroup> GetGuiderTagGroup(string name = "角色")
        {
            // Rows are matched by exact name; the default argument selects one fixed group.
            var result = new List<GuiderTagGroup>() as IEnumerable<GuiderTagGroup>;
            var cmdText = "select * from GuiderTagGroup where name=@name";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText, new SQLiteParameter("@name", name));
                }
                result = dt.ToObjects<GuiderTagGroup>(true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取导购排班规则
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GuiderScheduleRuleItem> GetGuiderScheduleRuleItemAll()
        {
            var result = new List<GuiderScheduleRuleItem>() as IEnumerable<GuiderScheduleRuleItem>;
            // Putting b.enable = 1 in WHERE after the left join drops items whose rule is missing
            // or not enabled, so in effect this is an inner join.
            var cmdText = @"select a.* from GuiderScheduleRuleItem a
                left join guiderschedulerule b on a.ruleUid = b.uid
                where b.enable = 1";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText);
                }
                result = dt.ToObjects<GuiderScheduleRuleItem>(true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取导购员已设排班
        /// </summary>
        /// <returns></returns>
        public IEnumerable<GuiderScheduleSetting> GetGuiderScheduleSettingAll()
        {
            var result = new List<GuiderScheduleSetting>() as IEnumerable<GuiderScheduleSetting>;
            var cmdText = "select * from GuiderScheduleSetting";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText);
                }
                result = dt.ToObjects<GuiderScheduleSetting>(true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 根据角色获取导购员
        /// </summary>
        /// <param name="tagName">角色名称</param>
        /// <returns></returns>
        public IEnumerable<Guider> GetGuiderByTag(string tagName)
        {
            var result = new List<Guider>() as IEnumerable<Guider>;
            // The tag name is matched in the join condition, so a guider appears once for each of
            // its mappings to a tag with that name; no enable or showInClient filter applies here.
            var cmdText = @"select g.* from guider g inner join GuiderTagMapping gm on gm.guiderUid=g.UId inner join GuiderTag gt on gt.name = @guiderTagName and gm.guiderTagUid = gt.uid";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText, new SQLiteParameter("@guiderTagName", tagName));
                }
                // Mapped with the generic mapper, not Guider.Create, so no GuiderStatus is
                // involved.
                result = dt.ToObjects<Guider>(true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }
    }
}
