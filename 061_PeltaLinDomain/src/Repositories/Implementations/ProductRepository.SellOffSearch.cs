/*
 * Searches the local product table by keyword for the POS product search, returning one page of
 * matching products plus the total match count. Each method builds a base uid query from keyword,
 * visibility and configuration filters, clones it into three ranked match tiers (exact, prefix,
 * inner substring), unions them and takes one page of uids. A second query loads full rows for
 * those uids with cover image and any preset price active now, and both queries run on one SQLite
 * connection. The page is re-sorted in memory, stock figures are filled in, and elapsed ticks are
 * reported.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
	public partial class ProductRepository : IProductRepository, ICacheable
	{

		#region 搜索非促销商品

		/// <summary>
		/// Returns one page of enabled, visible products whose attribute4, name, FullBarcode or
		/// pinyin contains the keyword, or whose uid equals it; count receives the total number of
		/// matches across all pages.
		/// </summary>
		public IEnumerable<Product> GetSellOffProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count)
		{
			// The start tick is read before any query work so the reported cost covers config
			// lookup, SQL building, the database call and stock enrichment.
			ulong startTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();

			IUserConfigRepository userConfig = ObjectsContainer.GetObject<IUserConfigRepository>();
			// Base filter shared by the count query and all three tiers; every later condition
			// narrows this same statement, so a product missing here is absent from both the page
			// and the count.
			var subSelect = SqlStatements.Select("p1.uid")
				.From("product p1")
				.LeftOuterJoin("productOption o", "p1.uId = o.productUId")
				.Where("(p1.enable IS NULL OR p1.enable == 1)", false)
				.Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)", false)
				.Where("(p1.attribute4 like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition) ", false);

			// The category-visibility joins and filter are added only when the HideCategoryProduct
			// setting equals "0"; products whose category option has hideFromClient set are then
			// dropped, and a missing option row counts as visible.
			bool isSecondary = userConfig.EqualsValue(UserConfigKeys.HideCategoryProduct, "0");
			//如果开启了分类管理隐藏分类功能
			if (isSecondary)
			{
				subSelect = subSelect.LeftOuterJoin("categoryOption co", "p1.categoryUId = co.categoryId")
				.LeftOuterJoin("category ca", "p1.categoryUId = ca.uId")
				.Where("IFNULL(co.hideFromClient,0)=0 ", false);
			}

			// The pass-promotion filter is skipped entirely for the Fresh industry version, so
			// there pass state does not limit results.
			if (PosClientContext.IndustryVersion != IndustryVersion.Fresh)
			{
				// Keeps products that have no pass promotion, or whose promotion and pass are both
				// enabled, shown in RShop (a missing flag counts as shown) and dated to include
				// now. A pass with no end date counts as current.
				subSelect = subSelect.LeftOuterJoin("PassProductPromotion p2", "p2.productUid = p1.uId")
									.LeftOuterJoin("Passproduct p3", "p3.uid = p2.passproductUid")
									.Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))", false);
			}


			// Keeps products whose attribute5 is null or empty, or whose attribute7 is 1.
			if (PosClientContext.IsChineseFood)
				subSelect = subSelect.Where("((p1.attribute5 IS NULL OR p1.attribute5 = '') OR (p1.attribute5 IS NOT NULL AND p1.attribute7 = 1))", false);

			//分页搜索语句，获取总数
			var countSql = subSelect.ToCount("p1.uid")
									.Where("(p1.attribute4 like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition) ", false);

			//搜索条码，英文，拼音完全符合条件
			var clonePageSql_PerfectFirst = (SelectStatement)subSelect.Clone()
					.Where("(p1.attribute4 =@Condition or p1.name =@Condition or p1.Barcode =@Condition or p1.FullBarcode =@Condition or p1.pinyin =@Condition or p1.uId = @Condition) ", false).Columns("1 AS tier");

			//搜索条码/名称开头完全符合的条件
			var clonePageSql_NameFFirst = (SelectStatement)subSelect.Clone()
					.Where("(p1.attribute4 like @Condition||'%' or p1.name like @Condition||'%' or p1.FullBarcode like @Condition||'%' or p1.pinyin like @Condition||'%') ", false).Columns("2 AS tier");

			//搜索条码/名称中包含关键字的条件
			var clonePageSql_KeywordFirst = (SelectStatement)subSelect.Clone()
					.Where("(p1.attribute4 like '%_'||@Condition||'%' or p1.name like '%_'||@Condition||'%' or p1.FullBarcode like '%_'||@Condition||'%' or p1.pinyin like '%_'||@Condition||'%') ", false).Columns("3 AS tier");


			// UNION merges the three ranked sets; a uid found by more than one of them keeps its
			// best tier, and the page is cut from the uids in tier order.
			// Offset assumes pageNum starts at 1: pageNum 3 with pageSize 20 skips 40 rows and
			// takes the next 20.
			var innerSelect = SqlStatements.Select("uid")
				.From(clonePageSql_PerfectFirst.Union(clonePageSql_NameFFirst)
				.Union(clonePageSql_KeywordFirst))
				.GroupBy("uid")
				.OrderBy("MIN(tier), uid")
				.Limit(pageSize)
				.Offset((pageNum - 1) * pageSize);

			// The outer select has no ORDER BY, so rows come back in database order even though
			// innerSelect chose the page by tier; the in-memory sort below sets the final order. A
			// product with several active preset prices or cover images can produce several rows
			// here.
			var dataSql = SqlStatements.Select("p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice")
										.From("product p")
										.LeftOuterJoin("ProductPresetPrice c", "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
										.LeftOuterJoin("productImage img", "p.uId = img.productUId AND img.isCover = 1")
										.WhereIn("p.uid", innerSelect);
			//分页读取商品

			DataTable dt;

			// The connection is disposed as soon as both queries have run; everything after works
			// on the filled DataTable.
			using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.SqlLite))
			{
				// The single @Condition parameter binds the keyword into every placeholder in both
				// the data and the count statements.
				dt = conn.GetPageDatas(dataSql, countSql, out count,
					new SQLiteParameter("@Condition", keyword));
			}

			// The page is reordered by OrderByKeyword, with name breaking ties, so the tier order
			// used to pick the page is not kept within it.
			var products = dt.ToObjects<Product>(row => Product.CreateProduct(row))
				.OrderBy(o => OrderByKeyword(o, keyword))
				.ThenBy(o => o.name);

			//设置捆绑商品的商品实时库存//设置商品实时库存的预测可售天数
			SetProductCombProductItemStock(products);
			// Both stock setters receive the sorted sequence and work on the same product objects
			// that are returned.
			SetEstimateStock(products);

			// Only a nonzero elapsed tick count is reported, so sub-tick searches leave no data
			// point.
			ulong deltaTick = DataReportServicesFactory.DataReportService.SafeGetTickCount() - startTick;
			if (deltaTick != 0)
			{
				DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_MAINVIEW_SEARCH_PRODUCT_DB_COST, (long)deltaTick);
			}
			// The returned sequence is the ordered query over the table rows rather than a
			// materialised list.
			return products;
		}
		#endregion

		#region 根据关键词搜索本地商品列表（预包装）

		/// <summary>
		/// Same tiered keyword search as the sell-off search, limited to pre-packaged products
		/// identified by barcode length.
		/// </summary>
		public IEnumerable<Product> GetPrePackageProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count)
		{
			ulong startTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();
			IUserConfigRepository userConfig = ObjectsContainer.GetObject<IUserConfigRepository>();
			var subSelect = SqlStatements.Select("p1.uid")
										.From("product p1")
										.LeftOuterJoin("productOption o", "p1.uId = o.productUId")
										.Where("(p1.enable IS NULL OR p1.enable == 1)", false)
										.Where("(ifnull(o.hideFromOrder, 0) = 1 Or ifnull(o.hideFromEShop, 0) <> 1)", false)
										.Where("(p1.attribute4 like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition) ", false);

			// With identification codes enabled, 5-digit barcodes also qualify; for example
			// barcode 12345 is included only then, while 1234567 is always included.
			bool isOpenIdentification = freshIdentificationCodeService.IsOpenIdentificationCode();
			if (isOpenIdentification)
			{
				subSelect = subSelect.Where("(length(p1.barcode) = 7 or length(p1.barcode) = 5)", false);
			}
			else
			{
				// Without identification codes only 7-character barcodes match, so a product with
				// a null barcode is excluded because length(NULL) is NULL.
				subSelect = subSelect.Where("length(p1.barcode) = 7", false);
			}
			// Same HideCategoryProduct check as the sell-off search; the hidden-category filter
			// applies only when the setting equals "0".
			bool isSecondary = userConfig.EqualsValue(UserConfigKeys.HideCategoryProduct, "0");
			//如果开启了分类管理隐藏分类功能
			if (isSecondary)
			{
				subSelect = subSelect.LeftOuterJoin("categoryOption co", "p1.categoryUId = co.categoryId")
				.LeftOuterJoin("category ca", "p1.categoryUId = ca.uId")
				.Where("IFNULL(co.hideFromClient,0)=0 ", false);
			}

			// Same pass-promotion filter as the sell-off search, also skipped for the Fresh
			// industry version.
			if (PosClientContext.IndustryVersion != IndustryVersion.Fresh)
			{
				subSelect = subSelect.LeftOuterJoin("PassProductPromotion p2", "p2.productUid = p1.uId")
									.LeftOuterJoin("Passproduct p3", "p3.uid = p2.passproductUid")
									.Where("(ifnull(p2.uid, 0) == 0 or (p2.enable = 1 and p3.enable=1 and ifnull(p3.showInRShop,1)=1 and ((datetime('now', 'localtime') between p3.limitBeginDateTime and p3.limitEndDateTime) or (p3.limitEndDateTime is null))))", false);
			}

			// Same attribute5 / attribute7 rule as the sell-off search.
			if (PosClientContext.IsChineseFood)
				subSelect = subSelect.Where("((p1.attribute5 IS NULL OR p1.attribute5 = '') OR (p1.attribute5 IS NOT NULL AND p1.attribute7 = 1))", false);

			//分页搜索语句，获取总数
			var countSql = subSelect.ToCount("p1.uid")
									.Where("(p1.attribute4 like '%'||@Condition||'%' or p1.name like '%'||@Condition||'%' or p1.FullBarcode like '%'||@Condition||'%' or p1.pinyin like '%'||@Condition||'%' or p1.uId = @Condition) ", false);

			//搜索条码，英文，拼音完全符合条件
			var clonePageSql_PerfectFirst = (SelectStatement)subSelect.Clone()
					.Where("(p1.attribute4 =@Condition or p1.name =@Condition or p1.Barcode =@Condition or p1.FullBarcode =@Condition or p1.pinyin =@Condition or p1.uId = @Condition) ", false).Columns("1 AS tier");

			//搜索条码/名称开头完全符合的条件
			var clonePageSql_NameFFirst = (SelectStatement)subSelect.Clone()
					.Where("(p1.attribute4 like @Condition||'%' or p1.name like @Condition||'%' or p1.FullBarcode like @Condition||'%' or p1.pinyin like @Condition||'%') ", false).Columns("2 AS tier");

			//搜索条码/名称中包含关键字的条件
			var clonePageSql_KeywordFirst = (SelectStatement)subSelect.Clone()
					.Where("(p1.attribute4 like '%_'||@Condition||'%' or p1.name like '%_'||@Condition||'%' or p1.FullBarcode like '%_'||@Condition||'%' or p1.pinyin like '%_'||@Condition||'%') ", false).Columns("3 AS tier");


			// Ranks and pages uids exactly as the sell-off search does: a uid found in several
			// tiers keeps its lowest tier, ties go by uid, and pageNum 1 starts at offset 0.
			var innerSelect = SqlStatements.Select("uid")
				.From(clonePageSql_PerfectFirst.Union(clonePageSql_NameFFirst)
				.Union(clonePageSql_KeywordFirst))
				.GroupBy("uid")
				.OrderBy("MIN(tier), uid")
				.Limit(pageSize)
				.Offset((pageNum - 1) * pageSize);

			// As above, this outer select is unordered; the in-memory sort after loading decides
			// the order shown.
			var dataSql = SqlStatements.Select("p.uid AS k,p.*,p.createdDatetime AS ctx,p.updateddatetime,ifnull(img.path, 'defaultImage') imgpath, c.price timePrice")
										.From("product p")
										.LeftOuterJoin("ProductPresetPrice c", "c.productUid = p.uId AND  c.enable = 1 AND datetime('now','localtime') BETWEEN c.beginDateTime AND c.endDateTime")
										.LeftOuterJoin("productImage img", "p.uId = img.productUId AND img.isCover = 1")
										.WhereIn("p.uid", innerSelect);
			//分页读取商品
			DataTable dt;

			// The connection lives only for the paged read and the count read.
			using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.SqlLite))
			{
				dt = conn.GetPageDatas(dataSql, countSql, out count,
					new SQLiteParameter("@Condition", keyword));
			}

			// Sorts the loaded page by OrderByKeyword and then by name, as in the sell-off search.
			var products = dt.ToObjects<Product>(row => Product.CreateProduct(row))
				.OrderBy(o => OrderByKeyword(o, keyword))
				.ThenBy(o => o.name);

			//设置捆绑商品的商品实时库存//设置商品实时库存的预测可售天数
			SetProductCombProductItemStock(products);
			SetEstimateStock(products);

			// The elapsed time is reported under the same key as the sell-off search, so both
			// searches feed one metric.
			ulong deltaTick = DataReportServicesFactory.DataReportService.SafeGetTickCount() - startTick;
			if (deltaTick != 0)
			{
				DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.RK_MAINVIEW_SEARCH_PRODUCT_DB_COST, (long)deltaTick);
			}
			return products;
		}

		#endregion

	}
}
