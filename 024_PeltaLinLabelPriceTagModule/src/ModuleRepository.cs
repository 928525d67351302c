/*
 * Looks up products, single-product discounts and discount rules in the local SQLite point-of-sale
 * database, for product search and price-tag printing. GetProductMatching shapes a precise and a
 * fuzzy select by industry version and options, and resolves candidate uids through
 * GetExtSqlToProductUid. It falls back to the fuzzy select, mapped row by row by dbReader, when
 * the precise one converts no rows. GetPromotionRuleForLabelPrint reads rules and lets
 * ReaderPromotionRule collect their include and except entity lists. The
 * GetProductForLabelPriceTagPrint overload that takes a PromotionRuleLabelPriceTag turns those
 * lists back into filters. The print queries and GetPromotionInfo log errors and return null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.LabelPriceTagModule
{
    /// <summary>
    /// Holds no fields, so calls share no state beyond the database and can run in any order.
    /// </summary>
    internal class ModuleRepository
    {
        /// <summary>
        /// 查询商品
        /// </summary>
        /// <param name="conditions">查询条件</param>
        /// <param name="sqlWhere">额外的条件</param>
        /// <param name="canPrecision">是否精确匹配</param>
        /// <param name="maxQueryCount">需要查询的最大条数</param>
        /// <returns></returns>
        internal List<Product> GetProductMatching(string conditions, long? categoryUId, bool hasChild, bool isOrder, bool isAppointment = false, string sqlWhere = "", bool canPrecision = true, int maxQueryCount = -1, bool isCategoryHideFromClient = false, bool isSnQuery = false, bool fuzzyMatching = false)
        {
            // Stays empty unless a query adds rows. The precise branch replaces the list outright,
            // while the fuzzy branch appends to whatever it holds.
            List<Product> products = new List<Product>();

            // Turns on only in the FreshGoodsPlan industry, and only when the user setting is
            // anything but "0". Its sole effect is the category hideFromClient filter on the fuzzy
            // statement further down, and only when isCategoryHideFromClient is false.
            bool hideUnSellableItems = false;
            if (PosClientContext.IndustryVersion == IndustryVersion.FreshGoodsPlan)
            {
                if (!ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.QueryProductUIDataLogicLocalOnOffOrOther, "0"))
                {
                    hideUnSellableItems = true; //隐藏不可售商品
                }
            }
            #region 根据业务类型选择查询条件

            //可以精确匹配的字段
            List<string> precisionSqlFields = new List<string>();
            //条形码模糊查询
            List<string> fuzzyMatchingSql = new List<string>();

            // Each entry becomes one Or branch of the product-field uid subquery built when
            // canPrecision is true. Name and pinyin must equal the input exactly.
            precisionSqlFields.Add("p1.name = @Condition Or p1.pinyin = @Condition");
            //模糊条码匹配(秤接口返回的是前源码)
            if (fuzzyMatching)
            {
                // Prefix match for scale input: a condition of 2001 matches a FullBarcode of
                // 20012345 but not one of 12001.
                precisionSqlFields.Add("FullBarcode like @Condition||'%'");
            }
            else
            {
                // Without fuzzyMatching the input must equal FullBarcode or barcode in full.
                precisionSqlFields.Add("p1.FullBarcode = @Condition Or p1.barcode = @Condition");
            }


            // Precise statement. The first left join takes a preset price whose window covers the
            // current local time as timePrice. The image join falls back to 'defaultImage', and a
            // null enable counts as enabled. GroupBy p1.uId keeps one row per product even when
            // several preset prices or cover images join.
            SelectStatement selectStatement = SqlStatements.Select("p1.*,c.price timePrice,ifnull(img.path,'defaultImage') imgpath")
                    .From("product p1")
                    .LeftOuterJoin("ProductPresetPrice c", "c.productUid=p1.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime ")
                    .LeftOuterJoin("productimage img", "p1.uId=img.productUId and isCover = 1 ")
                    .Where("(p1.enable Is NULL Or p1.enable=1)")
                    .GroupBy("p1.uId");


            // Fuzzy statement, built from the same base but kept separate because later steps
            // treat the two differently. Only the fuzzy one gets ordering, the hideUnSellableItems
            // filter and the row limit, and only the precise one gets the SN and snState columns.
            SelectStatement fuzzySelectStatement = SqlStatements.Select("p1.*,c.price timePrice,ifnull(img.path,'defaultImage') imgpath")
                    .From("product p1")
                    .LeftOuterJoin("ProductPresetPrice c", "c.productUid=p1.uId and c.enable=1 and  datetime('now','localtime') between c.beginDateTime and c.endDateTime ")
                    .LeftOuterJoin("productimage img", "p1.uId=img.productUId and isCover = 1 ")
                    .Where("(p1.enable Is NULL Or p1.enable=1)")
                    .GroupBy("p1.uId");

            // Substring search over barcode, name, FullBarcode, series and pinyin, plus an exact
            // uId. For input 88, a name containing 88 and a uId of 88 both match. Industry entries
            // and the extension-barcode uid clause are Or'ed onto this list later.
            fuzzyMatchingSql.Add("p1.barcode like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.series like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition");


            // Uid-returning queries that GetExtSqlToProductUid unions. The first looks for an
            // exact extension barcode, the glass-frame branch adds an SN lookup, and the
            // product-field subquery is appended last.
            List<ISetQuery> precisionExtSqls = new List<ISetQuery>();//额外数据的精确查询，只有精确的时候才起作用

            //扩展条码
            precisionExtSqls.Add(SqlStatements.Select("productUid")
                .From("productextbarcodes").Where("extBarcode =@Condition"));

            // Only the fuzzy path uses this list, and it looks for the input anywhere inside an
            // extension barcode.
            List<ISetQuery> extSqlToUids = new List<ISetQuery>();//额外数据拼接，不是精确的时候起作用

            //扩展条码
            extSqlToUids.Add(SqlStatements.Select("productUid").From("productextbarcodes").Where("extBarcode like '%' || @Condition || '%'"));


            //是否可预约
            if (PosClientContext.IndustryVersion != IndustryVersion.MedicalBeauty && isAppointment)
            {
                // Filtering on pca1 after a left join drops products that have no
                // productCommonAttribute row, because a null canAppointed never equals 1. For
                // MedicalBeauty, isAppointment has no effect on this method.
                selectStatement = (SelectStatement)selectStatement.LeftOuterJoin("productCommonAttribute pca1", "pca1.productUid=p1.uId").Where("pca1.canAppointed=1");
                fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.LeftOuterJoin("productCommonAttribute pca1", "pca1.productUid=p1.uId").Where("pca1.canAppointed=1");
            }

            //是否排序
            if (isOrder)
            {
                // Only the fuzzy results are sorted; the precise query adds no ordering of its
                // own.
                fuzzySelectStatement = fuzzySelectStatement.OrderBy("p1.barcode, p1.attribute1, p1.attribute2, p1.stock", true);
            }

            // ApparelAccessories, MedicalBeauty, Restaurant, Hardware and FreshGoodsPlan let
            // attribute4 match both exactly and by substring. BabyProduct adds the pass-product
            // check instead, and any other version adds nothing here.
            switch (PosClientContext.IndustryVersion)
            {

                case IndustryVersion.ApparelAccessories:
                    {
                        // Glass frames need pca1 for enableSN. When isAppointment is true the join
                        // was already added above, since ApparelAccessories is not MedicalBeauty,
                        // so the guard keeps the pca1 alias from being joined twice.
                        if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.GlassFrame)
                        { //眼镜模块，相关的落地配查询条件（检查加查询条件）
                            //如果不是预约的话，判断必要条件

                            if (!isAppointment)
                            {
                                selectStatement = (SelectStatement)selectStatement.LeftOuterJoin("productCommonAttribute pca1", "pca1.productUid=p1.uId");
                                fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.LeftOuterJoin("productCommonAttribute pca1", "pca1.productUid=p1.uId");
                            }

                            // The precise row echoes the searched text back as SN, with snState 1,
                            // alongside enableSN. The productsn query lets a serial number whose
                            // state is 1 resolve to its product's uid.
                            selectStatement = selectStatement.Columns("@Condition as SN,1 as snState,pca1.enableSN").LeftOuterJoin("productsn sn", "p1.uId = sn.productUId");
                            precisionExtSqls.Add(SqlStatements.Select("productUId")
                                .From("productsn")
                                .Where("state==1 And SN =@Condition"));

                            // The fuzzy statement carries enableSN only; it has no SN or snState
                            // columns.
                            fuzzySelectStatement = fuzzySelectStatement.Columns("pca1.enableSN");
                        }
                        precisionSqlFields.Add("p1.attribute4 = @Condition");
                        fuzzyMatchingSql.Add("p1.attribute4 like '%'||@Condition||'%'");

                    }
                    break;
                case IndustryVersion.MedicalBeauty:
                    {
                        #region 医美
                        precisionSqlFields.Add("p1.attribute4 = @Condition");
                        fuzzyMatchingSql.Add("p1.attribute4 like '%'||@Condition||'%'");
                        #endregion 医美
                    }
                    break;
                case IndustryVersion.Restaurant:
                    {
                        #region 餐饮
                        precisionSqlFields.Add("p1.attribute4 = @Condition");
                        fuzzyMatchingSql.Add("p1.attribute4 like '%'||@Condition||'%'");
                        #endregion 餐饮
                    }
                    break;
                case IndustryVersion.Hardware:
                    {
                        #region 五金建材
                        precisionSqlFields.Add("p1.attribute4 = @Condition");
                        fuzzyMatchingSql.Add("p1.attribute4 like '%'||@Condition||'%'");
                        #endregion 五金建材
                    }
                    break;
                case IndustryVersion.FreshGoodsPlan:
                    {
                        #region 生鲜
                        precisionSqlFields.Add("p1.attribute4 = @Condition");
                        fuzzyMatchingSql.Add("p1.attribute4 like '%'||@Condition||'%'");
                        #endregion 生鲜
                    }
                    break;

                case IndustryVersion.BabyProduct:
                    {
                        #region 母婴用品版拓展
                        //母婴添加过期提示
                        selectStatement = (SelectStatement)selectStatement.Columns("p3.uid as passProductUid").LeftOuterJoin("PassProductPromotion p2", "p2.productUid = p1.uId").LeftOuterJoin("Passproduct p3", "p3.uid = p2.passproductUid").Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))");
                        fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.Columns("p3.uid as passProductUid").LeftOuterJoin("PassProductPromotion p2", "p2.productUid = p1.uId").LeftOuterJoin("Passproduct p3", "p3.uid = p2.passproductUid").Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))");
                        #endregion 母婴用品版拓展
                    }
                    break;
            }
            // With isCategoryHideFromClient, both statements drop products whose category option
            // hides them. A product whose category has no option row passes, since ifnull treats
            // it as not hidden. The FreshGoodsPlan flag applies the same filter to the fuzzy
            // statement alone.
            if (isCategoryHideFromClient)
            {
                selectStatement = (SelectStatement)selectStatement.LeftOuterJoin("categoryOption co", "p1.categoryUId = co.categoryId").Where("ifnull(co.hideFromClient,0)=0");
                fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.LeftOuterJoin("categoryOption co", "p1.categoryUId = co.categoryId").Where("ifnull(co.hideFromClient,0)=0");
            }
            else if (hideUnSellableItems)
            {
                fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.LeftOuterJoin("categoryOption co", "p1.categoryUId = co.categoryId").Where("ifnull(co.hideFromClient,0)=0");
            }


            // A null or non-positive category uid means no category filter. Example: uid 5 with
            // hasChild and descendants 7 and 9 becomes p1.categoryuid in (5,7,9). Without
            // hasChild, or with no descendants returned, it becomes p1.categoryuid=5.
            if (categoryUId != null && categoryUId > 0)
            {
                string[] categoryUIds = null;
                if (hasChild)
                {
                    categoryUIds = PosTouch.DAL.CategoryService.GetAllCategoryUidsByParentId(categoryUId.Value);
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

            #endregion
            // Becomes true only from inside the row converter below. It therefore means at least
            // one precise row was converted, not merely that the precise query ran.
            bool isPrecision = false;
            if (canPrecision)
            {
                // Wraps all exact field tests in one parenthesised Or, so they form a single uid
                // query next to the extension-barcode and SN queries.
                SelectStatement preciSql = SqlStatements.Select("uid productUid")
                    .From("product p1").Where("(" + string.Join(" Or ", precisionSqlFields) + ")");
                precisionExtSqls.Add(preciSql);

                // Comes back empty when no uid matched, otherwise as a p1.uId In clause.
                string extSql = GetExtSqlToProductUid(conditions, precisionExtSqls);

                // With no matching uid the precise query is skipped entirely and isPrecision stays
                // false.
                if (!string.IsNullOrEmpty(extSql))
                {
                    selectStatement.Where(extSql);
                    DataTable dataTable;
                    using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.POSAppDatabase))
                    {
                        // @Condition is bound because the SN column, or a large-result subquery
                        // from GetExtSqlToProductUid, may refer to it.
                        dataTable = dbConnection.GetDataTable(selectStatement, new SQLiteParameter("@Condition", conditions));
                    }

                    // The converter sets isPrecision for each row it builds, so an empty table
                    // never sets it.
                    products = dataTable.ToObjects<Product>(row => { isPrecision = true; return Product.CreateProduct(row); }, true);
                }
            }
            // The fuzzy search runs when canPrecision is false or the precise search converted no
            // rows. SN queries never fall back and return without a fuzzy search.
            if (!isPrecision && !isSnQuery)
            {
                // A substring hit on extension barcodes becomes one more Or branch, so a product
                // can be found by part of its extension barcode.
                string extSqlByUid = GetExtSqlToProductUid(conditions, extSqlToUids);
                if (!string.IsNullOrEmpty(extSqlByUid))
                {
                    fuzzyMatchingSql.Add(extSqlByUid);
                }
                // All fuzzy branches are wrapped in one parenthesised group, so the Or list stays
                // together against the filters added earlier.
                fuzzySelectStatement = (SelectStatement)fuzzySelectStatement.Where("(" + string.Join(" Or ", fuzzyMatchingSql) + ")");

                // The default of -1, or any value up to 0, leaves the fuzzy query unlimited.
                if (maxQueryCount > 0)
                {
                    fuzzySelectStatement = fuzzySelectStatement.Limit(maxQueryCount);
                }

                // Fuzzy rows go through dbReader with the image path and SN reads turned on, while
                // precise rows go through Product.CreateProduct.
                using (var reader = PosTouch.DAL.DBHelper.GetReader(fuzzySelectStatement.ToSql(), new SQLiteParameter("@Condition", conditions)))
                {
                    while (reader.Read())
                    {
                        products.Add(dbReader(reader, null, true, true));
                    }
                }
            }
            //设置商品的估清状态
            ObjectsContainer.GetObject<IProductRepository>().SetEstimateStock(products);
            return products;
        }

        /// <summary>
        /// Copies the current reader row onto product, creating one when none is passed. Each
        /// column is written only when it is not DBNull, so a null column leaves the property at
        /// its existing value, which is the default for a new object. Integer columns are cast
        /// through long to match the 64-bit integers the SQLite reader returns; the rest go through
        /// Convert, which accepts any numeric box.
        /// </summary>
        private Product dbReader(DBThreadDataReader reader, Product product = null, bool readPath = false, bool isDigitJuicer = false)
        {
            if (product == null)
            {
                product = new Product();
            }
            if (DBNull.Value != reader["uId"])
            {
                product.uId = (long)reader["uId"];
            }
            if (DBNull.Value != reader["userId"])
            {
                product.userId = (long)reader["userId"];
            }
            if (DBNull.Value != reader["name"])
            {
                product.name = (string)reader["name"];
            }
            if (DBNull.Value != reader["barcode"])
            {
                product.barcode = (string)reader["barcode"];
            }
            if (DBNull.Value != reader["series"])
            {
                product.series = (string)reader["series"];
            }
            if (DBNull.Value != reader["buyPrice"])
            {
                product.buyPrice = Convert.ToDecimal(reader["buyPrice"]);
            }
            // An active preset timePrice wins over sellPrice. A direct (decimal) cast throws when
            // the boxed value is not a decimal, and the catch then takes sellPrice through
            // Convert.ToDecimal. Example: timePrice null and sellPrice 12.5 stored as a double
            // makes the else cast throw, so the catch sets 12.5.
            try
            {
                if (reader.GetOrdinal("timePrice") > 0 && DBNull.Value != reader["timePrice"])
                {
                    product.sellPrice = (decimal)reader["timePrice"];
                }
                else if (reader.GetOrdinal("sellPrice") > 0 && DBNull.Value != reader["sellPrice"])
                {
                    product.sellPrice = (decimal)reader["sellPrice"];
                }
            }
            catch
            {
                if (DBNull.Value != reader["sellPrice"])
                {
                    product.sellPrice = Convert.ToDecimal(reader["sellPrice"]);
                }
            }
            if (DBNull.Value != reader["stock"])
            {
                product.stock = Convert.ToDecimal(reader["stock"]);
            }
            if (DBNull.Value != reader["maxStock"])
            {
                product.maxStock = Convert.ToDecimal(reader["maxStock"]);
            }
            if (DBNull.Value != reader["minStock"])
            {
                product.minStock = Convert.ToDecimal(reader["minStock"]);
            }
            if (DBNull.Value != reader["pinyin"])
            {
                product.pinyin = (string)reader["pinyin"];
            }
            if (DBNull.Value != reader["sellPrice2"])
            {
                product.sellPrice2 = Convert.ToDecimal(reader["sellPrice2"]);
            }
            if (DBNull.Value != reader["customerPrice"])
            {
                product.customerPrice = Convert.ToDecimal(reader["customerPrice"]);
            }
            // productionDate is parsed from its text form. Any exception in this block is
            // swallowed, leaving the property untouched.
            try
            {
                if (
                    reader.GetOrdinal("productionDate") > 0 &&
                    DBNull.Value != reader["productionDate"] &&
                    DateTime.TryParse(reader["productionDate"].ToString(), out DateTime tmpProductDate)
                )
                {
                    product.productionDate = tmpProductDate;
                }
            }
            catch { }
            if (DBNull.Value != reader["shelfLife"])
            {
                product.shelfLife = (int)(long)reader["shelfLife"];
            }
            if (DBNull.Value != reader["attribute1"])
            {
                product.attribute1 = (string)reader["attribute1"];
            }
            if (DBNull.Value != reader["attribute2"])
            {
                product.attribute2 = (string)reader["attribute2"];
            }
            if (DBNull.Value != reader["attribute3"])
            {
                product.attribute3 = (string)reader["attribute3"];
            }
            if (DBNull.Value != reader["attribute4"])
            {
                product.attribute4 = (string)reader["attribute4"];
            }
            if (DBNull.Value != reader["attribute5"])
            {
                product.attribute5 = (string)reader["attribute5"];
            }
            if (DBNull.Value != reader["attribute6"])
            {
                product.attribute6 = (string)reader["attribute6"];
            }
            if (DBNull.Value != reader["attribute7"])
            {
                product.attribute7 = (string)reader["attribute7"];
            }
            if (DBNull.Value != reader["attribute8"])
            {
                product.attribute8 = (string)reader["attribute8"];
            }
            if (DBNull.Value != reader["attribute9"])
            {
                product.attribute9 = (string)reader["attribute9"];
            }
            if (DBNull.Value != reader["attribute10"])
            {
                product.attribute10 = (string)reader["attribute10"];
            }
            // isPoint is the only field with a fallback: a null column sets it to 1 rather than
            // leaving the default.
            if (DBNull.Value != reader["isPoint"])
            {
                product.isPoint = Convert.ToInt32(reader["isPoint"]);
            }
            else
            {
                product.isPoint = 1;
            }
            if (DBNull.Value != reader["isCustomerDiscount"])
            {
                product.isCustomerDiscount = Convert.ToInt32(reader["isCustomerDiscount"]);
            }
            if (DBNull.Value != reader["enable"])
            {
                product.enable = (int)(long)reader["enable"];
            }
            if (DBNull.Value != reader["description"])
            {
                product.description = (string)reader["description"];
            }
            if (DBNull.Value != reader["createdDatetime"])
            {
                product.createdDatetime = (DateTime)reader["createdDatetime"];
            }
            if (DBNull.Value != reader["updatedDatetime"])
            {
                product.updatedDatetime = (DateTime)reader["updatedDatetime"];
            }
            if (DBNull.Value != reader["isGift"])
            {
                product.isGift = (int)(long)reader["isGift"];
            }
            if (DBNull.Value != reader["categoryUId"])
            {
                product.categoryUId = (long)reader["categoryUId"];
            }
            if (DBNull.Value != reader["supplierUId"])
            {
                product.supplierUId = (long)reader["supplierUId"];
            }
            if (DBNull.Value != reader["isCaseProduct"])
            {
                product.isCaseProduct = Convert.ToInt32(reader["isCaseProduct"]);
            }
            if (DBNull.Value != reader["noStock"])
            {
                product.noStock = (int)(long)reader["noStock"];
            }
            // readPath guards the imgpath alias, which the selects in GetProductMatching supply.
            if (readPath && DBNull.Value != reader["imgpath"])
            {
                product.path = (string)reader["imgpath"];
            }

            // passProductUid is selected only by the BabyProduct branch of GetProductMatching.
            if (reader.GetOrdinal("passProductUid") > 0 && DBNull.Value != reader["passProductUid"])
            {
                product.passProductUid = (long)reader["passProductUid"];
            }


            // These reads share one try with an empty catch. If FullBarcode or id cannot be read,
            // the later reads in the block are skipped too, and the product is returned with what
            // was set before.
            try
            {
                //这两个字段不是每条语句都可以查出来
                if (DBNull.Value != reader["FullBarcode"])
                {
                    product.fullBarcode = (string)reader["FullBarcode"];
                }
                //用于三个领域的商品界面，可以跳转到商品界面，来控制区分正常商品和套餐
                if (DBNull.Value != reader["id"])
                {
                    product.id = (long)reader["id"];
                }
                //用作于标签打印中
                if (isDigitJuicer)
                {
                    if (reader.GetOrdinal("SN") > 0 && DBNull.Value != reader["SN"])
                    {
                        product.SN = (string)reader["SN"];
                    }
                    if (reader.GetOrdinal("enableSN") > 0 && DBNull.Value != reader["enableSN"])
                    {
                        product.enableSN = Convert.ToDecimal(reader["enableSN"]);
                    }
                    if (reader.GetOrdinal("snState") > 0 && DBNull.Value != reader["snState"])
                    {
                        product.snState = Convert.ToDecimal(reader["snState"]);
                    }
                }
            }
            catch
            { }
            return product;
        }
        /// <summary>
        /// 获取价格标签指定参数须打印的商品
        /// </summary>
        /// <param name="promotionUids">促销规则uids</param>
        /// <param name="brands">品牌uids</param>
        /// <param name="suppliers">供应商uids</param>
        /// <returns></returns>
        internal List<LabelPriceTagPromotionProduct> GetProductForLabelPriceTagPrint(long[] promotionUids, long[] brands, long[] suppliers)
        {
            var productPromotionDic = new Dictionary<long, List<long>>(); //商品与促销对应关系
            //促销、品牌、供应商都没有选择
            if (promotionUids == null || promotionUids.Count() == 0)
            {
                if (brands == null || brands.Count() == 0)
                {
                    if (suppliers == null || suppliers.Count() == 0)
                    {
                        return new List<LabelPriceTagPromotionProduct>();
                    }
                }
            }

            var products = new List<LabelPriceTagPromotionProduct>();

            // Left joins to the discount and rule tables attach rule uid, name and dates, so a
            // product in two rules gives two rows; distinct only removes rows that match in every
            // column. The visibility test keeps a product when hideFromOrder is 1 or hideFromEShop
            // is not 1. A product without a productOption row passes, because both values ifnull
            // to 0.
            SelectStatement statement = SqlStatements.Select("distinct p.*")
                .Columns("m.promotionRuleUId,r.name promotionRuleName,r.startDatetime promotionStartDate,r.endDatetime promotionEndDate")
                .From("Product p")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .LeftOuterJoin(new TableClause("productCommonAttribute b"), "b.productUid=p.uid")
                .LeftOuterJoin(new TableClause("promotionProductDiscount m"), "m.productUId=p.uid")
                .LeftOuterJoin(new TableClause("promotionRule r"), "r.uId=m.promotionRuleUId")
                .Where("p.enable = 1 and (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");

            // Filtering on m after the left join drops products with no discount row whenever
            // promotion uids are given.
            if (promotionUids != null && promotionUids.Count() > 0)
            {
                //添加促销查询条件
                statement = statement.Where(string.Format("m.promotionRuleUId In ({0})", promotionUids.JoinToString(", ")));
            }

            // Once brands are given, products without a productCommonAttribute row fall out,
            // because a null brandUid matches no In list.
            if (brands != null && brands.Count() > 0)
            {
                //添加品牌查询条件
                statement = statement.Where(string.Format("b.brandUid In ({0})", brands.JoinToString(", ")));
            }

            if (suppliers != null && suppliers.Count() > 0)
            {
                //添加供应商查询条件
                statement = statement.Where(string.Format("p.supplierUId In ({0})", suppliers.JoinToString(", ")));
            }

            try
            {
                DataTable dataTable;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.POSAppDatabase))
                {
                    dataTable = dbConnection.GetDataTable(statement);
                }

                // Each row, promotion columns included, is passed to
                // LabelPriceTagPromotionProduct.CreateProduct.
                return dataTable.ToObjects(row =>
                {
                    return LabelPriceTagPromotionProduct.CreateProduct(row);
                }, true);
            }
            catch (Exception e)
            {
                // A null result means the query failed and was logged. Callers must tell it apart
                // from the empty list returned when no filter is chosen.
                LoggerFactory.GetLogger().ErrorAsync("获取标价签打印商品时出错：".Localize() + e.ToString());
                return null;
            }
        }
        /// <summary>
        /// 获取价格标签指定参数须打印的商品
        /// </summary>
        /// <param name="promotionUids">促销规则uids</param>
        /// <param name="brands">品牌uids</param>
        /// <param name="suppliers">供应商uids</param>
        /// <param name="onlyPromotion">只有价签促销，则为非null，会将促销的指定字段取出来查询商品</param>
        /// <returns></returns>
        internal List<LabelPriceTagPromotionProduct> GetProductForLabelPriceTagPrint(long[] promotionUids, long[] brands, long[] suppliers, PromotionRuleLabelPriceTag onlyPromotion)
        {
            if (onlyPromotion == null)
            {
                return new List<LabelPriceTagPromotionProduct>();
            }
            var productPromotionDic = new Dictionary<long, List<long>>(); //商品与促销对应关系
            //促销、品牌、供应商都没有选择
            if (promotionUids == null || promotionUids.Count() == 0)
            {
                if (brands == null || brands.Count() == 0)
                {
                    if (suppliers == null || suppliers.Count() == 0)
                    {
                        return new List<LabelPriceTagPromotionProduct>();
                    }
                }
            }
            // Brand clauses refer to alias b, so productCommonAttribute b is joined once at the
            // end, and only if some brand clause was added.
            bool useBrandJoin = false;
            var products = new List<LabelPriceTagPromotionProduct>();
            SelectStatement statement = SqlStatements.Select("distinct p.*")
                .From("Product p")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .Where("p.enable = 1 and (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");

            if (onlyPromotion.IncludeTagUids?.Count > 0 || onlyPromotion.ExceptTagUids?.Count > 0)
            {
                // productTagMapping yields one row per tag of a product, and the tag filters test
                // each row on its own. Example: a product tagged 4 and 6, with ExceptTagUids {4},
                // still matches through its row for tag 6; distinct then folds its rows back into
                // one.
                statement = statement.LeftOuterJoin(new TableClause("productTagMapping pm"), "pm.productUid=p.uid");
                if (onlyPromotion.IncludeTagUids?.Count > 0)
                {
                    //添加包含商品标签查询条件
                    statement = statement.Where(string.Format("pm.productTagUid In ({0})", onlyPromotion.IncludeTagUids.JoinToString(", ")));
                }
                // Accepting a null productTagUid lets untagged products through the exclusion.
                if (onlyPromotion.ExceptTagUids?.Count > 0)
                {
                    //添加排除商品标签查询条件
                    statement = statement.Where(string.Format("(pm.productTagUid is NULL Or pm.productTagUid Not In ({0}))", onlyPromotion.ExceptTagUids.JoinToString(", ")));
                }
            }
            if (onlyPromotion.IncludeCategoryUids?.Count > 0)
            {
                //添加包含商品分类查询条件
                statement = statement.Where(string.Format("p.categoryUId In ({0})", onlyPromotion.IncludeCategoryUids.JoinToString(", ")));
            }
            if (onlyPromotion.IncludeBrandUids?.Count > 0)
            {
                //添加包含商品品牌查询条件
                statement = statement.Where(string.Format("b.brandUid In ({0})", onlyPromotion.IncludeBrandUids.JoinToString(", ")));
                useBrandJoin = true;
            }
            if (onlyPromotion.IncludeProductUids?.Count > 0)
            {
                //添加包含商品查询条件
                statement = statement.Where(string.Format("p.uid In ({0})", onlyPromotion.IncludeProductUids.JoinToString(", ")));
            }
            if (onlyPromotion.ExceptCategoryUids?.Count > 0)
            {
                //添加排除商品分类查询条件
                statement = statement.Where(string.Format("p.categoryUId Not In ({0})", onlyPromotion.ExceptCategoryUids.JoinToString(", ")));
            }
            if (onlyPromotion.ExceptBrandUids?.Count > 0)
            {
                //添加排除商品品牌查询条件
                statement = statement.Where(string.Format("(b.brandUid is NULL Or b.brandUid Not In ({0}))", onlyPromotion.ExceptBrandUids.JoinToString(", ")));
                useBrandJoin = true;
            }
            if (onlyPromotion.ExceptProductUids?.Count > 0)
            {
                //添加排除商品查询条件
                statement = statement.Where(string.Format("p.uid Not In ({0})", onlyPromotion.ExceptProductUids.JoinToString(", ")));
            }

            // The caller's brands array is tested against the same b alias as the rule's brand
            // lists, so it also sets useBrandJoin.
            if (brands != null && brands.Count() > 0)
            {
                //添加品牌查询条件
                statement = statement.Where(string.Format("b.brandUid In ({0})", brands.JoinToString(", ")));
                useBrandJoin = true;
            }

            if (suppliers != null && suppliers.Count() > 0)
            {
                //添加供应商查询条件
                statement = statement.Where(string.Format("p.supplierUId In ({0})", suppliers.JoinToString(", ")));
            }

            if (useBrandJoin)
            {
                statement = statement.LeftOuterJoin(new TableClause("productCommonAttribute b"), "b.productUid=p.uid");
            }

            try
            {
                DataTable dataTable;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.POSAppDatabase))
                {
                    dataTable = dbConnection.GetDataTable(statement);
                }

                return dataTable.ToObjects(row =>
                {
                    return LabelPriceTagPromotionProduct.CreateProduct(row);
                }, true);
            }
            catch (Exception e)
            {
                // Failures are logged and return null, as in the other print overloads.
                LoggerFactory.GetLogger().ErrorAsync("获取标价签打印商品时出错：".Localize() + e.ToString());
                return null;
            }
        }
        /// <summary>
        /// 获取价格标签指定参数须打印的商品
        /// </summary>
        /// <param name="createDateTimes">时间范围</param>
        /// <param name="categories">分类</param>
        /// <param name="productUids">商品uids</param>
        /// <param name="brands">品牌uids</param>
        /// <param name="suppliers">供应商uids</param>
        /// <returns></returns>
        internal List<Product> GetProductForLabelPriceTagPrint(DateTime[] createDateTimes, long[] categories, long[] productUids, long[] brands, long[] suppliers)
        {
            //所有条件都没有选择
            if (createDateTimes == null || createDateTimes.Count() == 0)
            {
                if (categories == null || categories.Count() == 0)
                {
                    if (productUids == null || productUids.Count() == 0)
                    {
                        if (brands == null || brands.Count() == 0)
                        {
                            if (suppliers == null || suppliers.Count() == 0)
                            {
                                return new List<Product>();
                            }
                        }
                    }
                }
            }

            var products = new List<Product>();

            // Plain p.* with no distinct. productCommonAttribute is joined every time so brand
            // filters can use alias b. Unlike the other print overloads, no hideFromOrder or
            // hideFromEShop test is applied.
            var statement = SqlStatements.Select("p.*")
                .From("Product p")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .LeftOuterJoin(new TableClause("productCommonAttribute b"), "b.productUid=p.uid")
                .Where("enable = 1");

            // A null array or one with fewer than two entries skips the date filter. Otherwise it is
            // read as start at index 0 and end at index 1, both exclusive.
            if (createDateTimes != null && createDateTimes.Length > 1)
            {
                //添加建档时间查询条件
                statement = statement.Where(string.Format("createdDatetime > '{0}' And createdDatetime < '{1}'", createDateTimes[0].ToString("yyyy-MM-dd HH:mm:ss"), createDateTimes[1].ToString("yyyy-MM-dd HH:mm:ss")));
            }

            if (categories != null && categories.Count() > 0)
            {
                //添加商品分类查询条件
                statement = statement.Where(string.Format("p.categoryUId In ({0})", categories.JoinToString(", ")));
            }

            // Explicit product uids still pass through the enable test and every other filter
            // given.
            if (productUids != null && productUids.Count() > 0)
            {
                //添加商品查询条件
                statement = statement.Where(string.Format("p.uid In ({0})", productUids.JoinToString(", ")));
            }

            if (brands != null && brands.Count() > 0)
            {
                //添加品牌查询条件
                statement = statement.Where(string.Format("b.brandUid In ({0})", brands.JoinToString(", ")));
            }

            if (suppliers != null && suppliers.Count() > 0)
            {
                //添加供应商查询条件
                statement = statement.Where(string.Format("p.supplierUId In ({0})", suppliers.JoinToString(", ")));
            }


            try
            {
                // Ordering by createdDatetime applies whenever the array is non-null, even when it
                // has fewer than two entries and no date filter was added.
                if (createDateTimes != null)
                {
                    statement = statement.OrderBy("createdDatetime", true);
                }
                DataTable dataTable;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.POSAppDatabase))
                {
                    dataTable = dbConnection.GetDataTable(statement);
                }

                // Rows become plain Product objects; no promotion columns are selected here.
                return dataTable.ToObjects(row =>
                {
                    return Product.CreateProduct(row);
                }, true);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取标价签打印商品时出错：".Localize() + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取价格标签指定供应商商品
        /// </summary>
        /// <param name="supplierUids">供应商uids</param>
        /// <returns></returns>
        public List<Product> GetProductForLabelPriceTagPrint(long[] supplierUids)
        {
            //供应商都没有选择
            if (supplierUids == null || supplierUids.Count() == 0)
            {
                return new List<Product>();
            }

            var products = new List<Product>();

            SelectStatement statement = SqlStatements.Select("p.*")
                .From("Product p")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .Where("enable = 1 and (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)");

            if (supplierUids != null && supplierUids.Count() > 0)
            {
                //添加供应商查询条件
                statement = statement.Where(string.Format("p.supplierUId In ({0})", supplierUids.JoinToString(", ")));
            }


            try
            {
                DataTable dataTable;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.POSAppDatabase))
                {
                    dataTable = dbConnection.GetDataTable(statement);
                }

                return dataTable.ToObjects(row =>
                {
                    return Product.CreateProduct(row);
                }, true);
            }
            catch (Exception e)
            {
                // Failures are logged with a supplier-specific message and return null.
                LoggerFactory.GetLogger().ErrorAsync("获取标价签打印供应商商品时出错：".Localize() + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// 获取单品促销价
        /// </summary>
        /// <param name="productUids"></param>
        /// <returns></returns>
        internal Dictionary<long, List<PromotionProductPriceInfo>> GetPromotionInfo(long[] productUids)
        {
            SelectStatement statement = SqlStatements.Select("distinct m.*,p.sellPrice,r.name promotionRuleName,r.startDatetime,r.endDatetime")
                .From("Product p")
                .LeftOuterJoin(new TableClause("productOption o"), "p.uId = o.productUId")
                .LeftOuterJoin(new TableClause("promotionProductDiscount m"), "m.productUId=p.uid")
                .LeftOuterJoin(new TableClause("promotionRule r"), "r.uId=m.promotionRuleUId")
                .Where("p.enable = 1 and (ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)")
                .Where("r.enable = 1 And r.useType = 0 And r.type = 'PromotionProductDiscount' And datetime(CURRENT_TIMESTAMP, 'localtime') < r.endDatetime").OrderBy("r.startDatetime", true);

            // A null or empty productUids array leaves the query covering every enabled, visible
            // product.
            if (productUids != null && productUids.Count() > 0)
            {
                statement = statement.Where(string.Format("p.uId In ({0})", productUids.JoinToString(", ")));
            }

            try
            {
                DataTable dataTable;
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.POSAppDatabase))
                {
                    dataTable = dbConnection.GetDataTable(statement);
                }

                // Lists keep the query order, so each product's discounts run from the earliest
                // startDatetime. Example: product 12 in two rules that start on different days
                // gives result[12] with the earlier rule first.
                var result = new Dictionary<long, List<PromotionProductPriceInfo>>();
                //查询查重，已排序
                foreach (DataRow row in dataTable.Rows)
                {
                    // productUId comes from the promotionProductDiscount columns selected through
                    // m.*.
                    long productUId = row.GetValue<long>("productUId");
                    PromotionProductPriceInfo promotionInfo = new PromotionProductPriceInfo()
                    {
                        PromotionRuleUId = row.GetValue<long>("promotionRuleUId"),
                        Discount = row.GetValue<double>("discount"),
                        DiscountType = row.GetValue<int>("discountType"),
                        DiscountPrice = row.GetValue<decimal>("discountPrice"),
                        PromotionName = row.GetValue<string>("promotionRuleName"),
                        SellPrice = row.GetValue<decimal>("sellPrice"),
                        StartDatetime = row.GetValue<DateTime?>("startDatetime"),
                        EndDatetime = row.GetValue<DateTime?>("endDatetime"),
                    };
                    if (!result.ContainsKey(productUId))
                    {
                        result[productUId] = new List<PromotionProductPriceInfo>();
                    }
                    result[productUId].Add(promotionInfo);
                }


                return result;
            }
            catch (Exception e)
            {
                // Errors are logged and null returned; an empty dictionary instead means no active
                // discount was found.
                LoggerFactory.GetLogger().ErrorAsync("获取单品的促销价时出错：".Localize() + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reads every active single-product discount rule with useType 0 and builds one
        /// PromotionRuleLabelPriceTag per rule uid. Selection-rule entities are attached so the tag
        /// overload of GetProductForLabelPriceTagPrint can rebuild the product set.
        /// </summary>
        public IEnumerable<PromotionRuleLabelPriceTag> GetPromotionRuleForLabelPrint()
        {
            // Keyed by rule uid so the several rows one rule produces in the union merge into one
            // object. The dictionary's Values are returned.
            Dictionary<long, PromotionRuleLabelPriceTag> rules = new Dictionary<long, PromotionRuleLabelPriceTag>();
            //无指定商品或品牌、非全场
            string buildSql = string.Format(@"SELECT distinct a.uId,a.name,b.discountType,0 discount,a.startDatetime,a.endDatetime,0 isIncludeAll
            ,0 includeType,'' entityType,0 entityKey
            FROM promotionRule a 
            left join promotionProductDiscount b on a.uid=b.promotionRuleUId
            left join promotionProductSelectionRule s on s.uid=b.promotionProductSelectionRuleUid
             WHERE enable=1 And type='PromotionProductDiscount' and datetime(CURRENT_TIMESTAMP,'localtime')< a.endDatetime And a.useType=0
            And ifNull(b.productUId,0) > 0 
            UNION ALL
            SELECT distinct a.uId,a.name,b.discountType,b.discount,a.startDatetime,a.endDatetime,ifNull(s.isIncludeAll,0) isIncludeAll
            ,ifNull(st.includeType,0) includeType,ifNull(st.entityType,'') entityType,ifNull(st.entityKey,0) entityKey
            FROM promotionRule a 
            left join promotionProductDiscount b on a.uid=b.promotionRuleUId
            inner join promotionProductSelectionRule s on s.uid=b.promotionProductSelectionRuleUid
            left join promotionProductSelectionRuleItem st on st.productSelectionRuleUid=s.uid
            WHERE enable=1 And type='PromotionProductDiscount' and datetime(CURRENT_TIMESTAMP,'localtime')< a.endDatetime And a.useType=0
            order by a.startDatetime
            ");


            // The first half of the union returns rules that name products directly (b.productUId
            // above 0), with discount 0, empty entityType and entityKey 0, so ReaderPromotionRule
            // ignores those rows. The second half inner-joins the selection rule and left-joins
            // its items, giving isIncludeAll, includeType, entityType and entityKey, one row per
            // item. All rows are ordered by startDatetime.
            try
            {
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.POSAppDatabase))
                {
                    // The query has no parameters, so an empty parameter array is passed.
                    using (DBThreadDataReader reader = dbConnection.ExecuteReader(buildSql, new SQLiteParameter[] { }))
                    {

                        while (reader.Read())
                        {
                            long uId = Convert.ToInt64(reader["uId"]);
                            // The first row read for a uid fixes Name, DiscountType, Discount,
                            // Date and IsIncludeAll, and later rows of the same rule only add
                            // entity conditions. A first row from the union's first half therefore
                            // leaves Discount and IsIncludeAll at 0.
                            if (!rules.ContainsKey(uId))
                            {
                                PromotionRuleLabelPriceTag prm = new PromotionRuleLabelPriceTag();
                                prm.UId = uId;
                                if (DBNull.Value != reader["name"])
                                {
                                    prm.Name = Convert.ToString(reader["name"]);
                                }
                                if (DBNull.Value != reader["discountType"])
                                {
                                    prm.DiscountType = Convert.ToInt32(reader["discountType"]);
                                }
                                if (DBNull.Value != reader["discount"])
                                {
                                    prm.Discount = Convert.ToDouble(reader["discount"]);
                                }
                                //促销日期自动生成
                                if (DBNull.Value != reader["startDatetime"] && DBNull.Value != reader["endDatetime"])
                                {
                                    // Date is the month-day of start and end joined by " ～ ". It
                                    // is written only when both ends are non-null; otherwise it
                                    // stays unset.
                                    prm.Date = (((DateTime?)reader["startDatetime"])?.ToString("MM-dd") ?? "无".Localize()) + " ～ " + (((DateTime?)reader["endDatetime"])?.ToString("MM-dd") ?? "无".Localize());
                                }
                                if (DBNull.Value != reader["isIncludeAll"])
                                {
                                    prm.IsIncludeAll = Convert.ToInt32(reader["isIncludeAll"]);
                                }
                                //添加指定条件
                                ReaderPromotionRule(reader, prm);
                                rules.Add(uId, prm);
                            }
                            else
                            {
                                // Further rows for a known uid only append include or except
                                // entities.
                                ReaderPromotionRule(reader, rules[uId]);
                            }
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // A SQLite error is logged, and the rules read up to that point are still
                // returned.
                LoggerFactory.GetLogger().ErrorAsync("获取标价签打印促销规则时异常：".Localize() + ex.ToString());
            }
            catch (Exception ex1)
            {
                // Any other exception is logged and thrown on to the caller.
                LoggerFactory.GetLogger().ErrorAsync("获取标价签打印促销规则时异常（Ex）：".Localize() + ex1.ToString());
                throw ex1;
            }

            return rules.Values;
        }
        /// <summary>
        /// Adds the current row's entity to the matching include or except list of the rule. Rows
        /// with an empty entityType, or an entityKey of 0 or less, are skipped; these are what the
        /// union's first half supplies. includeType 1 means include and 2 means except. Any other
        /// includeType, or an entityType other than productTag, category, productBrand and product,
        /// is ignored. Lists are created on first use, so a null list means no condition of that
        /// kind; the tag overload's ?.Count &gt; 0 checks rely on this. A repeated key is appended
        /// again.
        /// </summary>
        private void ReaderPromotionRule(DBThreadDataReader reader, PromotionRuleLabelPriceTag ruleLabelPriceTag)
        {
            string entityType = Convert.ToString(reader["entityType"]);
            if (string.IsNullOrEmpty(entityType))
            {
                return;
            }
            long entityKey = Convert.ToInt64(reader["entityKey"]);
            if (entityKey <= 0)
            {
                return;
            }
            int includeType = Convert.ToInt32(reader["includeType"]);
            if (entityType == "productTag")
            {
                if (includeType == 1)
                {
                    if (ruleLabelPriceTag.IncludeTagUids == null)
                    {
                        ruleLabelPriceTag.IncludeTagUids = new List<long>();
                    }
                    ruleLabelPriceTag.IncludeTagUids.Add(entityKey);
                    return;
                }
                else if (includeType == 2)
                {
                    if (ruleLabelPriceTag.ExceptTagUids == null)
                    {
                        ruleLabelPriceTag.ExceptTagUids = new List<long>();
                    }
                    ruleLabelPriceTag.ExceptTagUids.Add(entityKey);
                    return;
                }
            }
            else if (entityType == "category")
            {
                if (includeType == 1)
                {
                    if (ruleLabelPriceTag.IncludeCategoryUids == null)
                    {
                        ruleLabelPriceTag.IncludeCategoryUids = new List<long>();
                    }
                    ruleLabelPriceTag.IncludeCategoryUids.Add(entityKey);
                    return;
                }
                else if (includeType == 2)
                {
                    if (ruleLabelPriceTag.ExceptCategoryUids == null)
                    {
                        ruleLabelPriceTag.ExceptCategoryUids = new List<long>();
                    }
                    ruleLabelPriceTag.ExceptCategoryUids.Add(entityKey);
                    return;
                }
            }
            else if (entityType == "productBrand")
            {
                if (includeType == 1)
                {
                    if (ruleLabelPriceTag.IncludeBrandUids == null)
                    {
                        ruleLabelPriceTag.IncludeBrandUids = new List<long>();
                    }
                    ruleLabelPriceTag.IncludeBrandUids.Add(entityKey);
                    return;
                }
                else if (includeType == 2)
                {
                    if (ruleLabelPriceTag.ExceptBrandUids == null)
                    {
                        ruleLabelPriceTag.ExceptBrandUids = new List<long>();
                    }
                    ruleLabelPriceTag.ExceptBrandUids.Add(entityKey);
                    return;
                }
            }
            else if (entityType == "product")
            {
                if (includeType == 1)
                {
                    if (ruleLabelPriceTag.IncludeProductUids == null)
                    {
                        ruleLabelPriceTag.IncludeProductUids = new List<long>();
                    }
                    ruleLabelPriceTag.IncludeProductUids.Add(entityKey);
                    return;
                }
                else if (includeType == 2)
                {
                    if (ruleLabelPriceTag.ExceptProductUids == null)
                    {
                        ruleLabelPriceTag.ExceptProductUids = new List<long>();
                    }
                    ruleLabelPriceTag.ExceptProductUids.Add(entityKey);
                    return;
                }
            }
        }



        /// <summary>
        /// 使用条码查询商品可以涉及到额外的表信息
        /// </summary>
        /// <param name="conditions"></param>
        /// <param name="precisionExtSqls"></param>
        /// <returns></returns>
        private string GetExtSqlToProductUid(string conditions, List<ISetQuery> precisionExtSqls)
        {
            if (precisionExtSqls == null || precisionExtSqls.Count == 0)
            {
                return "";
            }
            ISetQuery query = null;
            DataTable dataTable = null;
            foreach (var sql in precisionExtSqls)
            {
                // Chains Union onto the first query so the whole list becomes one compound select.
                query = query == null ? sql : query.Union(sql);
            }

            using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.POSAppDatabase))
            {
                dataTable = dbConnection.GetDataTable(query.ToSql(), new SQLiteParameter("@Condition", conditions));
                int rowCount = dataTable.Rows.Count;
                // Beyond 200 rows no literal list is built; the union's SQL is inlined as a
                // subquery and runs again inside the outer query. The outer statement must then
                // bind @Condition too, as both callers in GetProductMatching do.
                if (rowCount > 200)
                {
                    return string.Format("p1.uId In({0})", query.ToSql());
                }
                else if (rowCount > 0)
                {
                    List<long> uids = dataTable.ToObjects(new Func<DataRow, long>(row =>
                    {
                        return row.GetValue<long>("productUid");
                    }), true);

                    // Between 1 and 200 hits, the uids are written out literally, separated by
                    // commas without spaces.
                    return string.Format("p1.uId In({0})", string.Join(",", uids));
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
