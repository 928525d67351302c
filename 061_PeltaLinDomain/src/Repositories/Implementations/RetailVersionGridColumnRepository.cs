/*
 * Stores and reads grid column display settings in the RetailVersionGridColumn table, each row
 * carrying a cashier uid and an industry version. AddOrUpdate sends one REPLACE per column through
 * an ISqliteUnitOfWork and reports what SaveChanges returns. GetAll reads every row over a plain
 * connection. Writes log failures and return false, while reads log and rethrow.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class RetailVersionGridColumnRepository : IRetailVersionGridColumnRepository
    {
        #region 零售专属业务

        #region about IndustryVersionEnum =0
        
        /// <summary>
        /// Each item becomes one REPLACE, so a row that conflicts with an existing key is replaced
        /// rather than rejected. The outcome of the batch is whatever SaveChanges reports, and an
        /// empty list still reaches SaveChanges. Any exception, including one from a null list, is
        /// logged and turned into false.
        /// </summary>
        public bool AddOrUpdate(List<RetailVersionGridColumn> list)
        {
            try
            {
                string sql = "Replace INTO  RetailVersionGridColumn (ColumnName,ColumnCaption,IsShow,UpdateTime,CashierUId,IndustryVersion) VALUES (@ColumnName,@ColumnCaption,@IsShow,@UpdateTime,@CashierUId,@IndustryVersion);";
                using (ISqliteUnitOfWork work = DBConnectionFactory.CreateUintOfWork())
                {
                    foreach (var item in list)
                    {
                        work.ExecuteCommand(sql, new SQLiteParameter("@ColumnName", item.ColumnName),
                                                    new SQLiteParameter("@ColumnCaption", item.ColumnCaption),
                                                    new SQLiteParameter("@IsShow", item.IsShow),
                                                    new SQLiteParameter("@UpdateTime", item.UpdateTime),
                                                    new SQLiteParameter("@CashierUId", item.CashierUId),
                                                    new SQLiteParameter("@IndustryVersion",item.IndustryVersion)
                                                    );
                    }
                    return work.SaveChanges();
                   
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RetailVersionGridColumnAddOrUpdate:" + ex.ToString());
                return false;
            }
        }

        public List<RetailVersionGridColumn> GetAll()
        {
            // There is no filter or ordering, so rows for every cashier and industry version come
            // back in the order SQLite yields them.
            string sql = "SELECT * FROM RetailVersionGridColumn ";
            try { 
            DataTable dt = null;
            using (var work = DBConnectionFactory.Create())
            {
                dt = work.GetDataTable(sql);
            }
            return dt.ToObjects<RetailVersionGridColumn>().ToList();
            }
            catch (Exception ex) 
            {
                LoggerFactory.GetLogger().ErrorAsync("RetailVersionGridColumnGetAll" + ex.ToString());
                throw ex;
            }
        }
        #endregion
        #endregion
    }
}
