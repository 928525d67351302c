/*
 * Chooses which web package menu to show for an industry and sub-industry. It loads every
 * webPackMenu row with a given menuId, or all rows, and maps each through
 * WebPackMenu.CreateWebPackMenu. The data table is read inside a using block and mapped after the
 * connection is disposed. Errors are logged and turned into null or an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using System.Data.SQLite;
using System.Linq.Expressions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class WebPackMenuRepository : IWebPackMenuRepository
    {

        public WebPackMenu GetMenu(IndustryVersion industryVersion, SecondIndustryVersion secondIndustryVersion, MenuIds menuId)
        {
            try
            {
                var sql = SqlStatements.Select("*")
                                           .From("webPackMenu")
                                           .Where("menuId=@menuId");
                System.Data.DataTable dt;
                using (var dtc = DBThreadConnection.GetThreadConnection())
                {
                    dt = dtc.GetDataTable(sql, new SQLiteParameter("@menuId", menuId));
                }
                // The rows are tried in fallback order: exact industry and sub-industry, then the
                // industry with SecondIndustryVersion.All, then the industry with Normal, then any
                // row whose industry is All. For example, a request for (X, Y) with rows (X, All)
                // and (All, Normal) returns (X, All).
                var menuList = dt.ToObjects(row => WebPackMenu.CreateWebPackMenu(row));
                var menu = menuList.FirstOrDefault(o => o.Industry == industryVersion && o.SecondIndustry == secondIndustryVersion);
                if (menu == null)
                {
                    
                    menu = menuList.FirstOrDefault(o => o.Industry == industryVersion && o.SecondIndustry == SecondIndustryVersion.All);
                }
                if (menu == null)
                {
                    menu = menuList.FirstOrDefault(o => o.Industry == industryVersion && o.SecondIndustry == SecondIndustryVersion.Normal);
                }
                if (menu == null)
                {
                    // The last fallback ignores the sub-industry. If no row matches at any step,
                    // null is returned.
                    menu = menuList.FirstOrDefault(o => o.Industry == IndustryVersion.All);
                }

                return menu;
            }
            catch(Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取WebPackMenu失败!", ex);
                return null;
            }
        }

        public IEnumerable<WebPackMenu> GetMenus()
        {
            try
            {
                var sql = SqlStatements.Select("*")
                                           .From("webPackMenu");
                System.Data.DataTable dt;
                using (var dtc = DBThreadConnection.GetThreadConnection())
                {
                    dt = dtc.GetDataTable(sql);
                }
                return dt.ToObjects(row => WebPackMenu.CreateWebPackMenu(row));
            }
            catch(Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取WebPackMenu失败!", ex);
                return Enumerable.Empty<WebPackMenu>();
            }
        }

        
    }
}
