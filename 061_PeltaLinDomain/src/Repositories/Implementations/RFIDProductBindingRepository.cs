/*
 * Stores and queries the links between RFID card ids and products in the RFIDProductBinding table
 * over SQLite. AddBinding clears the old rows for tags that are being re-bound and inserts the new
 * pairs in one transaction. Each delete and read method opens its own connection for a single
 * statement. SQLite errors are logged and become false or an empty list; GetRFIDProductList
 * catches any exception. The lookups by many card ids build one numbered parameter per id and put
 * them in an IN clause.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class RFIDProductBindingRepository : IRFIDProductBindingRepository
    {
        /// <summary>
        /// Returns true only after the commit succeeds. A null list makes the loop throw a
        /// NullReferenceException, which the SQLiteException handler does not catch.
        /// </summary>
        public bool AddBinding(List<RFIDProductBinding> list, List<RFIDProductBinding> alreadyBindTags)
        {
            bool boolNum = false;
            var sqlInsert = "INSERT INTO RFIDProductBinding (productUid,rfidCardId,createDateTime) " +
                            "VALUES(@productUid,@rfidCardId,@createDateTime);";
            #region 事务回滚
            var deleteBindingRFIDCardSql = "delete FROM RFIDProductBinding where rfidCardId=@rfidCardId";

            using (var conn = DBConnectionFactory.Create())
            {
                using (var trans = conn.BeginTransaction())
                {
                    try
                    {
                        // A null alreadyBindTags makes the comparison null > 0, which is false, so
                        // both null and empty skip the deletes.
                        if (alreadyBindTags?.Count > 0)
                        {
                            foreach (var tag in alreadyBindTags)
                            {
                                var par = new SQLiteParameter("@rfidCardId", tag.rfidCardId);
                                // Deletes every row for the card, whatever product it points to,
                                // so a re-bound tag ends up holding only the row inserted below.
                                conn.ExecuteNonQuery(deleteBindingRFIDCardSql, par);
                            }
                        }

                        #region 记录绑定关系
                        foreach (var item in list)
                        {
                            var par = new SQLiteParameter[] {
                                new SQLiteParameter("@productUid",item.productUid),
                                new SQLiteParameter("@rfidCardId",item.rfidCardId),
                                new SQLiteParameter("@createDateTime",item.createDateTime)
                             };
                            conn.ExecuteNonQuery(sqlInsert, par);
                        }
                        #endregion

                        // If any delete or insert threw, this line is never reached, and disposing
                        // the uncommitted transaction rolls back the deletes as well, so the table
                        // keeps its earlier state.
                        trans.Commit();
                        boolNum = true;
                    }
                    catch (SQLiteException ex)
                    {
                        boolNum = false;
                        LoggerFactory.GetLogger().ErrorAsync("RFIDProductBindingRepository批量Add失败：", ex);
                    }

                }
            }
            #endregion
            return boolNum;
        }

        /// <summary>
        /// Returns true only when at least one row was removed, so a product with no bindings gives
        /// false, just as an error does.
        /// </summary>
        public bool DeleteBindingProduct(long productUid)
        {
            bool boolNum = false;
            try
            {
                var par = new SQLiteParameter[] { new SQLiteParameter("@productUid", productUid), };
                var sql = "DELETE FROM RFIDProductBinding where productUid=@productUid";
                using (var conn = DBConnectionFactory.Create())
                {
                    boolNum = conn.ExecuteNonQuery(sql, par) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RFIDProductBindingRepository，DeleteBindingProduct失败：" + ex.ToString());
            }
            return boolNum;
        }

        /// <summary>
        /// Same rule as DeleteBindingProduct: false means either that no row matched the card id or
        /// that the delete failed.
        /// </summary>
        public bool DeleteBindingRFIDCard(string rfidCardId)
        {
            bool boolNum = false;
            try
            {
                var par = new SQLiteParameter[] { new SQLiteParameter("@rfidCardId", rfidCardId), };
                var sql = "DELETE FROM RFIDProductBinding where rfidCardId=@rfidCardId";
                using (var conn = DBConnectionFactory.Create())
                {
                    boolNum = conn.ExecuteNonQuery(sql, par) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("RFIDProductBindingRepository，DeleteBindingRFIDCard失败：" + ex.ToString());
            }
            return boolNum;
        }

        public IEnumerable<RFIDProductBinding> GetRFIDProductBindingList(long productUid)
        {
            // Returned only when the query fails, because the success path returns from inside the
            // try block.
            IEnumerable<RFIDProductBinding> list = new List<RFIDProductBinding>();
            try
            {
                var par = new SQLiteParameter[] { new SQLiteParameter("@productUid", productUid), };
                var sql = "select * FROM RFIDProductBinding where productUid=@productUid ";
                System.Data.DataTable dataTable;
                using (var conn = DBConnectionFactory.Create())
                {
                    dataTable = conn.GetDataTable(sql, par);
                }
                return dataTable.ToObjects(row => RFIDProductBinding.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetRFIDProductBindingList记录时失败：" + ex.ToString());
            }
            return list;
        }

        public IEnumerable<RFIDProductBinding> GetRFIDProductBindingList(List<string> rfidCardIds)
        {
            IEnumerable<RFIDProductBinding> list = new List<RFIDProductBinding>();
            try
            {
                var par = rfidCardIds.Select((id, index) => new SQLiteParameter("@rfidCardId" + index, id)).ToArray();
                var rfids = string.Join(",", par.Select(p => p.ParameterName));
                var sql = "select * FROM RFIDProductBinding where rfidCardId in (" + rfids + ") ";
                System.Data.DataTable dataTable;
                using (var conn = DBConnectionFactory.Create())
                {
                    dataTable = conn.GetDataTable(sql, par);
                }
                return dataTable.ToObjects(row => RFIDProductBinding.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetRFIDProductBindingList记录时失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Returns every binding row without a filter. On a SQLite error it returns the empty list
        /// instead.
        /// </summary>
        public IEnumerable<RFIDProductBinding> GetRFIDProductBindingAll()
        {
            IEnumerable<RFIDProductBinding> list = new List<RFIDProductBinding>();
            try
            {
                var sql = "select * FROM RFIDProductBinding ";
                System.Data.DataTable dataTable;
                using (var conn = DBConnectionFactory.Create())
                {
                    dataTable = conn.GetDataTable(sql);
                }
                return dataTable.ToObjects(row => RFIDProductBinding.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetRFIDProductBindingAll记录时失败：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Card ids are passed as numbered parameters, as in the binding lookup above. Unlike the
        /// other methods, this one catches any exception, so a null input also gives an empty list.
        /// </summary>
        public IEnumerable<RFIDProduct> GetRFIDProductList(List<string> rfidCardIds)
        {
            IEnumerable<RFIDProduct> list = new List<RFIDProduct>();
            try
            {
                var par = rfidCardIds.Select((id, index) => new SQLiteParameter("@rfidCardId" + index, id)).ToArray();
                var rfids = string.Join(",", par.Select(p => p.ParameterName));

                // With the left join, a binding whose product row is missing still produces a row,
                // with empty product columns. a.rfidCardId is selected after b.* so that each
                // result also carries the card it came from.
                var sql = @"select b.*,a.rfidCardId from RFIDProductBinding a
                        left join product b on b.Uid=a.productUid
                        where a.rfidCardId in (" + rfids + ")";
                System.Data.DataTable dataTable;
                using (var conn = DBConnectionFactory.Create())
                {
                    dataTable = conn.GetDataTable(sql, par);
                }
                list = dataTable.ToObjects(row => RFIDProduct.CreateRFIDProduct(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取GetRFIDProductList时出错：" + ex.ToString());
            }
            return list;
        }
    }
}
