using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The synced periodic-product settings (周期性商品, the sync's SyncProductReminder: table
    /// productReminder, one row per product with its cycleDays). Written from its caller: the cart
    /// sets a pet item's next-visit reminder from the product's cycle. No part's SQL shows this
    /// table; its columns are taken from the interface (a product uid) and ProductReminder
    /// (cycleDays). The other interface members are called by no built file.
    /// </summary>
    public class ProductReminderRepository : IProductReminderRepository
    {
        /// <summary>
        /// The product's reminder, or null when it has none (or the table is not there yet).
        /// </summary>
        public ProductReminder GetProductReminder(long productUid)
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM productReminder WHERE productUid = @productUid LIMIT 1", new SQLiteParameter("@productUid", productUid))
                        .ToObjects(row => new ProductReminder { cycleDays = row.GetValue<int>("cycleDays", 0) })
                        .FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取周期性商品提醒时失败：" + ex.ToString());
            }
            return null;
        }

        public IEnumerable<ProductReminder> GetProductRemindersByUIds(IEnumerable<long> productUIds)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<ProductReminder> GetProductReminders(long productReminderUid)
        {
            throw new NotSupportedException();
        }

        public ProductReminder GetProductReminderProduct(long productUId)
        {
            throw new NotSupportedException();
        }
    }
}
