/*
 * Looks up enabled products by one exact barcode or uid for the RFID write-off window. Both public
 * methods pass a WHERE fragment reading @Condition to GetProductsExactly. It builds the same
 * product select as the matching search (current preset price, cover image, one row per uid), then
 * adds the sale-range filter and the caller's filter. It binds the value and maps each row with
 * Product.CreateProduct, and SQLite errors are logged and give an empty list.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;

namespace PosTouch.DAL
{
    public static partial class ProductService
    {
        /// <summary>
        /// 按条码精确查询商品 (the RFID write-off window's tag lookup): enabled products whose barcode or
        /// full barcode is exactly the given one; no fuzzy pass.
        /// </summary>
        /// <param name="isHide">only products in the sale range (as GetProductMatching's isHide)</param>
        public static List<Product> GetProductOnlyBarcodePrecision(string barcode, bool isHide, string sqlWhere)
        {
            // Either column may hold the tag's code; both compare against the same bound value.
            return GetProductsExactly("(p1.FullBarcode = @Condition Or p1.barcode = @Condition)", barcode, isHide, sqlWhere);
        }

        /// <summary>
        /// 按商品uid精确查询商品 (the RFID write-off window's lookup of a bound tag's product).
        /// </summary>
        public static List<Product> GetProductOnlyUidPrecision(string productUid, bool isHide, string sqlWhere)
        {
            return GetProductsExactly("p1.uId = @Condition", productUid, isHide, sqlWhere);
        }

        private static List<Product> GetProductsExactly(string condition, string value, bool isHide, string sqlWhere)
        {
            var products = new List<Product>();
            // A null or empty value returns an empty list without querying, so a blank read never
            // matches.
            if (string.IsNullOrEmpty(value))
                return products;
            try
            {
                SelectStatement selectStatement = SqlStatements.Select("p1.*,c.price timePrice,ifnull(img.path,'defaultImage') imgpath")
                        .From("product p1")
                        .LeftOuterJoin("ProductPresetPrice c", "c.productUid=p1.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime ")
                        .LeftOuterJoin("productimage img", "p1.uId=img.productUId and isCover = 1 ")
                        .Where("(p1.enable Is NULL Or p1.enable=1)")
                        .GroupBy("p1.uId");
                if (isHide)
                {
                    // Rows without an option read as 0: 0 = 1 is false but 0 <> 1 is true, so they
                    // stay; hideFromEShop 1 with hideFromOrder 0 is dropped.
                    selectStatement = selectStatement.LeftOuterJoin("productOption o", "p1.uId = o.productUId").Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");
                }
                if (!string.IsNullOrEmpty(sqlWhere))
                {
                    // The text goes in as written, so it must be a complete condition carrying its
                    // own values.
                    selectStatement = (SelectStatement)selectStatement.Where(sqlWhere);
                }
                selectStatement = (SelectStatement)selectStatement.Where(condition);
                // Only @Condition is bound, so neither sqlWhere nor the condition can use other
                // parameters.
                DataTable dataTable = DBHelper.GetDataSet(selectStatement.ToSql(), new SQLiteParameter("@Condition", value));
                foreach (DataRow row in dataTable.Rows)
                {
                    products.Add(Product.CreateProduct(row));
                }
            }
            catch (SQLiteException ex)
            {
                // Only SQLiteException is caught here; any other exception reaches the caller.
                LoggerFactory.GetLogger().ErrorAsync("精确查询商品失败：" + ex.ToString());
            }
            return products;
        }
    }
}
