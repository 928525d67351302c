/*
 * Stores and loads barcode rules in the SQLite BarcodeRule table. Add writes one rule with REPLACE
 * INTO, so a row that conflicts on a unique or primary key is deleted and replaced instead of
 * raising an error. BarcodeType is stored as its int value and the Entries list as JSON text.
 * GetAll reads every row back and rebuilds each one through BarcodeRule.Create. Both methods catch
 * every exception and log it rather than let it propagate.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class BarcodeRuleRepository : IBarcodeRuleRepository
    {
        public void Add(BarcodeRule barcodeRule)
        {
            string sql = @"replace INTO BarcodeRule (
                            Uid,
                            Name,
                            BarcodeRuleText,
                            BarcodeType,
                            Entries
                        )
                        VALUES (
                            @Uid,
                            @Name,
                            @BarcodeRuleText,
                            @BarcodeType,
                            @Entries
                        );";
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    // Values are bound as named parameters. The enum cast stores the numeric
                    // value, and Entries.ToJson() turns the list into the text held in the Entries
                    // column.
                    connection.ExecuteNonQuery(sql, new SQLiteParameter("@Uid", barcodeRule.Uid),
                                                    new SQLiteParameter("@Name", barcodeRule.Name),
                                                    new SQLiteParameter("@BarcodeRuleText", barcodeRule.BarcodeRuleText),
                                                    new SQLiteParameter("@BarcodeType", (int)barcodeRule.BarcodeType),
                                                    new SQLiteParameter("@Entries", barcodeRule.Entries.ToJson()));
                }
            }
            catch (Exception ex)
            {
                // The error is only logged, so the caller cannot tell whether the rule was saved.
                LoggerFactory.GetLogger().ErrorAsync("根据扫描商品uid获取关联商品列表时出错：" + ex.ToString());
            }
        }

        public List<BarcodeRule> GetAll()
        {
            string sql = @"select * from BarcodeRule";
            try
            {
                DataTable dataTable;
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    dataTable = connection.GetDataTable(sql);
                }
                // Mapping runs after the connection closes. ToList builds the list inside the try,
                // so errors raised while mapping rows are caught as well.
                return dataTable.ToObjects(row => BarcodeRule.Create(row)).ToList();
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync("根据扫描商品uid获取关联商品列表时出错：" + ex.ToString());
            }
            // This line is reached only after an exception was caught. It returns an empty list
            // rather than null, so callers can iterate without a null check.
            return new List<BarcodeRule>();
        }
    }
}
