/*
 * Reads and writes the userOption settings row in the Master SQLite database, and looks up enabled
 * print templates in clientprinttemplate. Option reads go through one static cache whose loader
 * queries the table, takes the first row, and copies the kitchen and ticket paper widths into the
 * system settings before returning it. Add, Modify and DeleteByUserId clear that cache only when
 * at least one row changed, while ClearCache and RefreshCache clear it every time. The write
 * methods log and rethrow failures, but the read methods log and return null. Template lookups
 * settle on a paper size, either passed in or derived from the cached option, then query enabled
 * templates by template type, size and printer type.
 */
namespace PeltaLin.Domain.Repositories.Implementations
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Data.SqlBuilder;
    using PeltaLin.Infrastructure.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.SQLite;
    using System.Linq;

    /// <summary>
    /// The cache field is static, so every instance of this repository shares one cached
    /// UserOption, and clearing it through any instance affects them all.
    /// </summary>
    public class UserOptionRepository : IUserOptionRepository, ICacheable
    {
        /// <summary>
        /// The lambda given to the cache helper loads the option; Get reads it through Value, and
        /// ClearCache and RefreshCache call Clear on the same helper.
        /// </summary>
        private static CacheHelper<UserOption> userOptionCacheHelper = new CacheHelper<UserOption>(() =>
        {
            var sql = "SELECT * FROM userOption";
            System.Data.DataTable queryResult;
            using (var connection = DBConnectionFactory.Create(Databases.Master))
            {
                queryResult = connection.GetDataTable(sql);
            }

            // Only the first row of userOption is used, even if the table holds rows for several
            // user ids.
            var userOption = queryResult.FirstOrDefault(row => UserOption.Create(row));

            //更新打印机配置设置到系统设置
            var systemSetting = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // The paper widths are written to system settings before the option is returned, so
            // those settings follow the option row each time this loader runs.
            systemSetting.Set(SystemSettingKey.KitchenPrinterPaperWidth, userOption.GetKitchenPrintSize().ToString());
            systemSetting.Set(SystemSettingKey.TicketPrinterPaperWidth, userOption.GetTicketPrintSize().ToString());

            return userOption; 
        });

        public bool Add(UserOption userOption)
        {
            var result = false;
            // Built as an insert-or-update with userId as the conflict column, so Add also
            // overwrites an existing row for the same user. Adding a column means changing the
            // Columns list, the Values list, the parameter list below, and the SET list in Modify
            // together.
            var sql = SqlStatements
                .InsertOrUpdate("userOption")
                .Columns("userId, amountExchangePoint, pointExchangeAmount, populateFromStore, " +
                    "weeklySalesTarget, ticketPrinterTemplate, barcodeProductPoint, stockBelowZero, " +
                    "balanceKeepWindow, balanceWipeZeroJiao, balanceWipeZeroFen, balanceRoundingJiao, " +
                    "balanceRoundingFen, balanceRoundingYuan, ticketReceiptMessage, webOrderRewarning, customerPayAuth, customerPaidSendSms, labelMessage, " +
                    "ticketPrinterTemplate80, ticketPrinterTemplate110, selectedTicketPrinterTemplate, taxFeeRate, serviceFeeRate, customerRechargeToHeadquarter," +
                    "kitchenPrinterTemplate,kitchenPrinterTemplate80,selectedKitchenPrinterTemplate,"+
                    "chitPrinterTemplate,chitPrinterTemplate80,selectedChitPrinterTemplate")
                .Values("@userId, @amountExchangePoint, @pointExchangeAmount, @populateFromStore, @weeklySalesTarget, " +
                    "@ticketPrinterTemplate, @barcodeProductPoint, @stockBelowZero, @balanceKeepWindow, " +
                    "@balanceWipeZeroJiao, @balanceWipeZeroFen, @balanceRoundingJiao, @balanceRoundingFen, " +
                    "@balanceRoundingYuan, @ticketReceiptMessage, @webOrderRewarning, @customerPayAuth, @customerPaidSendSms,  @labelMessage, " +
                    "@ticketPrinterTemplate80, @ticketPrinterTemplate110, @selectedTicketPrinterTemplate, @taxFeeRate, @serviceFeeRate, @customerRechargeToHeadquarter, " +
                    "@kitchenPrinterTemplate,@kitchenPrinterTemplate80,@selectedKitchenPrinterTemplate,"+
                    "@chitPrinterTemplate,@chitPrinterTemplate80,@selectedChitPrinterTemplate")
                .Conflict("userId")
                .ToSql();
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.Master))
                {
                    // Each @name placeholder in the Values list needs a parameter of the same name
                    // here. The count of affected rows is turned into the boolean result, so zero
                    // rows yields false.
                    result = connection.ExecuteNonQuery(sql,
                        new SQLiteParameter("@userId", userOption.UserId),
                        new SQLiteParameter("@amountExchangePoint", userOption.AmountExchangePoint),
                        new SQLiteParameter("@pointExchangeAmount", userOption.PointExchangeAmount),
                        new SQLiteParameter("@populateFromStore", userOption.PopulateFromStore),
                        new SQLiteParameter("@weeklySalesTarget", userOption.WeeklySalesTarget),
                        new SQLiteParameter("@ticketPrinterTemplate", userOption.TicketPrinterTemplate),
                        new SQLiteParameter("@barcodeProductPoint", userOption.BarcodeProductPoint),
                        new SQLiteParameter("@stockBelowZero", userOption.StockBelowZero),
                        new SQLiteParameter("@balanceKeepWindow", userOption.BalanceKeepWindow),
                        new SQLiteParameter("@balanceWipeZeroJiao", userOption.BalanceWipeZeroJiao),
                        new SQLiteParameter("@balanceWipeZeroFen", userOption.BalanceWipeZeroFen),
                        new SQLiteParameter("@balanceRoundingJiao", userOption.BalanceRoundingJiao),
                        new SQLiteParameter("@balanceRoundingFen", userOption.BalanceRoundingFen),
                        new SQLiteParameter("@balanceRoundingYuan", userOption.BalanceRoundingYuan),
                        new SQLiteParameter("@ticketReceiptMessage", userOption.TicketReceiptMessage),
                        new SQLiteParameter("@webOrderRewarning", userOption.WebOrderRewarning),
                        new SQLiteParameter("@customerPayAuth", userOption.CustomerPayAuth),
                        new SQLiteParameter("@customerPaidSendSms", userOption.CustomerPaidSendSms),
                        new SQLiteParameter("@labelMessage", userOption.LabelMessage),
                        new SQLiteParameter("@ticketPrinterTemplate80", userOption.TicketPrinterTemplate80),
                        new SQLiteParameter("@ticketPrinterTemplate110", userOption.TicketPrinterTemplate110),
                        new SQLiteParameter("@selectedTicketPrinterTemplate", userOption.SelectedTicketPrinterTemplate),
                        new SQLiteParameter("@taxFeeRate", userOption.TaxFeeRate),
                        new SQLiteParameter("@serviceFeeRate", userOption.ServiceFeeRate),
                        new SQLiteParameter("@customerRechargeToHeadquarter", userOption.CustomerRechargeToHeadquarter),
                        new SQLiteParameter("@kitchenPrinterTemplate", userOption.KitchenPrinterTemplate),
                        new SQLiteParameter("@kitchenPrinterTemplate80", userOption.KitchenPrinterTemplate80),
                        new SQLiteParameter("@selectedKitchenPrinterTemplate", userOption.SelectedKitchenPrinterTemplate),
                        new SQLiteParameter("@chitPrinterTemplate", userOption.ChitPrinterTemplate),
                        new SQLiteParameter("@chitPrinterTemplate80", userOption.ChitPrinterTemplate80),
                        new SQLiteParameter("@selectedChitPrinterTemplate", userOption.SelectedChitPrinterTemplate)
                    )>0;
                }
                // The cache is cleared only after a successful write, so the next Get reloads the
                // row and reruns the paper width update. A failed write leaves the cached value in
                // place.
                if (result) ClearCache();
            }
            catch (Exception exp)
            {
                // Unlike the read methods, the write methods log the error and then rethrow it, so
                // callers of Add, Modify and DeleteByUserId must handle exceptions themselves.
                LoggerFactory.GetLogger().ErrorAsync(exp.ToString());
                throw exp;
            }

            return result;
        }

        public bool DeleteByUserId(long userId)
        {
            bool result = false;
            // Removes every row for the given user id.
            var sql = "DELETE from userOption WHERE UserId = @UserId";

            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.Master))
                {
                    // Deleting zero rows returns false and keeps the cache as it is.
                    result = connection.ExecuteNonQuery(sql, new SQLiteParameter("@userId", userId)) > 0;
                }
                if (result) ClearCache();

            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync(exp.ToString());
                throw exp;
            }

            return result;
        }

        public bool Modify(UserOption userOption)
        {
            bool result = false;
            // Sets the same fields as Add except userId, which is neither a column in the SET list
            // nor a parameter here.
            var sql = "UPDATE userOption " +
                "SET amountExchangePoint = @amountExchangePoint, pointExchangeAmount = @pointExchangeAmount,  populateFromStore = @populateFromStore, " +
                "weeklySalesTarget = @weeklySalesTarget, ticketPrinterTemplate = @ticketPrinterTemplate, barcodeProductPoint = @barcodeProductPoint, " +
                "stockBelowZero = @stockBelowZero, balanceKeepWindow = @balanceKeepWindow, balanceWipeZeroJiao = @balanceWipeZeroJiao, " +
                "balanceWipeZeroFen = @balanceWipeZeroFen, balanceRoundingJiao = @balanceRoundingJiao, balanceRoundingFen = @balanceRoundingFen, " +
                "balanceRoundingYuan = @balanceRoundingYuan, ticketReceiptMessage = @ticketReceiptMessage, webOrderRewarning = @webOrderRewarning, customerPayAuth = @customerPayAuth, customerPaidSendSms = @customerPaidSendSms, labelMessage = @labelMessage, " +
                "ticketPrinterTemplate80 = @ticketPrinterTemplate80, ticketPrinterTemplate110 = @ticketPrinterTemplate110, selectedTicketPrinterTemplate = @selectedTicketPrinterTemplate, " +
                "taxFeeRate = @taxFeeRate, serviceFeeRate = @serviceFeeRate, customerRechargeToHeadquarter = @customerRechargeToHeadquarter, " +
                 "kitchenPrinterTemplate = @kitchenPrinterTemplate, kitchenPrinterTemplate80 = @kitchenPrinterTemplate80, selectedKitchenPrinterTemplate =@selectedKitchenPrinterTemplate, "+
                 "chitPrinterTemplate = @chitPrinterTemplate, chitPrinterTemplate80 = @chitPrinterTemplate80, selectedChitPrinterTemplate =@selectedChitPrinterTemplate ";
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.Master))
                {
                    // The parameter list mirrors Add without @userId, and every placeholder in the
                    // SET list needs a parameter of the same name.
                    result = connection.ExecuteNonQuery(sql,
                new SQLiteParameter("@amountExchangePoint", userOption.AmountExchangePoint),
                new SQLiteParameter("@pointExchangeAmount", userOption.PointExchangeAmount),
                new SQLiteParameter("@populateFromStore", userOption.PopulateFromStore),
                new SQLiteParameter("@weeklySalesTarget", userOption.WeeklySalesTarget),
                new SQLiteParameter("@ticketPrinterTemplate", userOption.TicketPrinterTemplate),
                new SQLiteParameter("@barcodeProductPoint", userOption.BarcodeProductPoint),
                new SQLiteParameter("@stockBelowZero", userOption.StockBelowZero),
                new SQLiteParameter("@balanceKeepWindow", userOption.BalanceKeepWindow),
                new SQLiteParameter("@balanceWipeZeroJiao", userOption.BalanceWipeZeroJiao),
                new SQLiteParameter("@balanceWipeZeroFen", userOption.BalanceWipeZeroFen),
                new SQLiteParameter("@balanceRoundingJiao", userOption.BalanceRoundingJiao),
                new SQLiteParameter("@balanceRoundingFen", userOption.BalanceRoundingFen),
                new SQLiteParameter("@balanceRoundingYuan", userOption.BalanceRoundingYuan),
                new SQLiteParameter("@ticketReceiptMessage", userOption.TicketReceiptMessage),
                new SQLiteParameter("@webOrderRewarning", userOption.WebOrderRewarning),
                new SQLiteParameter("@customerPayAuth", userOption.CustomerPayAuth),
                new SQLiteParameter("@customerPaidSendSms", userOption.CustomerPaidSendSms),
                new SQLiteParameter("@labelMessage", userOption.LabelMessage),
                new SQLiteParameter("@ticketPrinterTemplate80", userOption.TicketPrinterTemplate80),
                new SQLiteParameter("@ticketPrinterTemplate110", userOption.TicketPrinterTemplate110),
                new SQLiteParameter("@selectedTicketPrinterTemplate", userOption.SelectedTicketPrinterTemplate),
                new SQLiteParameter("@taxFeeRate", userOption.TaxFeeRate),
                new SQLiteParameter("@serviceFeeRate", userOption.ServiceFeeRate),
                new SQLiteParameter("@customerRechargeToHeadquarter", userOption.CustomerRechargeToHeadquarter),
                new SQLiteParameter("@kitchenPrinterTemplate", userOption.KitchenPrinterTemplate),
                new SQLiteParameter("@kitchenPrinterTemplate80", userOption.KitchenPrinterTemplate80),
                new SQLiteParameter("@selectedKitchenPrinterTemplate", userOption.SelectedKitchenPrinterTemplate),
                new SQLiteParameter("@chitPrinterTemplate", userOption.ChitPrinterTemplate),
                new SQLiteParameter("@chitPrinterTemplate80", userOption.ChitPrinterTemplate80),
                new SQLiteParameter("@selectedChitPrinterTemplate", userOption.SelectedChitPrinterTemplate)
                )>0;
                }
                // Clearing here means a later Get, HasNewTicketTemplate or GetNewTicketTemplate
                // call sees the updated selected ticket template.
                if (result) ClearCache();
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync(exp.ToString());
                throw exp;
            }

            return result;
        }

        public UserOption Get()
        {
            try
            {
                // The cached value comes from the loader above, which runs the query, the row
                // conversion and the system settings writes.
                return userOptionCacheHelper.Value;
            }
            catch (Exception exp)
            {
                // Any exception reaching this point is logged and swallowed, so callers receive
                // null and must check for it; GetNewTicketTemplate treats a null option as the 80
                // size.
                LoggerFactory.GetLogger().ErrorAsync(exp.ToString());
            }

            return null;
        }

        public UserOption GetInDB()
        {
            // Returns exactly what Get returns, through the same cache.
            return Get();
        }

        public void ClearCache()
        {
            // Empties the shared static cache for all instances of this repository.
            userOptionCacheHelper.Clear();
        }


        public UserOptionExt GetUserOptionExtInfo()
        {
            // Reads userOptionExt straight from the database on every call; this table is not
            // cached.
            var sql = "SELECT * FROM userOptionExt";
            try
            {
                System.Data.DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.Master))
                {
                    dataTable = connection.GetDataTable(sql);
                }

                // Only the first row is converted to a UserOptionExt.
                return dataTable.FirstOrDefault(row => UserOptionExt.Create(row));
            }
            catch (Exception exp)
            {
                // Errors are logged and the method returns null instead of throwing.
                LoggerFactory.GetLogger().ErrorAsync("获取所有userOptionExt时出错：" + exp);
            }

            return null;
        }

        public void RefreshCache(string syncEntityName)
        {
            // The entity name is ignored, so any refresh request clears the user option cache.
            userOptionCacheHelper.Clear();
        }

        private static long GetKey(PrintTemplateType type, PrintTemplateSize size)
        {
            // Packs the template type into the high 32 bits and the size into the low 32 bits. For
            // example, a type value of 2 and a size value of 80 give (2 << 32) | 80 = 8589934672.
            // The int size is widened to long before the OR, so keys stay distinct only while size
            // values are non-negative.
            return ((long)type << 32) | (int)size;
        }

        public bool HasNewTicketTemplate(PrintPrinterType? printType)
        {
            var printTemplate = GetNewTicketTemplate(printType);
            // True only when a template matching the printer type and the option's selected ticket
            // size was found and its Enable value is 1.
            return printTemplate != null && printTemplate.Enable == 1;
        }

        public PrintTemplate GetNewTicketTemplate(PrintPrinterType? printType, PrintTemplateSize? printSize = null)
        {
            var userOption = Get();
            var size = PrintTemplateSize.Ticket80;
            // An explicit size takes precedence over the stored selection.
            if (printSize != null)
            {
                size = printSize.GetValueOrDefault();
            }
            else
            {
                // The stored selection is a number: 80, 110 and 58 map to the matching sizes. A
                // null option, for example after Get failed, or any other value falls back to
                // Ticket80, so a stored 76 gives Ticket80.
                switch (userOption?.SelectedTicketPrinterTemplate)
                {
                    case 80:
                        size = PrintTemplateSize.Ticket80;
                        break;
                    case 110:
                        size = PrintTemplateSize.Ticket110;
                        break;
                    case 58:
                        size = PrintTemplateSize.Ticket58;
                        break;
                    default:
                        size = PrintTemplateSize.Ticket80;
                        break;
                }
            }
            // Delegates to GetNewTemplate with the Ticket template type, so a ticket lookup
            // follows the same printer-type rules as other templates.
            return GetNewTemplate(printType, PrintTemplateType.Ticket, size);
        }

        public IEnumerable<PrintTemplate> GetNewTicketTemplates(PrintTemplateType printType, PrintUseType? useType = null)
        {
            // Only enabled templates of the given type are read; the numeric enum value is
            // formatted straight into the statement.
            var sql = string.Format("SELECT * FROM clientprinttemplate where templateType={0} AND enable=1", (int)printType);
            try
            {
                System.Data.DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.Master))
                {
                    dataTable = connection.GetDataTable(sql);
                }

                // Without a use type, every enabled template of the type is returned.
                var templates = dataTable.ToObjects<PrintTemplate>();
                // With a use type, only templates for all orders or for that use are kept.
                return useType == null ? templates : templates.Where(t => t.UseType == null || t.UseType == PrintUseType.All || t.UseType == useType).ToList();
            }
            catch (Exception exp)
            {
                // On failure the method returns null rather than an empty list, so callers must
                // check for null before enumerating.
                LoggerFactory.GetLogger().ErrorAsync("根据PrintTemplateType获取所有可用ClientPrintTemplate时出错：" + exp);
            }

            return null;
        }

        /// <summary>
        /// 根据打印类型和文本类型,获取打印模板,文本类型修改，只获取对应模板即可
        /// </summary>
        /// <param name="printType">打印类型</param>
        public PrintTemplate GetNewTemplate(PrintPrinterType? printType, PrintTemplateType type, PrintTemplateSize size)
        {
            string sql;
            // A null printer type leaves printType out of the filter, so templates for any printer
            // type match.
            if (printType == null)
            {
                sql = string.Format("SELECT * FROM clientprinttemplate where templateType={0} AND templateSize={1} AND enable=1", (int)type, (int)size);
            }
            else
            {
                // The Command printer type matches rows whose printType is 0 or NULL, not its own
                // enum value.
                if (printType == PrintPrinterType.Command)
                {
                    sql = string.Format("SELECT * FROM clientprinttemplate where (printType=0 or printType is null) AND templateType={0} AND templateSize={1} AND enable=1", (int)type, (int)size);
                }
                else
                {
                    // Every other printer type must match the stored printType exactly by its
                    // numeric value.
                    sql = string.Format("SELECT * FROM clientprinttemplate where printType={0} AND templateType={1} AND templateSize={2} AND enable=1", (int)printType.Value, (int)type, (int)size);
                }
            }

            try
            {
                System.Data.DataTable dataTable;
                using (var connection = DBConnectionFactory.Create(Databases.Master))
                {
                    dataTable = connection.GetDataTable(sql);
                }

                var templates = dataTable.ToObjects<PrintTemplate>();
                // The queries have no ORDER BY, so when several enabled templates match, which one
                // comes first depends on the order SQLite returns the rows. No match gives null,
                // and so does any exception logged below.
                return templates?.FirstOrDefault();
            }
            catch (Exception exp)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有ClientPrintTemplate时出错：" + exp);
            }

            return null;
        }
    }
}
