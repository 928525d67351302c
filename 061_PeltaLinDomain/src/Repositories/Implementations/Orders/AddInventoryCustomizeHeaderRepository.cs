/*
 * Saves and loads grid column header settings in the offline table AddInventoryCustomizeHeader.
 * Each setting holds a column name, caption, visibility flag, update time, cashier uid and
 * industry version. AddOrUpdate queues one statement per column on a single unit of work and
 * returns the result of SaveChanges. GetAll reads every row back as RetailVersionGridColumn
 * objects.
 */
namespace PeltaLin.Domain.Repositories.Implementations.Orders
{
    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.Data.Log;
    using Objects;
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Linq;

    public class AddInventoryCustomizeHeaderRepository : IAddInventoryCustomizeHeaderRepository
    {
        public bool AddOrUpdate(List<RetailVersionGridColumn> list)
        {
            try
            {
                // REPLACE INTO makes SQLite delete any existing row that conflicts on a unique key
                // and insert the new values; if there is no conflict it simply inserts. This is
                // how one statement covers both the add and the update case.
                string sql = @"Replace INTO  AddInventoryCustomizeHeader (ColumnName,ColumnCaption,IsShow,UpdateTime,CashierUId,IndustryVersion) VALUES (@ColumnName,@ColumnCaption,@IsShow,@UpdateTime,@CashierUId,@IndustryVersion);";
                using (var work = DBConnectionFactory.CreateUintOfWork(Databases.OfflineDatabase))
                {
                    foreach (var columns in list)
                    {

                        work.ExecuteCommand(sql,
                                          new SQLiteParameter("@ColumnName", columns.ColumnName),
                                          new SQLiteParameter("@ColumnCaption", columns.ColumnCaption),
                                          new SQLiteParameter("@IsShow", columns.IsShow),
                                          new SQLiteParameter("@UpdateTime", columns.UpdateTime),
                                          new SQLiteParameter("@CashierUId", columns.CashierUId),
                                          new SQLiteParameter("@IndustryVersion", columns.IndustryVersion)
                                          );
                    }

                    // The commands are only queued on the unit of work until this call, and its
                    // return value becomes the method's result. An empty list queues nothing and
                    // still returns whatever SaveChanges reports.
                    return work.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddInventoryCustomizeHeaderAddOrUpdate:" + ex.ToString());
                return false;
            }

        }

        public List<RetailVersionGridColumn> GetAll()
        {
            string sql = "SELECT * FROM AddInventoryCustomizeHeader ";

            try
            {
                System.Data.DataTable table;
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    table = connection.GetDataTable(sql);
                }

                return table.ToObjects<RetailVersionGridColumn>(true).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddInventoryCustomizeHeaderGetAll" + ex.ToString());
                // Unlike AddOrUpdate, a failed read is logged and then rethrown rather than turned
                // into an empty list.
                throw ex;
            }
        }
    }
}
