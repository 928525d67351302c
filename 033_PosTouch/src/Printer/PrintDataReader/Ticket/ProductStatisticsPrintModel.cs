/*
 * Feeds product sales statistics to the template engine through `TemplateField`/`TemplateList`
 * attributes. Single values come from `printData` (header and summary), the signed-in account, the
 * current cashier and the clock, while list methods return row arrays. The two grouped list
 * methods flatten nested data into one sequence of `PrintDataProduct` rows, each group led by a
 * header row whose label starts with " *". The nested classes define the data shape, and their
 * attributes name the template fields each row exposes.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;

namespace PosTouch.Printer.PrintDataReader.Ticket
{
    /// <summary>
    /// Every accessor reaches `printData` through null-conditionals, so a missing `printData` gives
    /// null values or empty lists instead of throwing.
    /// </summary>
    public class ProductStatisticsPrintModel
    {
        public PrintSet printSet { get; set; }

        public PrintData printData { get; set; }

        /// <summary>
        /// Builds a name-to-property map of the destination type, then copies each source property
        /// whose name matches. Matching is case-sensitive because the dictionary uses the default
        /// string comparer. Used to turn a `PrintDataCategory` into a header `PrintDataProduct`:
        /// totals, percentages and `categoryName` carry over, while `name`, `barcode` and
        /// `productAttribute6` stay null.
        /// </summary>
        private static void CopyPropertyValues(object src, object dest)
        {
            var srcType = src.GetType();
            var destType = dest.GetType();

            var destProps = new Dictionary<string, System.Reflection.PropertyInfo>();
            foreach (var p in destType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty))
            {
                destProps[p.Name] = p;
            }

            foreach (var sp in srcType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty))
            {
                if (destProps.TryGetValue(sp.Name, out var dp))
                {
                    var value = sp.GetValue(src, null);
                    dp.SetValue(dest, value, null);
                }
            }
        }

        [TemplateField("门店名称")]
        public string FormatShopName()
        {
            // Null when no account is signed in.
            return SecurityContext.Account?.Company;
        }

        [TemplateField("统计开始时间")]
        public string FormatBeginDateTime()
        {
            return printData?.header?.beginDateTime;
        }

        [TemplateField("统计结束时间")]
        public string FormatEndDateTime()
        {
            return printData?.header?.endDateTime;
        }

        [TemplateField("打印时间")]
        public string FormatPrintTime()
        {
            // Local time at the moment the field is read, in 24-hour form.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        [TemplateField("收银员名称")]
        public string FormatCashierName()
        {
            // Null when no cashier is current.
            return Cashier.Current?.Name;
        }

        [TemplateField("收银员编号")]
        public string FormatCashierNo()
        {
            return Cashier.Current?.JobNumber;
        }

        [TemplateField("排序方式")]
        public string FormatSortName()
        {
            return printData?.header?.sortName;
        }

        /// <summary>
        /// Groups products under their categories in `categoryList` order; products whose category
        /// is null or unknown are appended after all groups. Example: categories [A, B] and
        /// products [p1(A), p2(X), p3(A)] give [" *A", p1, p3, p2], and B is dropped because it has
        /// no products. Category lookup ignores case, so a product in "a" joins "A". When two
        /// categories share a name, the later one receives the products and the earlier one is
        /// dropped as empty.
        /// </summary>
        [TemplateList("类别商品")]
        public List<PrintDataProduct> FormatCategoryProductList()
        {
            var sortedItems = new List<object>();

            // 先为类别按名称建索引，避免 O(n×m)
            var categoryMap = new Dictionary<string, Tuple<PrintDataCategory, List<PrintDataProduct>>>(StringComparer.OrdinalIgnoreCase);

            var categories = printData?.categoryList;
            if (categories != null)
            {
                foreach (var category in categories)
                {
                    var tuple = new Tuple<PrintDataCategory, List<PrintDataProduct>>(category, new List<PrintDataProduct>());
                    categoryMap[category.categoryName] = tuple;
                    sortedItems.Add(tuple);
                }
            }

            // 一次遍历把商品分到对应类别桶里
            var products = printData?.productList;
            if (products != null)
            {
                foreach (var product in products)
                {
                    var catName = product.categoryName;
                    if (catName != null && categoryMap.TryGetValue(catName, out var tuple))
                    {
                        tuple.Item2.Add(product);
                    }
                    else
                    {
                        sortedItems.Add(product);
                    }
                }
            }

            // 展开输出
            var result = new List<PrintDataProduct>();
            // `sortedItems` mixes category tuples and loose products, so type tests split them
            // here.
            foreach (var item in sortedItems)
            {
                if (item is PrintDataProduct p)
                {
                    result.Add(p);
                }
                else
                {
                    var pair = (Tuple<PrintDataCategory, List<PrintDataProduct>>)item;
                    if (pair.Item2.Count > 0)
                    {
                        // The header row takes the category totals through `CopyPropertyValues`,
                        // then replaces `name` with the " *" label.
                        var header = new PrintDataProduct();
                        CopyPropertyValues(pair.Item1, header);
                        header.name = " *" + pair.Item1.categoryName;
                        result.Add(header);
                        foreach (var pp in pair.Item2)
                        {
                            result.Add(pp);
                        }
                    }
                }
            }

            return result;

        }

        /// <summary>
        /// For each non-null tag, emits a `PrintDataProductTag` header row (tagName prefixed " *",
        /// `name` null, tag totals) followed by the tag's products. A null or empty `tagList` gives
        /// an empty list.
        /// </summary>
        [TemplateList("标签商品")]
        public List<PrintDataProduct> FormatTagProductList()
        {
            var result = new List<PrintDataProduct>();
            var tagList = printData?.tagList;
            if (tagList == null || tagList.Length == 0) return result;

            foreach (var tag in tagList)
            {
                if (tag == null) continue;

                var tagRow = new PrintDataProductTag
                {
                    tagName = " *" + tag.tagName,
                    name = null,
                    totalProductNum = tag.totalProductNum,
                    TotalProductNumPercent = tag.TotalProductNumPercent,
                    totalOriginalPrice = tag.totalOriginalPrice,
                    totalAmount = tag.totalAmount,
                    amountPercent = tag.amountPercent,
                    tasteTotalAmount = tag.tasteTotalAmount
                };
                result.Add(tagRow);

                var products = tag.productList;
                if (products != null && products.Length > 0)
                {
                    // The leading space is written onto the product objects held by `printData`,
                    // not onto copies.
                    foreach (var p in products)
                    {
                        p.name = " " + p.name;
                    }
                    result.AddRange(products);
                }
            }

            return result;
        }

        [TemplateList("商品")]
        public PrintDataProduct[] FormatProductList()
        {
            return printData?.productList;
        }

        [TemplateList("类别")]
        public PrintDataCategory[] FormatCategoryList()
        {
            return printData?.categoryList;
        }

        [TemplateList("餐段")]
        public PrintDataBusinessTime[] FormatBusinesstimeList()
        {
            return printData?.businesstimeList;
        }

        [TemplateList("营业数据")]
        public PrintDataSummaryList[] FormatSummaryList()
        {
            return printData?.summaryList;
        }

        [TemplateList("营业数据详情")]
        public PrintDataSummary[] FormatSummaryDetails()
        {
            // Returns only the first period's details; null when `summaryList` is null or empty.
            return printData?.summaryList?.Length > 0 ? printData?.summaryList[0].list : null;
        }

        /// <summary>
        /// The total sales count is held as a string, unlike the decimal totals below.
        /// </summary>
        [TemplateField("菜品总销量", Format = "0.###")]
        public string FormatTotalProductNum()
        {
            return printData?.summary?.totalProductNum;
        }

        /// <summary>
        /// The summary totals are non-nullable decimals, so these return null only when `printData`
        /// or `summary` is missing.
        /// </summary>
        [TemplateField("菜品总应收", Format = "0.##")]
        public decimal? FormatTotalOriginalPrice()
        {
            return printData?.summary?.totalOriginalPrice;
        }

        [TemplateField("菜品总实收", Format = "0.##")]
        public decimal? FormatTotalAmount()
        {
            return printData?.summary?.totalAmount;
        }

        [TemplateField("菜品总口味", Format = "0.##")]
        public decimal? FormatTasteTotalAmount()
        {
            return printData?.summary?.tasteTotalAmount;
        }

        [TemplateField("菜品总优惠折扣", Format = "0.##")]
        public decimal? FormatDiscountAmount()
        {
            return printData?.summary?.discountAmount;
        }

        [TemplateField("菜品总抹零", Format = "0.##")]
        public decimal? FormatRounding()
        {
            return printData?.summary?.rounding;
        }

        public class PrintSet
        {
            public bool groupGategory { get; set; }

            public bool groupProductTag { get; set; }

            public string[] fields { get; set; }

            public string sort { get; set; }

            public string fontSize { get; set; }
        }

        /// <summary>
        /// Root of all values read by the `Format` methods: a flat product list, categories and
        /// tags for grouping, an overall summary, and per-period and meal-period lists.
        /// </summary>
        public class PrintData
        {
            public PrintDataHeader header { get; set; }

            public PrintDataProduct[] productList { get; set; }

            public PrintDataCategory[] categoryList { get; set; }

            public PrintDataTag[] tagList { get; set; }

            public PrintDataSummary summary { get; set; }

            public PrintDataSummaryList[] summaryList { get; set; }

            public PrintDataBusinessTime[] businesstimeList { get; set; }

        }

        public class PrintDataHeader
        {
            public string beginDateTime { get; set; }

            public string endDateTime { get; set; }

            public string sortName { get; set; }

            public string groupBy { get; set; }

        }

        /// <summary>
        /// Row type for the product lists and for the category and tag header rows built from them.
        /// </summary>
        public class PrintDataProduct
        {
            [TemplateField("名称")]
            public string name { get; set; }

            [TemplateField("条码")]
            public string barcode { get; set; }

            [TemplateField("规格")]
            public string productAttribute6 { get; set; }

            [TemplateField("分类")]
            public string categoryName { get; set; }

            [TemplateField("总销量")]
            public string totalProductNum { get; set; }

            [TemplateField("销量占比")]
            public string TotalProductNumPercent { get; set; }

            [TemplateField("总应收")]
            public decimal totalOriginalPrice { get; set; }

            [TemplateField("总实收")]
            public decimal totalAmount { get; set; }

            [TemplateField("实收占比")]
            public string amountPercent { get; set; }

            [TemplateField("口味金额")]
            public decimal tasteTotalAmount { get; set; }
        }

        /// <summary>
        /// Adds `tagName`, so a tag header row shows its label while `name` is null.
        /// </summary>
        public class PrintDataProductTag : PrintDataProduct
        {
            [TemplateField("标签名称")]
            public string tagName { get; set; }
        }

        /// <summary>
        /// Property names mirror `PrintDataProduct`, which lets `CopyPropertyValues` fill a header
        /// row from a category.
        /// </summary>
        public class PrintDataCategory
        {
            [TemplateField("类别名称")]
            public string categoryName { get; set; }

            [TemplateField("总销量")]
            public string totalProductNum { get; set; }

            [TemplateField("销量占比")]
            public string TotalProductNumPercent { get; set; }

            [TemplateField("总应收")]
            public decimal totalOriginalPrice { get; set; }

            [TemplateField("总实收")]
            public decimal totalAmount { get; set; }

            [TemplateField("实收占比")]
            public string amountPercent { get; set; }

            [TemplateField("口味金额")]
            public decimal tasteTotalAmount { get; set; }
        }

        /// <summary>
        /// Carries no template attributes; `FormatTagProductList` copies its values into a
        /// `PrintDataProductTag` header and prints its products after it.
        /// </summary>
        public class PrintDataTag
        {
            public string tagName { get; set; }

            public string totalProductNum { get; set; }

            public string TotalProductNumPercent { get; set; }

            public decimal totalOriginalPrice { get; set; }

            public decimal totalAmount { get; set; }

            public string amountPercent { get; set; }

            public decimal tasteTotalAmount { get; set; }

            public PrintDataProduct[] productList { get; set; }
        }

        /// <summary>
        /// One row per date printed as yyyy-MM-dd, with the period details nested under the same
        /// list name that `FormatSummaryDetails` uses.
        /// </summary>
        public class PrintDataSummaryList
        {
            [TemplateField("时段", Format = "yyyy-MM-dd")]
            public DateTime datetime { get; set; }

            [TemplateList("营业数据详情")]
            public PrintDataSummary[] list { get; set; }
        }

        /// <summary>
        /// The untagged totals feed the summary-level `Format` methods, while the tagged fields
        /// print in per-period detail rows.
        /// </summary>
        public class PrintDataSummary
        {
            public string totalProductNum { get; set; }

            public decimal totalOriginalPrice { get; set; }

            public decimal totalAmount { get; set; }

            public decimal tasteTotalAmount { get; set; }

            public decimal discountAmount { get; set; }

            public decimal rounding { get; set; }

            [TemplateField("时段")]
            public string name { get; set; }

            [TemplateField("营业额")]
            public decimal saleAmount { get; set; }

            [TemplateField("营业实收")]
            public decimal realAmount { get; set; }

            [TemplateField("订单量")]
            public int ticketNum { get; set; }
        }

        /// <summary>
        /// One meal-period row: its name and its time range text.
        /// </summary>
        public class PrintDataBusinessTime
        {
            [TemplateField("餐段")]
            public string name { get; set; }

            [TemplateField("时间")]
            public string range { get; set; }
        }
    }
}
