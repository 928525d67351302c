/*
 * Reads privilege card rules and their item rows from the default database. Each query uses a
 * connection from DBThreadConnection.GetThreadConnection that is disposed once the DataTable is
 * filled, and rows are mapped through the Creat factories.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class PrivilegeCardRuleRepository : IPrivilegeCardRuleRepository
    {
        public IEnumerable<PrivilegeCardRule> GetPrivilegeCardRule(bool isEnable = true)
        {
            string sql = "SELECT * FROM customerPrivilegeCardRule ";
            // When isEnable is true, only rows with enable = 1 are returned; false drops the
            // filter and returns every rule. The leading space keeps the clause apart from the
            // table name.
            if (isEnable) sql = sql + " WHERE enable =1";
            DataTable dt;
            using (var thread = DBThreadConnection.GetThreadConnection(Databases.Default, 1000))
                dt = thread.GetDataTable(sql);
            var all = dt.ToObjects(row => PrivilegeCardRule.Creat(row));
            return all;
        }

        public PrivilegeCardRule GetPrivilegeCardRuleByUid(long uid)
        {
            string sql = "SELECT * FROM customerPrivilegeCardRule WHERE uid=@uid";
            DataTable dt;
            using (var thread = DBThreadConnection.GetThreadConnection(Databases.Default, 1000))
                dt = thread.GetDataTable(sql, new SQLiteParameter("@uid", uid));
            // The uid is bound as a parameter, and only the first returned row is mapped through
            // PrivilegeCardRule.Creat.
            var model = dt.FirstOrDefault(row => PrivilegeCardRule.Creat(row));
            return model;
        }

        /// <summary>
        /// 获取会员优惠券规则使用范围
        /// </summary>
        /// <param name="cardRuleUid"></param>
        /// <returns></returns>
        public IEnumerable<PrivilegeCardRuleItem> GetPrivilegeCardRuleItems(long cardRuleUid)
        {
            string sql = "SELECT * FROM customerPrivilegeCardRuleItem WHERE cardRuleUid =@cardRuleUid";
            DataTable dt;
            using (var thread = DBThreadConnection.GetThreadConnection(Databases.Default, 1000))
                dt = thread.GetDataTable(sql, new SQLiteParameter("@cardRuleUid", cardRuleUid));
            // Returns every item row whose cardRuleUid matches the given rule uid, each mapped
            // through PrivilegeCardRuleItem.Creat.
            var all = dt.ToObjects(row => PrivilegeCardRuleItem.Creat(row));
            return all;
        }
    }
}
