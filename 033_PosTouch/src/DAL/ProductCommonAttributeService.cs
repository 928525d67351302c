/*
 * Static queries over productCommonAttribute that return product uids and brand data. Each method
 * opens a reader through DBHelper and maps rows to simple values or ProductBrand objects. On any
 * exception, each method passes the error to the logger and then rethrows it, so callers still see
 * the failure.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    internal class ProductCommonAttributeService
    {
        /// <summary>
        /// 获取需要在报损查询界面显示销售价的商品uid
        /// </summary>
        /// <returns></returns>
        public static List<long> GetCommonAttributeForDiscardPriceType()
        {
            // A product uid can appear more than once if several attribute rows carry it. Rows
            // with a NULL productUid are skipped, and an empty list means no product is flagged.
            List<long> attrs = new List<long>();
            string strSql = "SELECT * FROM productCommonAttribute WHERE discardPriceType = 1";
            try
            {
                using (var reader = DBHelper.GetReader(strSql))
                {
                    while (reader.Read())
                    {
                        if (DBNull.Value != reader["productUid"])
                            attrs.Add(Convert.ToInt64(reader["productUid"]));
                    }
                }
            }
            catch (Exception ex)
            {
                // ErrorAsync is not awaited; the exception is rethrown right after the log call is
                // started.
                LoggerFactory.GetLogger().ErrorAsync("查询报损显示销售价商品uid时出错：" + ex.ToString());
                throw ex;
            }

            return attrs;
        }

        /// <summary>
        /// 根据商品uid查询商品品牌
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public static string GetBrandByProductUId(long productUId)
        {
            // Returned unchanged when the product has no attribute row, when its brandUid matches
            // no brand, or when the brand name is NULL. Only the first joined row is read.
            string brand = string.Empty;
            string str = "SELECT b.name FROM productCommonAttribute a,productBrand b WHERE a.brandUid = b.uid AND productUid = @productUid";

            try
            {
                using (var reader = DBHelper.GetReader(str, new SQLiteParameter("@productUid", productUId)))
                {
                    if (reader.Read() && DBNull.Value != reader["name"])
                    {
                        brand = Convert.ToString(reader["name"]);      
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品品牌时出错：" + ex.ToString());
                throw ex;
            }
            return brand;
        }

        /// <summary>
        ///  获取所有商品的品牌
        /// </summary>
        /// <returns></returns>
        public static List<ProductBrand> GetAllBrands()
        {
            List<ProductBrand> list = new List<ProductBrand>();
            // This is an inner join, so products whose brandUid matches no productBrand row are
            // left out. One ProductBrand is produced per attribute row, not per brand.
            string str = "SELECT productUid, b.name, a.brandUid FROM productCommonAttribute a,productBrand b WHERE a.brandUid = b.uid";

            try
            {
                using (var reader = DBHelper.GetReader(str))
                {
                    while (reader.Read())
                    {
                        // A new object is built for each row. NULL columns leave the matching
                        // property at its default, yet the object is still added to the list.
                        ProductBrand brand = new ProductBrand();
                        if (DBNull.Value != reader["productUid"])
                        {
                            brand.ProductUid = Convert.ToInt64(reader["productUid"]);
                        }

                        if (DBNull.Value != reader["name"])
                        {
                            brand.Brand = Convert.ToString(reader["name"]);
                        }

                        if (DBNull.Value != reader["brandUid"])
                        {
                            brand.BrandUid = Convert.ToInt64(reader["brandUid"]);
                        }

                        list.Add(brand);
                    }
                }
            }
            catch (Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync("查询所有商品品牌时出错：" + ex.ToString());
                throw ex;
            }

            return list;

        }
    }
}
