/*
 * Reads and deletes rows of the caseProductItemForRetail table through DBHelper on SQLite. Each
 * row links a case product to an item product with an item quantity. The list and dictionary
 * readers join product and keep only links whose case product has enable NULL or 1. The existence
 * check and the single-uid lookup read the table without that filter. Each method catches only
 * SQLiteException, logs it through the shared logger and returns its default value or whatever it
 * had collected so far, so a caller cannot tell an error from an empty result.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    internal class CaseProductItemForRetailService
    {
        /// <summary>
        /// 获取大小件关联信息
        /// </summary>
        public Dictionary<long, CaseProductItemForRetail> GetCaseProductItem()
        {
            // Keyed by caseItemProductUid, so each item product maps to one link. If several
            // enabled case products list the same item, only the first row the reader returns is
            // kept, and that order is not fixed because the query has no ORDER BY.
            Dictionary<long, CaseProductItemForRetail> retval = new Dictionary<long, CaseProductItemForRetail>();
            string sql = "SELECT c.caseItemProductUid,c.uid,c.caseProductUid,c.caseItemProductQuantity FROM caseProductItemForRetail c " +
                "INNER JOIN product p ON c.[caseProductUid] = p.uid WHERE (p.enable IS NULL OR p.enable == 1)";
            // On SQLiteException the rows already added stay in the dictionary and are returned,
            // so a failed read can give a partial map.
            try
            {
                using (var reader = DBHelper.GetReader(sql))
                {
                    CaseProductItemForRetail model = null;
                    while (reader.Read())
                    {
                        model = new CaseProductItemForRetail();
                        // Convert.ToDecimal and Convert.ToInt64 throw InvalidCastException on a
                        // NULL column. That is not a SQLiteException, so it leaves the method.
                        model.caseItemProductQuantity = Convert.ToDecimal(reader["caseItemProductQuantity"]);
                        model.caseItemProductUid = Convert.ToInt64(reader["caseItemProductUid"]);
                        model.caseProductUid = Convert.ToInt64(reader["caseProductUid"]);
                        model.uid = Convert.ToInt64(reader["uid"]);
                        if (!retval.ContainsKey(model.caseItemProductUid))
                        {
                            retval.Add(model.caseItemProductUid, model);
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("根据大小件商品关联配置失败：" + ex.ToString());
            }
            return retval;
        }

        /// <summary>
        /// 获取小件商品
        /// </summary>
        public List<CaseProductItemForRetail> GetCaseItemProducts(Int64 caseProductUid)
        {
            // Returns every enabled link whose case product is caseProductUid, one entry per row.
            // An unknown or disabled case product gives an empty list.
            List<CaseProductItemForRetail> retval = new List<CaseProductItemForRetail>();
            string sql = "SELECT c.caseItemProductUid,c.uid,c.caseProductUid,c.caseItemProductQuantity FROM caseProductItemForRetail c " +
                "INNER JOIN product p ON c.[caseProductUid] = p.uid WHERE (p.enable IS NULL OR p.enable == 1) AND caseProductUid = @caseProductUid";
            try
            {
                using (var reader = DBHelper.GetReader(sql, new SQLiteParameter("@caseProductUid", caseProductUid)))
                {
                    CaseProductItemForRetail model = null;
                    while (reader.Read())
                    {
                        model = new CaseProductItemForRetail();
                        model.caseItemProductQuantity = Convert.ToDecimal(reader["caseItemProductQuantity"]);
                        model.caseItemProductUid = Convert.ToInt64(reader["caseItemProductUid"]);
                        model.caseProductUid = Convert.ToInt64(reader["caseProductUid"]);
                        model.uid = Convert.ToInt64(reader["uid"]);
                        retval.Add(model);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("根据拆包规则获取小件商品：" + ex.ToString());
            }
            return retval;
        }

        /// <summary>
        /// [R-POS]获取所有小件商品
        /// </summary>
        public List<CaseProductItemForRetail> GetAllCaseItemProducts()
        {
            // Same query as GetCaseProductItem, but every row is kept, so an item product linked
            // from several case products appears once per link.
            List<CaseProductItemForRetail> retval = new List<CaseProductItemForRetail>();
            string sql = "SELECT c.caseItemProductUid,c.uid,c.caseProductUid,c.caseItemProductQuantity FROM caseProductItemForRetail c " +
                "INNER JOIN product p ON c.[caseProductUid] = p.uid WHERE (p.enable IS NULL OR p.enable == 1)";
            try
            {
                using (var reader = DBHelper.GetReader(sql))
                {
                    CaseProductItemForRetail model = null;
                    while (reader.Read())
                    {
                        model = new CaseProductItemForRetail();
                        model.caseItemProductQuantity = Convert.ToDecimal(reader["caseItemProductQuantity"]);
                        model.caseItemProductUid = Convert.ToInt64(reader["caseItemProductUid"]);
                        model.caseProductUid = Convert.ToInt64(reader["caseProductUid"]);
                        model.uid = Convert.ToInt64(reader["uid"]);
                        retval.Add(model);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("根据拆包规则获取小件商品：" + ex.ToString());
            }
            return retval;
        }

        /// <summary>
        /// [R-POS]获取商品单位是否有换算规则
        /// </summary>
        public bool IsExistUnitChangeRule(Int64 productUid)
        {
            bool retval = false;
            // Unlike the other readers there is no join and no enable filter. A product counts as
            // having a rule if it is on either side of any link, even one whose case product is
            // disabled.
            string sql = "SELECT * FROM caseProductItemForRetail c WHERE caseProductUid = @productUid OR caseItemProductUid = @productUid";
            try
            {
                using (var reader = DBHelper.GetReader(sql,new SQLiteParameter("@productUid", productUid)))
                {
                    // HasRows is read before the reader is disposed. It is true for one or more
                    // matches and stays false when the query fails.
                    retval = reader.HasRows;
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("商品单位是否存在换算规则：" + ex.ToString());
            }
            return retval;
        }

        /// <summary>
        /// 根据小件商品获取大件商品
        /// </summary>
        public List<CaseProductItemForRetail> GetCaseProducts(Int64 caseItemProductUid)
        {
            List<CaseProductItemForRetail> retval = new List<CaseProductItemForRetail>();
            // Reverse of GetCaseItemProducts: finds the enabled case products that contain
            // caseItemProductUid, one entry per link.
            string sql = "SELECT c.caseItemProductUid,c.uid,c.caseProductUid,c.caseItemProductQuantity FROM caseProductItemForRetail c " +
                "INNER JOIN product p ON c.[caseProductUid] = p.uid WHERE (p.enable IS NULL OR p.enable == 1) AND caseItemProductUid = @caseProductItemUid";
            try
            {
                using (var reader = DBHelper.GetReader(sql, new SQLiteParameter("@caseProductItemUid", caseItemProductUid)))
                {
                    CaseProductItemForRetail model = null;
                    while (reader.Read())
                    {
                        model = new CaseProductItemForRetail();
                        model.caseItemProductQuantity = Convert.ToDecimal(reader["caseItemProductQuantity"]);
                        model.caseItemProductUid = Convert.ToInt64(reader["caseItemProductUid"]);
                        model.caseProductUid = Convert.ToInt64(reader["caseProductUid"]);
                        model.uid = Convert.ToInt64(reader["uid"]);
                        retval.Add(model);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("根据拆包规则获取大件商品：" + ex.ToString());
            }
            return retval;
        }
        /// <summary>
        /// 获取拆包规则的caseproductuid
        /// </summary>
        public Int64 GetCaseProductUidByUId(Int64 ruleId)
        {
            // 0 is returned both when no rule has this uid and when the query fails. Only the
            // first matching row is read, and the case product's enable flag is not checked.
            Int64 retval = 0;
            string sql = "SELECT caseProductUid FROM caseProductItemForRetail WHERE uid = @UId";
            try
            {
                using (var reader = DBHelper.GetReader(sql, new SQLiteParameter("@UId", ruleId)))
                {
                    if (reader.Read())
                    {
                        retval = Convert.ToInt64(reader["caseProductUid"]);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("根据拆包规则获取大件商品Id：" + ex.ToString());
            }
            return retval;
        }
        /// <summary>
        /// 删除大小件关联信息
        /// </summary>
        public bool DeleteCaseProductItem(long uid)
        {
            string sql = "DELETE FROM caseProductItemForRetail WHERE uid = @UId";
            try
            {
                // True only when at least one row was deleted, so a missing uid returns false, as
                // does a SQLiteException.
                return DBHelper.ExecuteCommand(sql, new SQLiteParameter("@UId", uid)) > 0;
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("删除拆包规则异常：" + ex.ToString());
            }
            return false;
        }
    }
}
