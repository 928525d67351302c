/*
 * Loads the nutrition values of one product from productNutrient, joined with the nutrient master
 * table for names, units and display settings. GetProductNutrientList runs the query and, for each
 * row, calls dbReader to build the ProductNutrient and nutrientReader to build the Nutrient
 * attached to it. Both helpers read from the same current reader row. The master columns come back
 * under n_ aliases so they do not clash with the productNutrient columns selected by p.*, and
 * dbReader falls back to them when the product row leaves a value NULL.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    internal class ProductNutrientService
    {
        public List<ProductNutrient> GetProductNutrientList(long productUId)
        {
            var productNutrientList = new List<ProductNutrient>();
            // The LEFT JOIN keeps product nutrient rows whose NutrientUid has no nutrient entry.
            // For those rows every n_ column is NULL, so only the product's own values are used.
            var strSql = @"SELECT p.*, n.name n_name, n.unitName n_unitName, n.standardQuantity n_standardQuantity, n.decimalPlace n_decimalPlace, n.level n_level
FROM productNutrient p LEFT JOIN nutrient n ON p.NutrientUid = n.uid WHERE productUid = @ProductUid";

            try
            {
                using (var reader = DBHelper.GetReader(strSql, new SQLiteParameter("@ProductUid", productUId)))
                {
                    ProductNutrient productNutrient = null;

                    while (reader.Read())
                    {
                        // Both helpers must be called before the next Read, since they read the
                        // reader's current row.
                        productNutrient = dbReader(reader);
                        productNutrient.Nutrient = nutrientReader(reader);
                        productNutrientList.Add(productNutrient);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // SQLite errors are only logged. The method then returns the list built so far,
                // which may be empty or hold only the rows read before the failure. Any other
                // exception is logged and rethrown.
                LoggerFactory.GetLogger().ErrorAsync("根据商品Id查询营养成分时出错：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据商品Id查询营养成分时出错：" + ex.ToString());
                throw ex;
            }

            return productNutrientList;
        }

        /// <summary>
        /// Builds one ProductNutrient from the current row. Columns that are NULL and have no
        /// fallback leave their property at the default.
        /// </summary>
        private static ProductNutrient dbReader(DBThreadDataReader reader)
        {
            ProductNutrient productNutrient = new ProductNutrient();

            if (DBNull.Value != reader["uId"])
            {
                productNutrient.Uid = Convert.ToInt64(reader["uId"]);
            }
            if (DBNull.Value != reader["userId"])
            {
                productNutrient.UserId = Convert.ToInt64(reader["userId"]);
            }
            if (DBNull.Value != reader["nutrientUid"])
            {
                productNutrient.NutrientUid = Convert.ToInt64(reader["nutrientUid"]);
            }
            if (DBNull.Value != reader["productUid"])
            {
                productNutrient.ProductUid = Convert.ToInt64(reader["productUid"]);
            }
            if (DBNull.Value != reader["quantity"])
            {
                productNutrient.Quantity = Convert.ToDecimal(reader["quantity"]);
            }
            //左连查询使用不同的名称，这里尝试两种方法
            if (DBNull.Value != reader["perUnitName"])
            {
                productNutrient.PerUnitName = Convert.ToString(reader["perUnitName"]);
            }
            else if (DBNull.Value != reader["n_unitName"])
            {
                productNutrient.PerUnitName = Convert.ToString(reader["n_unitName"]);
            }
            if (DBNull.Value != reader["nrvRate"])
            {
                productNutrient.NrvRate = Convert.ToDecimal(reader["nrvRate"]);
            }
            if (DBNull.Value != reader["nutrientName"])
            {
                productNutrient.NutrientName = Convert.ToString(reader["nutrientName"]);
            }
            else if(DBNull.Value != reader["n_name"])
            {
                productNutrient.NutrientName = Convert.ToString(reader["n_name"]);
            }
            // The product value comes first, as above. For example, a NULL standardQuantity on the
            // product row with n_standardQuantity 100 on the nutrient row gives StandardQuantity
            // 100. A non-NULL product value, even 0, wins over the master value.
            if (DBNull.Value != reader["standardQuantity"])
            {
                productNutrient.StandardQuantity = Convert.ToDecimal(reader["standardQuantity"]);
            }
            else if (DBNull.Value != reader["n_standardQuantity"])
            {
                productNutrient.StandardQuantity = Convert.ToDecimal(reader["n_standardQuantity"]);
            }
            if (DBNull.Value != reader["decimalPlace"])
            {
                productNutrient.DecimalPlace = Convert.ToDecimal(reader["decimalPlace"]);
            }
            else if (DBNull.Value != reader["n_decimalPlace"])
            {
                productNutrient.DecimalPlace = Convert.ToDecimal(reader["n_decimalPlace"]);
            }
            if (DBNull.Value != reader["level"])
            {
                productNutrient.Level = Convert.ToInt32(reader["level"]);
            }
            else if(DBNull.Value != reader["n_level"])
            {
                productNutrient.Level = Convert.ToInt32(reader["n_level"]);
            }

            return productNutrient;
        }

        private static Nutrient nutrientReader(DBThreadDataReader reader)
        {
            // Always returns an object, even when the join found no nutrient. In that case UId
            // still comes from the product row while the n_ fields stay at their defaults.
            Nutrient nutrient = new Nutrient();
            //左连查询要使用不同的别名
            if (DBNull.Value != reader["nutrientUid"])
            {
                // Taken from productNutrient.nutrientUid rather than n.uid, which the query does
                // not select.
                nutrient.UId = Convert.ToInt64(reader["nutrientUid"]);
            }
            if (DBNull.Value != reader["n_name"])
            {
                nutrient.Name = Convert.ToString(reader["n_name"]);
            }
            if (DBNull.Value != reader["n_unitName"])
            {
                nutrient.UnitName = Convert.ToString(reader["n_unitName"]);
            }
            if (DBNull.Value != reader["n_standardQuantity"])
            {
                nutrient.StandardQuantity = Convert.ToDecimal(reader["n_standardQuantity"]);
            }
            if (DBNull.Value != reader["n_decimalPlace"])
            {
                nutrient.DecimalPlace = Convert.ToDecimal(reader["n_decimalPlace"]);
            }
            if (DBNull.Value != reader["n_level"])
            {
                nutrient.Level = Convert.ToInt32(reader["n_level"]);
            }

            return nutrient;
        }
    }
}
