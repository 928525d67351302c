/*
 * Maps Customer objects to and from rows of the SQLite table customer, with methods to insert,
 * update, delete, logically disable, page through and read customers. Writes build named
 * SQLiteParameter arrays and pass them to DBHelper. The batch writes group one command and one
 * parameter array per UId in two dictionaries with matching keys before a single ExecTSQL call.
 * Reads convert rows column by column, leaving a property at its default whenever its column is
 * DBNull. Every method except the pager logs an exception through LoggerFactory and then rethrows
 * it, so the caller still sees the failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL {
    /// <summary>
    /// Stateless: every member is static and works only on its arguments and the database reached
    /// through DBHelper, so calls need no set-up order.
    /// </summary>
    internal static class CustomerService {

        #region operate data table customer
        /// <summary>
        /// Inserts one row built from every mapped Customer property, including UId, so the caller
        /// must supply the key rather than let the database assign one.
        /// </summary>
        internal static bool AddCustomer(Customer customer) {
            var result = false;
            // The column list, the VALUES placeholders and the parameter array below must stay in
            // step; a new column has to be added in all three, and a placeholder with no matching
            // parameter fails the insert.
            string sql = "INSERT INTO customer (uId, userId, number, name, point, discount, money, tel, birthday, qq, email, remarks, createdDate, credit, enable, account, password, customerCategoryUId, address)VALUES (@uId, @userId, @number, @name, @point, @discount, @money, @tel, @birthday, @qq, @email, @remarks, @createdDate, @credit, @enable, @account, @password, @customerCategoryUId, @address)";
            try {
                SQLiteParameter[] paramValues = {
                    new SQLiteParameter("@uId", customer.UId),
                    new SQLiteParameter("@userId", customer.UserId),
                    new SQLiteParameter("@number", customer.Number),
                    new SQLiteParameter("@name", customer.Name),
                    new SQLiteParameter("@point", customer.Point),
                    new SQLiteParameter("@discount", customer.Discount),
                    new SQLiteParameter("@money", customer.Money),
                    new SQLiteParameter("@tel", customer.Tel),
                    new SQLiteParameter("@birthday", customer.Birthday),
                    new SQLiteParameter("@qq", customer.Qq),
                    new SQLiteParameter("@email", customer.Email),
                    new SQLiteParameter("@remarks", customer.Remarks),
                    new SQLiteParameter("@createdDate", customer.CreatedDate),
                    new SQLiteParameter("@credit", customer.Credit),
                    new SQLiteParameter("@enable", customer.Enable),
                    new SQLiteParameter("@account", customer.Account),
                    new SQLiteParameter("@password", customer.Password),
                    new SQLiteParameter("@customerCategoryUId", customer.CustomerCategoryUId),
                    new SQLiteParameter("@address", customer.Address)
                };
                // Success means ExecuteCommand returned a positive count; a result of zero gives
                // false rather than an exception.
                result = DBHelper.ExecuteCommand(sql, paramValues) > 0;
            } catch (System.Exception ex) {
                // The full exception text is logged first, and the exception is then rethrown so
                // the caller still has to handle it.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Inserts several customers with one ExecTSQL call instead of one ExecuteCommand per
        /// customer, and returns whatever ExecTSQL reports.
        /// </summary>
        internal static bool AddCustomerList(List<Customer> customerList) {
            var isSuccess = false;
            var commandText = "INSERT INTO customer (uId, userId, number, name, point, discount, money, tel, birthday, qq, email, remarks, createdDate, credit, enable, account, password, customerCategoryUId, address)VALUES (@uId, @userId, @number, @name, @point, @discount, @money, @tel, @birthday, @qq, @email, @remarks, @createdDate, @credit, @enable, @account, @password, @customerCategoryUId, @address)";
            // Both dictionaries are keyed by customer UId, and the same key must exist in both so
            // that ExecTSQL can pair each command with its parameters.
            var dictionaryCommand = new Dictionary<long, string>();
            var dictionaryParameter = new Dictionary<long, SQLiteParameter[]>();

            try {
                // Starts at 0 but is overwritten on each pass, so the starting value never reaches
                // the database.
                var key = (long)0;
                foreach (var customer in customerList) {
                    key = customer.UId;
                    // Only the first customer with a given UId is kept. For a list with UIds 5, 7,
                    // 5, two entries are built (5 and 7) and the second 5 is skipped. An empty
                    // list leaves both dictionaries empty.
                    if (!dictionaryCommand.ContainsKey(key)) {
                        dictionaryCommand.Add(key, commandText);
                    }
                    SQLiteParameter[] sp = {
                        new SQLiteParameter("@uId", customer.UId),
                        new SQLiteParameter("@userId", customer.UserId),
                        new SQLiteParameter("@number", customer.Number),
                        new SQLiteParameter("@name", customer.Name),
                        new SQLiteParameter("@point", customer.Point),
                        new SQLiteParameter("@discount", customer.Discount),
                        new SQLiteParameter("@money", customer.Money),
                        new SQLiteParameter("@tel", customer.Tel),
                        new SQLiteParameter("@birthday", customer.Birthday),
                        new SQLiteParameter("@qq", customer.Qq),
                        new SQLiteParameter("@email", customer.Email),
                        new SQLiteParameter("@remarks", customer.Remarks),
                        new SQLiteParameter("@createdDate", customer.CreatedDate),
                        new SQLiteParameter("@credit", customer.Credit),
                        new SQLiteParameter("@enable", customer.Enable),
                        new SQLiteParameter("@account", customer.Account),
                        new SQLiteParameter("@password", customer.Password),
                        new SQLiteParameter("@customerCategoryUId", customer.CustomerCategoryUId),
                        new SQLiteParameter("@address", customer.Address)
                    };
                    // The same first-occurrence rule as for the command, so the parameters stored
                    // under a key always belong to the customer whose command was kept.
                    if (!dictionaryParameter.ContainsKey(key)) {
                        dictionaryParameter.Add(key, sp);
                    }
                }
                // Both dictionaries are complete only here, so this single call is the one point
                // where anything is written.
                isSuccess = DBHelper.ExecTSQL<long>(dictionaryCommand, dictionaryParameter);
            } catch (System.Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isSuccess;
        }

        /// <summary>
        /// Uses only the UId of the given object; no other property affects which row is removed.
        /// </summary>
        internal static bool DeleteCustomer(Customer customer) {
            return DeleteCustomerByUId(customer.UId);
        }

        /// <summary>
        /// Physically removes the row. Returns true when ExecuteCommand reports a positive count
        /// and false when no row matched.
        /// </summary>
        internal static bool DeleteCustomerByUId(long uId) {
            var result = false;

            string sql = "DELETE from customer WHERE UId = @UId";

            try {
                SQLiteParameter[] paramValues = {
                    new SQLiteParameter("@uId", uId)
                };
                result = DBHelper.ExecuteCommand(sql, paramValues) > 0;
            } catch (System.Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Soft-deletes the given customers by setting enable to -1 rather than removing rows.
        /// Those rows then drop out of GetCustomerListPager, which accepts only enable NULL or 1,
        /// but they are still returned by GetAllCustomers and GetCustomerByUId.
        /// </summary>
        internal static bool LogicDeleteCustomerForBatch(List<long> ids) {
            var isSuccess = false;
            const string commandText = "UPDATE customer SET enable = -1 WHERE uId = @uId";
            try {
                var dictionaryCommand = new Dictionary<long, string>();
                var dictionaryParameter = new Dictionary<long, SQLiteParameter[]>();
                // Repeated ids collapse into one dictionary entry, so for ids 3, 3, 9 only two
                // updates are queued. Setting the same value twice would change nothing anyway.
                foreach (var id in ids) {
                    if (!dictionaryCommand.ContainsKey(id)) {
                        dictionaryCommand.Add(id, commandText);
                    }
                    var sp = new SQLiteParameter[] { new SQLiteParameter("@uId", id) };
                    if (!dictionaryParameter.ContainsKey(id)) {
                        dictionaryParameter.Add(id, sp);
                    }
                }
                // Every queued update goes to one ExecTSQL call, keyed by id like the batch
                // inserts.
                isSuccess = DBHelper.ExecTSQL<long>(dictionaryCommand, dictionaryParameter);
            } catch (System.Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isSuccess;
        }

        // update by every single columns
        internal static bool ModifyCustomer(Customer customer) {
            // Overwrites every column except uId, createdDate included, with the object's current
            // values. A property the caller never set therefore writes its default, or null, over
            // the stored value. Returns false if no row has the given UId.
            var result = false;
            // The WHERE clause on uId is the only thing limiting the update to one row. The SET
            // list has to match the parameter array just as the insert does.
            string sql = "UPDATE customer SET userId = @userId, number = @number, name = @name, point = @point, discount = @discount, money = @money, tel = @tel, birthday = @birthday, qq = @qq, email = @email, remarks = @remarks, createdDate = @createdDate, credit = @credit, enable = @enable, account = @account, password = @password, customerCategoryUId = @customerCategoryUId, address = @address WHERE uId = @uId";
            try {
                SQLiteParameter[] paramValues = {
                    new SQLiteParameter("@uId", customer.UId),
                    new SQLiteParameter("@userId", customer.UserId),
                    new SQLiteParameter("@number", customer.Number),
                    new SQLiteParameter("@name", customer.Name),
                    new SQLiteParameter("@point", customer.Point),
                    new SQLiteParameter("@discount", customer.Discount),
                    new SQLiteParameter("@money", customer.Money),
                    new SQLiteParameter("@tel", customer.Tel),
                    new SQLiteParameter("@birthday", customer.Birthday),
                    new SQLiteParameter("@qq", customer.Qq),
                    new SQLiteParameter("@email", customer.Email),
                    new SQLiteParameter("@remarks", customer.Remarks),
                    new SQLiteParameter("@createdDate", customer.CreatedDate),
                    new SQLiteParameter("@credit", customer.Credit),
                    new SQLiteParameter("@enable", customer.Enable),
                    new SQLiteParameter("@account", customer.Account),
                    new SQLiteParameter("@password", customer.Password),
                    new SQLiteParameter("@customerCategoryUId", customer.CustomerCategoryUId),
                    new SQLiteParameter("@address", customer.Address)
                };
                // Success means ExecuteCommand returned a positive count; a UId with no matching
                // row gives false, not an exception.
                result = DBHelper.ExecuteCommand(sql, paramValues) > 0;
            } catch (System.Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Batch form of ModifyCustomer. Each customer becomes one full-row update keyed by UId,
        /// and all of them go to a single ExecTSQL call.
        /// </summary>
        internal static bool ModifyCustomers(List<Customer> customerList) {
            var isSuccess = false;
            var commandText = "UPDATE customer SET userId = @userId, number = @number, name = @name, point = @point, discount = @discount, money = @money, tel = @tel, birthday = @birthday, qq = @qq, email = @email, remarks = @remarks, createdDate = @createdDate, credit = @credit, enable = @enable, account = @account, password = @password, customerCategoryUId = @customerCategoryUId, address = @address WHERE uId = @uId";
            var dictionaryCommand = new Dictionary<long, string>();
            var dictionaryParameter = new Dictionary<long, SQLiteParameter[]>();

            try {
                var key = (long)0;
                foreach (var customer in customerList) {
                    key = customer.UId;
                    // With a repeated UId only the first customer's values are applied, so later
                    // edits of the same customer in the list are dropped.
                    if (!dictionaryCommand.ContainsKey(key)) {
                        dictionaryCommand.Add(key, commandText);
                    }
                    SQLiteParameter[] sp = {
                        new SQLiteParameter("@uId", customer.UId),
                        new SQLiteParameter("@userId", customer.UserId),
                        new SQLiteParameter("@number", customer.Number),
                        new SQLiteParameter("@name", customer.Name),
                        new SQLiteParameter("@point", customer.Point),
                        new SQLiteParameter("@discount", customer.Discount),
                        new SQLiteParameter("@money", customer.Money),
                        new SQLiteParameter("@tel", customer.Tel),
                        new SQLiteParameter("@birthday", customer.Birthday),
                        new SQLiteParameter("@qq", customer.Qq),
                        new SQLiteParameter("@email", customer.Email),
                        new SQLiteParameter("@remarks", customer.Remarks),
                        new SQLiteParameter("@createdDate", customer.CreatedDate),
                        new SQLiteParameter("@credit", customer.Credit),
                        new SQLiteParameter("@enable", customer.Enable),
                        new SQLiteParameter("@account", customer.Account),
                        new SQLiteParameter("@password", customer.Password),
                        new SQLiteParameter("@customerCategoryUId", customer.CustomerCategoryUId),
                        new SQLiteParameter("@address", customer.Address)
                    };
                    if (!dictionaryParameter.ContainsKey(key)) {
                        dictionaryParameter.Add(key, sp);
                    }
                }
                // Returns whatever ExecTSQL reports for the whole batch; there is no result per
                // customer.
                isSuccess = DBHelper.ExecTSQL<long>(dictionaryCommand, dictionaryParameter);
            } catch (System.Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return isSuccess;
        }

        /// <summary>
        /// Returns every row, including rows disabled with enable = -1, because the query has no
        /// filter.
        /// </summary>
        internal static IList<Customer> GetAllCustomers() {
            return GetCustomersBySql("SELECT * FROM customer");
        }

        /// <summary>
        /// Returns one page of active customers, meaning enable is NULL or equal to the bound value
        /// 1. The total count of such rows comes back through recordCount. Unlike the other
        /// methods, this one has no try/catch, so errors here reach the caller without being
        /// logged.
        /// </summary>
        internal static IList<Customer> GetCustomerListPager(ref int recordCount, int pageIndex, int pageSize) {
            IList<Customer> customerList = new List<Customer>();
            // The count query and the page query must share the same WHERE clause, or recordCount
            // will not match the rows being paged.
            var countSql = "SELECT COUNT(*) FROM customer WHERE enable IS NULL or enable == @enable";
            // Ordering by uId gives a stable order, so successive pages neither overlap nor skip
            // rows between calls.
            var sql = "SELECT * FROM customer WHERE enable IS NULL OR enable == @enable ORDER BY uId";

            // The value 1 fills @enable in both queries. Rows set to -1 by
            // LogicDeleteCustomerForBatch, or to any other value but NULL, are left out.
            var pars = new SQLiteParameter("enable", 1);
            // The using block disposes the reader after the loop, including when Reader throws on
            // a bad cast.
            using (var reader = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, sql, countSql, pars)) {
                while (reader.Read()) {
                    customerList.Add(Reader(reader));
                }
            }
            return customerList;
        }

        /// <summary>
        /// Returns the matching customer, or null when no row has that UId. Callers must check for
        /// null.
        /// </summary>
        internal static Customer GetCustomerByUId(long uId) {
            string sql = "SELECT * FROM customer WHERE UId = @UId";
            try {
                using (var dtr = DBHelper.GetReader(sql, new SQLiteParameter("@UId", uId))) {
                    // Only the first row is read; uId is used as a unique key, so no second row is
                    // expected.
                    if (dtr.Read()) {
                        return Reader(dtr);
                    } else {
                        return null;
                    }
                }
            } catch (System.Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Turns the current row of a DBThreadDataReader into a Customer. It uses the same column
        /// names and conversions as the two GetCustomersBySql loops, so a column change needs the
        /// same edit in all three places.
        /// </summary>
        private static Customer Reader(DBThreadDataReader reader) {
            var customer = new Customer();
            // A DBNull column is skipped and its property keeps the Customer default, so a NULL in
            // the database cannot be told apart from a default value once it has been read.
            if (DBNull.Value != reader["uId"]) {
                // A direct unboxing cast needs the stored value to be exactly a boxed long; an
                // Int32 or a string here throws InvalidCastException instead of being converted.
                customer.UId = (long)reader["uId"];
            }
            if (DBNull.Value != reader["userId"]) {
                customer.UserId = (long)reader["userId"];
            }
            if (DBNull.Value != reader["number"]) {
                customer.Number = (string)reader["number"];
            }
            if (DBNull.Value != reader["name"]) {
                customer.Name = (string)reader["name"];
            }
            if (DBNull.Value != reader["point"]) {
                // Convert.ToDecimal accepts whichever numeric type the column yields, for example
                // a double 12.5 becomes 12.5m, whereas a direct cast to decimal would throw.
                customer.Point = Convert.ToDecimal(reader["point"]);
            }
            if (DBNull.Value != reader["discount"]) {
                customer.Discount = Convert.ToDecimal(reader["discount"]);
            }
            if (DBNull.Value != reader["money"]) {
                customer.Money = Convert.ToDecimal(reader["money"]);
            }
            if (DBNull.Value != reader["tel"]) {
                customer.Tel = (string)reader["tel"];
            }
            if (DBNull.Value != reader["birthday"]) {
                // Unboxing a DateTime into DateTime? succeeds only when the column already holds a
                // DateTime; a value kept as text would throw here.
                customer.Birthday = (DateTime?)reader["birthday"];
            }
            if (DBNull.Value != reader["qq"]) {
                customer.Qq = (string)reader["qq"];
            }
            if (DBNull.Value != reader["email"]) {
                customer.Email = (string)reader["email"];
            }
            if (DBNull.Value != reader["remarks"]) {
                customer.Remarks = (string)reader["remarks"];
            }
            if (DBNull.Value != reader["createdDate"]) {
                // Unlike birthday, this property takes a non-nullable DateTime, so a NULL
                // createdDate leaves it at its default value.
                customer.CreatedDate = (DateTime)reader["createdDate"];
            }
            if (DBNull.Value != reader["credit"]) {
                customer.Credit = (long)reader["credit"];
            }
            if (DBNull.Value != reader["enable"]) {
                // enable holds the state used by the pager filter: NULL or 1 counts as active, and
                // -1 is what the soft delete writes.
                customer.Enable = (long)reader["enable"];
            }
            if (DBNull.Value != reader["account"]) {
                customer.Account = (string)reader["account"];
            }
            if (DBNull.Value != reader["password"]) {
                // The stored value is copied into the object as it is, with no transformation.
                customer.Password = (string)reader["password"];
            }
            if (DBNull.Value != reader["customerCategoryUId"]) {
                customer.CustomerCategoryUId = (long)reader["customerCategoryUId"];
            }
            if (DBNull.Value != reader["address"]) {
                customer.Address = (string)reader["address"];
            }
            // Every column named above must exist in the result; an absent column makes the
            // indexer throw, so queries passed here must select them all.
            return customer;
        }
        #endregion

        #region gets query
        /// <summary>
        /// Loads the whole result into a table first and then maps each row. GetAllCustomers passes
        /// a fixed string through this overload, which takes no parameters, so any caller must pass
        /// SQL with no values spliced in.
        /// </summary>
        private static IList<Customer> GetCustomersBySql(string safeSql) {
            var customerList = new List<Customer>();
            try {
                // Disposing the table at the end of the using block is safe because each Customer
                // keeps only values it copied out of the rows.
                using (var dataTable = DBHelper.GetDataSet(safeSql)) {
                    foreach (DataRow dataRow in dataTable.Rows) {
                        var customer = new Customer();
                        // This per-row mapping repeats Reader but reads a DataRow, so the DBNull
                        // checks and casts here must stay in step with Reader and with the other
                        // overload.
                        if (DBNull.Value != dataRow["uId"]) {
                            customer.UId = (long)dataRow["uId"];
                        }
                        if (DBNull.Value != dataRow["userId"]) {
                            customer.UserId = (long)dataRow["userId"];
                        }
                        if (DBNull.Value != dataRow["number"]) {
                            customer.Number = (string)dataRow["number"];
                        }
                        if (DBNull.Value != dataRow["name"]) {
                            customer.Name = (string)dataRow["name"];
                        }
                        if (DBNull.Value != dataRow["point"]) {
                            customer.Point = Convert.ToDecimal(dataRow["point"]);
                        }
                        if (DBNull.Value != dataRow["discount"]) {
                            customer.Discount = Convert.ToDecimal(dataRow["discount"]);
                        }
                        if (DBNull.Value != dataRow["money"]) {
                            customer.Money = Convert.ToDecimal(dataRow["money"]);
                        }
                        if (DBNull.Value != dataRow["tel"]) {
                            customer.Tel = (string)dataRow["tel"];
                        }
                        if (DBNull.Value != dataRow["birthday"]) {
                            customer.Birthday = (DateTime?)dataRow["birthday"];
                        }
                        if (DBNull.Value != dataRow["qq"]) {
                            customer.Qq = (string)dataRow["qq"];
                        }
                        if (DBNull.Value != dataRow["email"]) {
                            customer.Email = (string)dataRow["email"];
                        }
                        if (DBNull.Value != dataRow["remarks"]) {
                            customer.Remarks = (string)dataRow["remarks"];
                        }
                        if (DBNull.Value != dataRow["createdDate"]) {
                            customer.CreatedDate = (DateTime)dataRow["createdDate"];
                        }
                        if (DBNull.Value != dataRow["credit"]) {
                            customer.Credit = (long)dataRow["credit"];
                        }
                        if (DBNull.Value != dataRow["enable"]) {
                            customer.Enable = (long)dataRow["enable"];
                        }
                        if (DBNull.Value != dataRow["account"]) {
                            customer.Account = (string)dataRow["account"];
                        }
                        if (DBNull.Value != dataRow["password"]) {
                            customer.Password = (string)dataRow["password"];
                        }
                        if (DBNull.Value != dataRow["customerCategoryUId"]) {
                            customer.CustomerCategoryUId = (long)dataRow["customerCategoryUId"];
                        }
                        if (DBNull.Value != dataRow["address"]) {
                            customer.Address = (string)dataRow["address"];
                        }
                        // Rows are added in the order the table holds them; with no ORDER BY in
                        // the query, that order is not guaranteed.
                        customerList.Add(customer);
                    }
                }

                // An empty table returns an empty list, not null.
                return customerList;
            } catch (System.Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// The same mapping as the overload above, but the values are bound as SQLiteParameters and
        /// passed with the SQL to GetDataSet, so callers need not build values into the query text.
        /// </summary>
        private static IList<Customer> GetCustomersBySql(
            string sql, params SQLiteParameter[] paramValues) {
            var customerList = new List<Customer>();
            try {
                // The params array may be empty, in which case this behaves like the
                // single-argument overload.
                using (var dataTable = DBHelper.GetDataSet(sql, paramValues)) {
                    foreach (DataRow dataRow in dataTable.Rows) {
                        var customer = new Customer();
                        if (DBNull.Value != dataRow["uId"]) {
                            customer.UId = (long)dataRow["uId"];
                        }
                        if (DBNull.Value != dataRow["userId"]) {
                            customer.UserId = (long)dataRow["userId"];
                        }
                        if (DBNull.Value != dataRow["number"]) {
                            customer.Number = (string)dataRow["number"];
                        }
                        if (DBNull.Value != dataRow["name"]) {
                            customer.Name = (string)dataRow["name"];
                        }
                        if (DBNull.Value != dataRow["point"]) {
                            customer.Point = Convert.ToDecimal(dataRow["point"]);
                        }
                        if (DBNull.Value != dataRow["discount"]) {
                            customer.Discount = Convert.ToDecimal(dataRow["discount"]);
                        }
                        if (DBNull.Value != dataRow["money"]) {
                            customer.Money = Convert.ToDecimal(dataRow["money"]);
                        }
                        if (DBNull.Value != dataRow["tel"]) {
                            customer.Tel = (string)dataRow["tel"];
                        }
                        if (DBNull.Value != dataRow["birthday"]) {
                            customer.Birthday = (DateTime?)dataRow["birthday"];
                        }
                        if (DBNull.Value != dataRow["qq"]) {
                            customer.Qq = (string)dataRow["qq"];
                        }
                        if (DBNull.Value != dataRow["email"]) {
                            customer.Email = (string)dataRow["email"];
                        }
                        if (DBNull.Value != dataRow["remarks"]) {
                            customer.Remarks = (string)dataRow["remarks"];
                        }
                        if (DBNull.Value != dataRow["createdDate"]) {
                            customer.CreatedDate = (DateTime)dataRow["createdDate"];
                        }
                        if (DBNull.Value != dataRow["credit"]) {
                            customer.Credit = (long)dataRow["credit"];
                        }
                        if (DBNull.Value != dataRow["enable"]) {
                            customer.Enable = (long)dataRow["enable"];
                        }
                        if (DBNull.Value != dataRow["account"]) {
                            customer.Account = (string)dataRow["account"];
                        }
                        if (DBNull.Value != dataRow["password"]) {
                            customer.Password = (string)dataRow["password"];
                        }
                        if (DBNull.Value != dataRow["customerCategoryUId"]) {
                            customer.CustomerCategoryUId = (long)dataRow["customerCategoryUId"];
                        }
                        if (DBNull.Value != dataRow["address"]) {
                            customer.Address = (string)dataRow["address"];
                        }
                        customerList.Add(customer);
                    }
                }

                // Returns an empty list when no row matches; errors are logged and rethrown in the
                // catch below, like the other methods.
                return customerList;
            } catch (System.Exception ex) {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        #endregion
    }
}
