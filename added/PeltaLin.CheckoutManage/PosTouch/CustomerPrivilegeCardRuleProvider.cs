using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// Reads the rules (and their items) of the customer privilege cards an order uses, for the
    /// checkout's privilege card limits.
    /// </summary>
    public static class CustomerPrivilegeCardRuleProvider
    {
        /// <summary>
        /// The items of those rules (customerPrivilegeCardRuleItem), through the privilege card rule
        /// repository; each rule uid is read once.
        /// </summary>
        public static List<PrivilegeCardRuleItem> GetRuleItems(List<long> ruleUids)
        {
            var repository = ObjectsContainer.GetObject<IPrivilegeCardRuleRepository>();
            return ruleUids.Distinct().SelectMany(uid => repository.GetPrivilegeCardRuleItems(uid)).ToList();
        }

        /// <summary>
        /// Uid and maxDiscountAmount of those rules (customerPrivilegeCardRule); rules not found are
        /// left out.
        /// </summary>
        public static List<CustomerPrivilegeCardRule> GetRules(List<long> ruleUids)
        {
            var rules = new List<CustomerPrivilegeCardRule>();
            foreach (long uid in ruleUids.Distinct())
            {
                DataTable dt;
                using (var thread = DBThreadConnection.GetThreadConnection(Databases.Default, 1000))
                {
                    dt = thread.GetDataTable("SELECT uid, maxDiscountAmount FROM customerPrivilegeCardRule WHERE uid=@uid", new SQLiteParameter("@uid", uid));
                }
                foreach (DataRow row in dt.Rows)
                {
                    rules.Add(new CustomerPrivilegeCardRule
                    {
                        Uid = System.Convert.ToInt64(row["uid"]),
                        MaxDiscountAmount = row["maxDiscountAmount"] == System.DBNull.Value ? (decimal?)null : System.Convert.ToDecimal(row["maxDiscountAmount"])
                    });
                }
            }
            return rules;
        }
    }
}
