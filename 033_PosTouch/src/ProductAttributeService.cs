/*
 * Stores and reads product attributes and the mapping rows that link attributes to products in a
 * SQLite database. Each method builds one parameterized SQL statement, runs it through DBHelper,
 * and turns result rows into ProductAttribute or ProductAttributeMapping objects with the two
 * private row readers at the end. The write methods and the single-row lookups by id or mapping
 * log an error and rethrow, while the paged list and the value lookup log and return an empty list
 * or null instead. Attributes belong to a product only through productAttributeMapping rows, so
 * creating one usually takes AddProductAttribute followed by AddProductAttributeMapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// 产品属性服务类
    /// </summary>
    class ProductAttributeService
    {
        // ========== 基础操作方法 ==========
        internal static bool AddProductAttribute(ProductAttribute pAttr)
        {
            // Inserts the caller's uid rather than letting the database assign one, so the uid
            // must be set and unique before the call; returns true when at least one row was
            // written.
            bool result = false;
            string sql = "INSERT INTO productAttribute(uid, attributeGroup, attributeName, attributeValue, packageUid) VALUES(@uid, @attributeGroup, @attributeName, @attributeValue, @packageUid)";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { 
                                    new SQLiteParameter("@uId", pAttr.uid),
                                    new SQLiteParameter("@attributeGroup", pAttr.attributeGroup),
                                    new SQLiteParameter("@attributeName", pAttr.attributeName),
                                    new SQLiteParameter("@attributeValue", pAttr.attributeValue),
                                    new SQLiteParameter("@packageUid", pAttr.packageUid)
                    };
                // ExecuteCommand returns the affected row count, so a duplicate or rejected row
                // surfaces as an exception, not as false.
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增商品属性时出错：" + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// 根据 UID 删除商品属性
        /// </summary>
        internal static bool DeleteProductAttributeByUId(long uId)
        {
            // Returns false when no row has this uid. Mapping rows that point at the attribute are
            // left alone; DeleteProductAttributeMappingByAttrId removes those separately.
            bool result = false;
            string sql = "DELETE from productAttribute WHERE uid = @UId";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] {
                    new SQLiteParameter("@uId", uId)
                };
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除商品属性时出错：" + ex.ToString());
                throw ex;
            }

            return result;
        }


        internal static bool ModifyProductAttribute(ProductAttribute pAttr)
        {
            // Every column except uid is overwritten from pAttr, so fields left unset on the
            // object replace whatever was stored; false means no row matched the uid.
            bool result = false;
            string sql = "UPDATE productAttribute SET attributeGroup = @attributeGroup, attributeName = @attributeName, attributeValue = @attributeValue, packageUid = @packageUid WHERE uid = @uid";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { 
                                    new SQLiteParameter("@uId", pAttr.uid),
                                    new SQLiteParameter("@attributeGroup", pAttr.attributeGroup),
                                    new SQLiteParameter("@attributeName", pAttr.attributeName),
                                    new SQLiteParameter("@attributeValue", pAttr.attributeValue),
                                    new SQLiteParameter("@packageUid", pAttr.packageUid)
                    };
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改商品属性时出错：" + ex.ToString());
                throw ex;
            }

            return result;
        }


        /// <summary>
        /// 根据 id 查询商品属性
        /// </summary>
        internal static ProductAttribute GetProductAttributeById(long id)
        {
            // Starts as an empty object, so a missing row yields a blank ProductAttribute rather
            // than null; callers cannot rely on a null check to detect "not found".
            ProductAttribute pAttr = new ProductAttribute();
            // The inner join drops any attribute whose packageUid has no matching package row, so
            // such an attribute is reported as not found even though it exists.
            string sql = "SELECT a.*, p.enjoyDiscount FROM productAttribute a " + 
                " INNER JOIN productAttributePackage p ON a.packageUid = p.uid " + 
                " WHERE a.uId = @uId";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@uId", id) };
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, parameters))
                {
                    if (reader.Read())
                    {
                        pAttr = PAttrReader(reader);
                        // enjoyDiscount comes from the joined package, not from productAttribute,
                        // so it is read here instead of inside PAttrReader, which other queries
                        // without the join also use.
                        if (reader["enjoyDiscount"] != DBNull.Value) {
                            pAttr.enjoyDiscount = Convert.ToInt32(reader["enjoyDiscount"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品属性时出错：" + ex.ToString());
                throw ex;
            }
            return pAttr;
        }

        /// <summary>
        /// 分页检索商品属性集合
        /// </summary>
        /// <param name="recordCount">记录数</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="pageSize">页尺寸</param>
        internal static List<ProductAttribute> GetProductAttributeListPager(long productId, long packageUid, 
            ref int recordCount, int pageIndex, int pageSize)
        {
            // Returns only attributes mapped to productId and in the single fixed group named in
            // the SQL; recordCount is filled by ExecutePager with the total across all pages.
            List<ProductAttribute> pAttrs = new List<ProductAttribute>();
            string countSql = "SELECT COUNT(1) as c FROM productAttribute a INNER JOIN productAttributeMapping m " +
                "ON a.[uid] == m.[productAttributeUid] WHERE m.productuid = @productuid AND a.attributeGroup = '标签'";
            string querySql = "SELECT a.* FROM productAttribute a INNER JOIN productAttributeMapping m " +
                "ON a.[uid] == m.[productAttributeUid] WHERE m.productuid = @productuid AND a.attributeGroup = '标签' ";
            SQLiteParameter[] parameters = null;
            // A packageUid of zero or less means "any package": the filter clause and its
            // parameter are both left out, so the parameter list always matches the placeholders
            // in the SQL.
            if (packageUid > 0) {
                countSql += "AND a.packageUid = @packageUid";
                querySql += "AND a.packageUid = @packageUid";
                parameters = new SQLiteParameter[] { new SQLiteParameter("@productuid", productId), new SQLiteParameter("@packageUid", packageUid) };
            } else {
                parameters = new SQLiteParameter[] { new SQLiteParameter("@productuid", productId) };
            }

            try
            {
                // Sorts numerically by sortValue, with null or empty values treated as 9999 so
                // they fall to the end; for example sortValues "2", "10" and "" come out in that
                // order, whereas a text sort would put "10" before "2". The ORDER BY is added only
                // to the data query, because the count query does not need it.
                querySql += " order by CAST(case when a.sortValue is null or a.sortValue = '' then '9999' else a.sortValue end as int)";
                using (DBThreadDataReader reader = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, querySql, countSql, parameters))
                {
                    // Each row goes through PAttrReader, so enjoyDiscount stays at its default
                    // here.
                    while (reader.Read())
                    {
                        pAttrs.Add(PAttrReader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged but not rethrown, so a database error gives the caller
                // an empty or partly filled list and recordCount may not have been updated.
                LoggerFactory.GetLogger().ErrorAsync("分页查询商品口味异常：" + ex.ToString());
            }
            return pAttrs;
        }

        /// <summary>
        /// 根据商品ID查询商品属性值
        /// </summary>
        internal static ProductAttribute GetProductAttributeValue(long productUId, string group, string name)
        {
            // Stays null when nothing matches or when the query fails, unlike
            // GetProductAttributeById, which returns an empty object.
            ProductAttribute pAttr = null;
            // LIKE is used for both group and name, so the arguments may carry % or _ wildcards;
            // with several matches the one with the lowest uid wins because only the first row is
            // read.
            string sql = "SELECT a.* FROM productAttribute a INNER JOIN productAttributeMapping m " +
                "ON a.[uid] == m.[productAttributeUid] WHERE m.productuid = @productuid " +
                "AND a.attributeGroup like @aGroup AND a.attributeName like @aName ORDER BY a.uid";
            SQLiteParameter[] parameters = new SQLiteParameter[] { 
                    new SQLiteParameter("@productuid", productUId), 
                    new SQLiteParameter("@aGroup", group),
                    new SQLiteParameter("@aName", name)
            };

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, parameters))
                {
                    if (reader.Read())
                    {
                        pAttr = PAttrReader(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据商品ID查询商品属性异常：" + ex.ToString());
            }
            return pAttr;
        }

        internal static bool AddProductAttributeMapping(ProductAttributeMapping pAttrMapping)
        {
            bool result = false;
            // Does not check for an existing identical pair, so calling it twice for the same
            // attribute and product stores two mapping rows.
            string sql = "INSERT INTO productAttributeMapping(productAttributeUid, productUid) VALUES(@productAttributeUid, @productUid)";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { 
                                    new SQLiteParameter("@productAttributeUid", pAttrMapping.productAttributeUid),
                                    new SQLiteParameter("@productUid", pAttrMapping.productUid)
                    };
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增商品属性 MAP 时出错：" + ex.ToString());
                throw ex;
            }

            return result;
        }


        /// <summary>
        /// 根据商品属性 Id 删除商品属性 Mapping
        /// </summary>
        internal static bool DeleteProductAttributeMappingByAttrId(long attrId)
        {
            bool result = false;
            // Removes the links between this attribute and every product; returns false when the
            // attribute had no mappings.
            string sql = "DELETE from productAttributeMapping WHERE productAttributeUid = @productAttributeUid";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] {
                    new SQLiteParameter("@productAttributeUid", attrId)
                };
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据商品属性 Id 删除商品属性 MAP 时出错：" + ex.ToString());
                throw ex;
            }

            return result;
        }

        internal static bool ModifyProductAttributeMapping(ProductAttributeMapping pAttrMapping)
        {
            bool result = false;
            // Matches on productUid alone, so every mapping row of that product is repointed to
            // the one attribute uid given, not just a single link.
            string sql = "UPDATE productAttributeMapping SET productAttributeUid = @productAttributeUid WHERE productUid = @productUid";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { 
                                    new SQLiteParameter("@productAttributeUid", pAttrMapping.productAttributeUid),
                                    new SQLiteParameter("@productUid", pAttrMapping.productUid)
                    };
                result = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改商品属性 MAP 时出错：" + ex.ToString());
                throw ex;
            }

            return result;
        }

        internal static ProductAttributeMapping GetProductAttributeMapping(long pAttrId, long pId)
        {
            // As with GetProductAttributeById, a pair that is not mapped returns an empty object
            // whose ids keep their defaults rather than null.
            ProductAttributeMapping pAttrMapping = new ProductAttributeMapping();
            // Looks up one exact attribute-product pair, which lets callers check whether a link
            // exists before adding it.
            string sql = "SELECT * FROM productAttributeMapping WHERE productAttributeUid = @productAttributeUid AND productUid = @productUid";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@productAttributeUid", pAttrId), new SQLiteParameter("@productUid", pId) };
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, parameters))
                {
                    if (reader.Read())
                    {
                        pAttrMapping = PAttrMappingReader(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品属性时出错：" + ex.ToString());
                throw ex;
            }
            return pAttrMapping;
        }

        /// <summary>
        /// Reads the six productAttribute columns by name, so every query that feeds it must select
        /// all of them, as a.* does; any column holding NULL leaves the property at its default
        /// value.
        /// </summary>
        private static ProductAttribute PAttrReader(DBThreadDataReader reader)
        {
            ProductAttribute pAttr = new ProductAttribute();
            if (DBNull.Value != reader["uid"])
            {
                pAttr.uid = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["attributeGroup"])
            {
                pAttr.attributeGroup = Convert.ToString(reader["attributeGroup"]);
            }
            if (DBNull.Value != reader["attributeName"])
            {
                pAttr.attributeName = Convert.ToString(reader["attributeName"]);
            }
            if (DBNull.Value != reader["attributeValue"])
            {
                pAttr.attributeValue = Convert.ToString(reader["attributeValue"]);
            }
            if (DBNull.Value != reader["packageUid"])
            {
                pAttr.packageUid = Convert.ToInt64(reader["packageUid"]);
            }
            if (DBNull.Value != reader["sortValue"])
            {
                pAttr.sortValue = Convert.ToString(reader["sortValue"]);
            }
            return pAttr;
        }
        private static ProductAttributeMapping PAttrMappingReader(DBThreadDataReader reader)
        {
            // Reads only the two id columns of a mapping row; a NULL id leaves the matching
            // property at its default.
            ProductAttributeMapping pAttrMapping = new ProductAttributeMapping();
            if (DBNull.Value != reader["productAttributeUid"])
            {
                pAttrMapping.productAttributeUid = Convert.ToInt64(reader["productAttributeUid"]);
            }
            if (DBNull.Value != reader["productUid"])
            {
                pAttrMapping.productUid = Convert.ToInt64(reader["productUid"]);
            }
            return pAttrMapping;
        }
    }
}
