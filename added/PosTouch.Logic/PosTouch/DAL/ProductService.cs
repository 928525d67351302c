using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;

namespace PosTouch.DAL
{
    /// <summary>
    /// 商品数据库操作服务 (held in no part; only what ProductPackViewModel calls). The search is
    /// 024 LabelPriceTagModule's ModuleRepository.GetProductMatching, query text as it stands.
    /// Its branches for editions and settings held in no enum here (MedicalBeauty, Hardware, the
    /// GlassFrame serial numbers, QueryProductUIDataLogicLocalOnOffOrOther) are left out; 服装, 餐饮,
    /// 生鲜 and 母婴 are the Domain's Apparel, Catering, Fresh and MotherAndBaby.
    /// </summary>
    public static partial class ProductService
    {
        /// <summary>
        /// 查询商品: an exact pass (name, pinyin, barcode, extended barcode) and, when it finds
        /// nothing, a fuzzy pass. Disabled products are never returned.
        /// </summary>
        /// <param name="isHide">only products in the sale range (as ProductRepository's isHide)</param>
        public static List<Product> GetProductMatching(string conditions, long? categoryUId, bool hasChild, bool isOrder, bool isHide, bool isAppointment = false, string sqlWhere = "", bool canPrecision = true, int maxQueryCount = -1, bool isCategoryHideFromClient = false, bool isSnQuery = false, bool fuzzyMatching = false)
        {
            List<Product> products = new List<Product>();
            try
            {
                //可以精确匹配的字段
                List<string> precisionSqlFields = new List<string>();
                //条形码模糊查询
                List<string> fuzzyMatchingSql = new List<string>();

                precisionSqlFields.Add("p1.name = @Condition Or p1.pinyin = @Condition");
                //模糊条码匹配(秤接口返回的是前源码)
                if (fuzzyMatching)
                {
                    precisionSqlFields.Add("FullBarcode like @Condition||'%'");
                }
                else
                {
                    precisionSqlFields.Add("p1.FullBarcode = @Condition Or p1.barcode = @Condition");
                }

                SelectStatement selectStatement = SqlStatements.Select("p1.*,c.price timePrice,ifnull(img.path,'defaultImage') imgpath")
                        .From("product p1")
                        .LeftOuterJoin("ProductPresetPrice c", "c.productUid=p1.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime ")
                        .LeftOuterJoin("productimage img", "p1.uId=img.productUId and isCover = 1 ")
                        .Where("(p1.enable Is NULL Or p1.enable=1)")
                        .GroupBy("p1.uId");

                SelectStatement fuzzySelectStatement = SqlStatements.Select("p1.*,c.price timePrice,ifnull(img.path,'defaultImage') imgpath")
                        .From("product p1")
                        .LeftOuterJoin("ProductPresetPrice c", "c.productUid=p1.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime ")
                        .LeftOuterJoin("productimage img", "p1.uId=img.productUId and isCover = 1 ")
                        .Where("(p1.enable Is NULL Or p1.enable=1)")
                        .GroupBy("p1.uId");

                fuzzyMatchingSql.Add("p1.barcode like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.series like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition");

                List<ISetQuery> precisionExtSqls = new List<ISetQuery>();//额外数据的精确查询，只有精确的时候才起作用
                //扩展条码
                precisionExtSqls.Add(SqlStatements.Select("productUid")
                    .From("productextbarcodes").Where("extBarcode =@Condition"));

                List<ISetQuery> extSqlToUids = new List<ISetQuery>();//额外数据拼接，不是精确的时候起作用
                //扩展条码
                extSqlToUids.Add(SqlStatements.Select("productUid").From("productextbarcodes").Where("extBarcode like '%' || @Condition || '%'"));

                //是否可预约
                if (isAppointment)
                {
                    selectStatement = (SelectStatement)selectStatement.LeftOuterJoin("productCommonAttribute pca1", "pca1.productUid=p1.uId").Where("pca1.canAppointed=1");
                    fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.LeftOuterJoin("productCommonAttribute pca1", "pca1.productUid=p1.uId").Where("pca1.canAppointed=1");
                }

                //是否排序
                if (isOrder)
                {
                    fuzzySelectStatement = fuzzySelectStatement.OrderBy("p1.barcode, p1.attribute1, p1.attribute2, p1.stock", true);
                }

                switch (PosClientContext.IndustryVersion)
                {
                    case IndustryVersion.Apparel:
                        precisionSqlFields.Add("p1.attribute4 = @Condition");
                        fuzzyMatchingSql.Add("p1.attribute4 like '%'||@Condition||'%'");
                        break;
                    case IndustryVersion.Catering:
                    case IndustryVersion.Fresh:
                        precisionSqlFields.Add("p1.attribute4 = @Condition");
                        fuzzyMatchingSql.Add("p1.attribute4 like '%'||@Condition||'%'");
                        break;
                    case IndustryVersion.MotherAndBaby:
                        //母婴添加过期提示
                        selectStatement = (SelectStatement)selectStatement.Columns("p3.uid as passProductUid").LeftOuterJoin("PassProductPromotion p2", "p2.productUid = p1.uId").LeftOuterJoin("Passproduct p3", "p3.uid = p2.passproductUid").Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))");
                        fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.Columns("p3.uid as passProductUid").LeftOuterJoin("PassProductPromotion p2", "p2.productUid = p1.uId").LeftOuterJoin("Passproduct p3", "p3.uid = p2.passproductUid").Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))");
                        break;
                }
                if (isCategoryHideFromClient)
                {
                    selectStatement = (SelectStatement)selectStatement.LeftOuterJoin("categoryOption co", "p1.categoryUId = co.categoryId").Where("ifnull(co.hideFromClient,0)=0");
                    fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.LeftOuterJoin("categoryOption co", "p1.categoryUId = co.categoryId").Where("ifnull(co.hideFromClient,0)=0");
                }
                //只查可售范围内的商品
                if (isHide)
                {
                    selectStatement = selectStatement.LeftOuterJoin("productOption o", "p1.uId = o.productUId").Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");
                    fuzzySelectStatement = fuzzySelectStatement.LeftOuterJoin("productOption o", "p1.uId = o.productUId").Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");
                }

                if (categoryUId != null && categoryUId > 0)
                {
                    string[] categoryUIds = null;
                    if (hasChild)
                    {
                        categoryUIds = CategoryService.GetAllCategoryUidsByParentId(categoryUId.Value);
                    }
                    if (categoryUIds == null || categoryUIds.Length == 0)
                    {
                        selectStatement = (SelectStatement)selectStatement.Where("p1.categoryuid=" + categoryUId);
                        fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.Where("p1.categoryuid=" + categoryUId);
                    }
                    else
                    {
                        var uids = categoryUId.ToString() + "," + string.Join(",", categoryUIds);
                        selectStatement = (SelectStatement)selectStatement.Where("p1.categoryuid in (" + uids + ")");
                        fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.Where("p1.categoryuid in (" + uids + ")");
                    }
                }
                //额外的查询条件
                if (!string.IsNullOrEmpty(sqlWhere))
                {
                    selectStatement = (SelectStatement)selectStatement.Where(sqlWhere);
                    fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.Where(sqlWhere);
                }

                bool isPrecision = false;
                if (canPrecision)
                {
                    SelectStatement preciSql = SqlStatements.Select("uid productUid")
                        .From("product p1").Where("(" + string.Join(" Or ", precisionSqlFields) + ")");
                    precisionExtSqls.Add(preciSql);

                    string extSql = GetExtSqlToProductUid(conditions, precisionExtSqls);
                    if (!string.IsNullOrEmpty(extSql))
                    {
                        selectStatement.Where(extSql);
                        DataTable dataTable = DBHelper.GetDataSet(selectStatement.ToSql(), new SQLiteParameter("@Condition", conditions));
                        foreach (DataRow row in dataTable.Rows)
                        {
                            isPrecision = true;
                            products.Add(Product.CreateProduct(row));
                        }
                    }
                }
                if (!isPrecision && !isSnQuery)
                {
                    string extSqlByUid = GetExtSqlToProductUid(conditions, extSqlToUids);
                    if (!string.IsNullOrEmpty(extSqlByUid))
                    {
                        fuzzyMatchingSql.Add(extSqlByUid);
                    }
                    fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.Where("(" + string.Join(" Or ", fuzzyMatchingSql) + ")");
                    if (maxQueryCount > 0)
                    {
                        fuzzySelectStatement = fuzzySelectStatement.Limit(maxQueryCount);
                    }
                    using (var reader = DBHelper.GetReader(fuzzySelectStatement.ToSql(), new SQLiteParameter("@Condition", conditions)))
                    {
                        while (reader.Read())
                        {
                            products.Add(ReadProduct(reader));
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询商品失败：" + ex.ToString());
            }
            //设置商品的估清状态
            ObjectsContainer.GetObject<IProductRepository>()?.SetEstimateStock(products);
            return products;
        }

        /// <summary>
        /// 查询商品 with the search options in one query object (the product search window's call).
        /// </summary>
        public static List<Product> GetProductMatching(string conditions, ProductMatchingQuery query)
        {
            query = query ?? new ProductMatchingQuery();
            return GetProductMatching(conditions, query.CategoryUId, query.HasChild, query.IsOrder, query.IsHide, query.IsAppointment,
                query.SqlWhere ?? "", query.CanPrecision, query.MaxQueryCount, query.IsCategoryHideFromClient, query.IsSnQuery, query.FuzzyMatching);
        }

        /// <summary>
        /// 获取所有商品 (disabled ones too, so rules that name them still find them)
        /// </summary>
        public static List<Product> GetAllProducts()
        {
            List<Product> products = new List<Product>();
            try
            {
                using (var reader = DBHelper.GetReader("SELECT * FROM product"))
                {
                    while (reader.Read())
                    {
                        products.Add(Product.CreateProductForReader(reader));
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有商品失败：" + ex.ToString());
            }
            return products;
        }

        /// <summary>
        /// Number of enabled products created between the two times (inclusive), the label
        /// page's create-date filter counts before it loads them.
        /// </summary>
        public static int GetProductCountByCreateDatetime(DateTime start, DateTime end)
        {
            try
            {
                using (var reader = DBHelper.GetReader("SELECT COUNT(1) FROM product WHERE (enable Is NULL Or enable=1) AND createdDatetime >= @start AND createdDatetime <= @end",
                    new SQLiteParameter("@start", start.ToString("yyyy-MM-dd HH:mm:ss")), new SQLiteParameter("@end", end.ToString("yyyy-MM-dd HH:mm:ss"))))
                {
                    return reader.Read() ? Convert.ToInt32(reader[0]) : 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("按创建时间统计商品失败：" + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// 按uid取商品 (the product repository's read; null when there is none)
        /// </summary>
        public static Product GetProductByUId(long uId)
        {
            return ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(uId);
        }

        /// <summary>
        /// Names of the product's tags in the tag group named <paramref name="groupName"/> (the
        /// label fields #{年份}, #{材质} ... name a tag group); empty when it has none.
        /// </summary>
        public static List<string> GetTagNameByProductUId(long productUid, string groupName)
        {
            var tags = ObjectsContainer.GetObject<IProductTagMappingRepository>().GetProductTagsByProductUidAndGroupName(productUid, groupName);
            return tags == null ? new List<string>() : tags.Select(t => t.name).ToList();
        }

        /// <summary>
        /// A fuzzy-pass row: the product columns, then the current preset price (timePrice) over
        /// sellPrice and the cover image path, as 024's dbReader reads them.
        /// </summary>
        private static Product ReadProduct(DBThreadDataReader reader)
        {
            Product product = Product.CreateProductForReader(reader);
            if (DBNull.Value != reader["timePrice"])
            {
                product.sellPrice = Convert.ToDecimal(reader["timePrice"]);
            }
            if (DBNull.Value != reader["imgpath"])
            {
                product.path = (string)reader["imgpath"];
            }
            return product;
        }

        /// <summary>
        /// 使用条码查询商品可以涉及到额外的表信息: the union of the uid sources as "p1.uId In(...)",
        /// or "" when none matches.
        /// </summary>
        private static string GetExtSqlToProductUid(string conditions, List<ISetQuery> precisionExtSqls)
        {
            if (precisionExtSqls == null || precisionExtSqls.Count == 0)
            {
                return "";
            }
            ISetQuery query = null;
            foreach (var sql in precisionExtSqls)
            {
                query = query == null ? sql : query.Union(sql);
            }
            DataTable dataTable = DBHelper.GetDataSet(query.ToSql(), new SQLiteParameter("@Condition", conditions));
            int rowCount = dataTable.Rows.Count;
            if (rowCount > 200)
            {
                return string.Format("p1.uId In({0})", query.ToSql());
            }
            else if (rowCount > 0)
            {
                List<long> uids = new List<long>();
                foreach (DataRow row in dataTable.Rows)
                {
                    uids.Add(Convert.ToInt64(row["productUid"]));
                }
                return string.Format("p1.uId In({0})", string.Join(",", uids));
            }
            return "";
        }

        /// <summary>
        /// 混售商品的组成商品库存: each component (combproductitem) of the combo with its stock, for
        /// the components in stock and enabled (as ProductRepository reads a combo's stock).
        /// </summary>
        public static Dictionary<long, decimal> GetCombProductSubStock(long combProductUid)
        {
            var result = new Dictionary<long, decimal>();
            ReadComponents("SELECT b.combItemProductUid, a.stock FROM combproductitem b LEFT JOIN product a ON b.combItemProductUid = a.uid " +
                "WHERE b.combProductUid = @uid AND a.stock > 0 AND (a.enable IS NULL OR a.enable == 1)", combProductUid,
                reader => result[Convert.ToInt64(reader["combItemProductUid"])] = Convert.ToDecimal(reader["stock"]));
            return result;
        }

        /// <summary>
        /// 按份销售商品的组成商品: each component with {its stock, the part of it one item uses
        /// (combItemCostStock, 1 when unset)}.
        /// </summary>
        public static Dictionary<long, decimal[]> GetCombProductSubStockSellPart(long combProductUid)
        {
            var result = new Dictionary<long, decimal[]>();
            ReadComponents("SELECT b.combItemProductUid, a.stock, IFNULL(b.combItemCostStock, 1) combItemCostStock FROM combproductitem b " +
                "LEFT JOIN product a ON b.combItemProductUid = a.uid WHERE b.combProductUid = @uid AND (a.enable IS NULL OR a.enable == 1)", combProductUid,
                reader => result[Convert.ToInt64(reader["combItemProductUid"])] = new[] { ToDecimal(reader["stock"]), ToDecimal(reader["combItemCostStock"]) });
            return result;
        }

        /// <summary>
        /// 组装商品的组成商品 (caseProductItemForRetail): each item product with {its stock, the
        /// quantity of it one case holds (1 when unset)}.
        /// </summary>
        public static Dictionary<long, decimal[]> GetCaseProductSubStock(long caseProductUid)
        {
            var result = new Dictionary<long, decimal[]>();
            ReadComponents("SELECT c.caseItemProductUid, p.stock, IFNULL(c.caseItemProductQuantity, 1) caseItemProductQuantity FROM caseProductItemForRetail c " +
                "LEFT JOIN product p ON c.caseItemProductUid = p.uid WHERE c.caseProductUid = @uid AND (p.enable IS NULL OR p.enable == 1)", caseProductUid,
                reader => result[Convert.ToInt64(reader["caseItemProductUid"])] = new[] { ToDecimal(reader["stock"]), ToDecimal(reader["caseItemProductQuantity"]) });
            return result;
        }

        private static decimal ToDecimal(object value)
        {
            return value == null || value == DBNull.Value ? decimal.Zero : Convert.ToDecimal(value);
        }

        private static void ReadComponents(string sql, long productUid, Action<DBThreadDataReader> read)
        {
            try
            {
                using (var reader = DBHelper.GetReader(sql, new SQLiteParameter("@uid", productUid)))
                {
                    while (reader.Read())
                    {
                        read(reader);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取组成商品失败：" + ex.ToString());
            }
        }

        /// <summary>The product's stock in the till (0 when it has none).</summary>
        public static decimal GetProductStock(long productUid)
        {
            using (var reader = DBHelper.GetReader("SELECT stock FROM product WHERE uId = @uid", new SQLiteParameter("@uid", productUid)))
            {
                return reader.Read() && reader[0] != DBNull.Value ? Convert.ToDecimal(reader[0]) : decimal.Zero;
            }
        }

        /// <summary>Sets the stock of each product given (the case product unpacking's new stocks).</summary>
        public static bool ModifyStockByProductId(Dictionary<long, decimal> stocks)
        {
            if (stocks == null)
            {
                return false;
            }
            foreach (var stock in stocks)
            {
                DBHelper.ExecuteCommand("UPDATE product SET stock = @stock WHERE uId = @uid",
                    new SQLiteParameter("@stock", stock.Value), new SQLiteParameter("@uid", stock.Key));
            }
            return true;
        }

        /// <summary>
        /// Sets the stock (and the buy price, when the server gave one) of each product the store server
        /// returned after unpacking a case product.
        /// </summary>
        internal static bool ModifyStockByProductId(List<ProductStock> stocks)
        {
            if (stocks == null)
            {
                return false;
            }
            foreach (var stock in stocks)
            {
                if (stock.buyPrice.HasValue)
                {
                    DBHelper.ExecuteCommand("UPDATE product SET stock = @stock, buyPrice = @buyPrice WHERE uId = @uid",
                        new SQLiteParameter("@stock", stock.stock), new SQLiteParameter("@buyPrice", stock.buyPrice.Value), new SQLiteParameter("@uid", stock.productUid));
                }
                else
                {
                    DBHelper.ExecuteCommand("UPDATE product SET stock = @stock WHERE uId = @uid",
                        new SQLiteParameter("@stock", stock.stock), new SQLiteParameter("@uid", stock.productUid));
                }
            }
            return true;
        }

        /// <summary>The number of products in the till (the F5 search skips its stock refresh when there are none).</summary>
        public static int GetProductCount()
        {
            return DBHelper.GetScalar("SELECT COUNT(*) FROM product");
        }

        /// <summary>Removes the product from the till (the store deleted it).</summary>
        public static bool DeleteProductByUId(long productUid)
        {
            return DBHelper.ExecuteCommand("DELETE FROM product WHERE uId = @uid", new SQLiteParameter("@uid", productUid)) > 0;
        }

        /// <summary>Enables (1) or disables (0) the product in the till.</summary>
        public static bool ModifyEnableByProductUId(long productUid, int enable)
        {
            return DBHelper.ExecuteCommand("UPDATE product SET enable = @enable WHERE uId = @uid",
                new SQLiteParameter("@enable", enable), new SQLiteParameter("@uid", productUid)) > 0;
        }

        /// <summary>
        /// The products of a promotion combo (the Domain's IProductRepository.GetProductListByCombos), as the member
        /// recharge screen lists a combo pass card's products (054 PassProductRechargeItem). comboTimes would give each
        /// product's times in the combo; the combo's product rows read here carry none, so it is empty.
        /// </summary>
        public static List<Product> GetProductListByCombos(long promotionComboGroupUId, out Dictionary<long, string> comboTimes)
        {
            comboTimes = new Dictionary<long, string>();
            var repository = ObjectsContainer.GetObject<IProductRepository>(false);
            return repository?.GetProductListByCombos(promotionComboGroupUId) ?? new List<Product>();
        }
    }
}
