/*
 * Reads the shopping card basis rows tied to one rule id from the BASIC SQLite database and maps
 * each row to a ShoppingCardBasis object. Failures are logged and swallowed, so callers get an
 * empty list instead of an exception.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 购物卡
    /// </summary>
    public class ShoppingCardRepository : IShoppingCardRepository
    {
        public List<PeltaLin.Domain.Objects.ShoppingCardBasis> GetShoppingCardBasisByRuleId(long shoppingCardRuleUid)
        {
            List<PeltaLin.Domain.Objects.ShoppingCardBasis> result = new List<PeltaLin.Domain.Objects.ShoppingCardBasis>();
            string sql = "SELECT * FROM shoppingCardBasis WHERE shoppingCardRuleUid = @ShoppingCardRuleUid";
            try
            {
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    DataTable dt = uow.GetDataTable(sql, new SQLiteParameter("@ShoppingCardRuleUid", shoppingCardRuleUid));
                    // Returning inside the using block still disposes the connection, after the
                    // rows are mapped to a list.
                    return dt.ToObjects<PeltaLin.Domain.Objects.ShoppingCardBasis>().ToList();
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据购物卡规则编号获取应用的分类时失败：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据购物卡规则编号获取应用的分类时失败（Exception）：" + ex.ToString());
            }
            // Reached only when an exception was caught, so failure and no matches both give an
            // empty list.
            return result;
        }

    }
}
