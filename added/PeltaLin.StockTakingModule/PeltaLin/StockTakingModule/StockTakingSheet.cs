using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using JsonHelper = PeltaLin.Core.Json.JsonHelper;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// The count of a stock-taking against the till's stock (held in no part; written from its callers:
    /// the count page's view model counts into it, StockTakingItem holds each product's stock before the
    /// count and its counted stock, and the page saves the count as the business cache PageMainViewModel
    /// reads back: rows of StockTakingCasheItem's fields in DataJson (the class is built with the controller, which is
    /// left out) and the TakingStartDateTime/TakingEndDateTime
    /// state in StateJson, which lets an unfinished count be resumed).
    /// </summary>
    public class StockTakingSheet
    {
        private readonly List<StockTakingItem> items = new List<StockTakingItem>();

        public DateTime TakingStartDateTime { get; private set; } = DateTime.Now;

        /// <summary>
        /// The enabled products of the till (or only the given ones) with their stock before the count.
        /// </summary>
        public static StockTakingSheet Load(IEnumerable<long> productUids = null)
        {
            var sheet = new StockTakingSheet();
            var sql = "SELECT uId, name, barcode, sellPrice, stock, categoryUId, attribute6 FROM product WHERE (enable IS NULL OR enable = 1)";
            var uids = productUids?.ToList();
            var parameters = new List<SQLiteParameter>();
            if (uids != null)
            {
                sql += " AND uId IN (" + string.Join(",", uids.Select((u, i) => "@p" + i)) + ")";
                parameters.AddRange(uids.Select((u, i) => new SQLiteParameter("@p" + i, u)));
            }
            using (var conn = DBConnectionFactory.Create(Databases.PosDb))
            {
                foreach (DataRow row in conn.GetDataTable(sql + " ORDER BY uId", parameters.ToArray()).Rows)
                {
                    decimal stock = row["stock"] == DBNull.Value ? 0m : Convert.ToDecimal(row["stock"]);
                    decimal price = row["sellPrice"] == DBNull.Value ? 0m : Convert.ToDecimal(row["sellPrice"]);
                    sheet.items.Add(new StockTakingItem
                    {
                        ProductUid = Convert.ToInt64(row["uId"]),
                        Name = Convert.ToString(row["name"]),
                        Barcode = Convert.ToString(row["barcode"]),
                        Attribute6 = Convert.ToString(row["attribute6"]),
                        CategoryUid = row["categoryUId"] == DBNull.Value ? 0 : Convert.ToInt64(row["categoryUId"]),
                        ProductStock = stock,
                        ProductSellPrice = price,
                        Stock = stock,
                        SellPrice = price,
                        NewStock = stock,
                    });
                }
            }
            return sheet;
        }

        private readonly HashSet<long> counted = new HashSet<long>();

        /// <summary>
        /// The products of the sheet in their order.
        /// </summary>
        internal IEnumerable<StockTakingItem> Items { get { return items; } }

        /// <summary>
        /// Forgets every count: each product is uncounted again with its stock before the count.
        /// </summary>
        public void ClearCounts()
        {
            foreach (var item in items)
            {
                item.NewStock = item.ProductStock;
            }
            counted.Clear();
        }

        public int CountedNumber { get { return counted.Count; } }

        public int UncountedNumber { get { return items.Count - counted.Count; } }

        /// <summary>
        /// Sets the counted stock of a product; false when the product is not on the sheet or the
        /// count is negative.
        /// </summary>
        public bool Count(long productUid, decimal newStock)
        {
            var item = items.FirstOrDefault(o => o.ProductUid == productUid);
            if (item == null || newStock < 0)
            {
                return false;
            }
            item.NewStock = newStock;
            counted.Add(productUid);
            return true;
        }

        public bool IsCounted(long productUid)
        {
            return counted.Contains(productUid);
        }

        public decimal GetOldStock(long productUid)
        {
            return Find(productUid).ProductStock;
        }

        public decimal GetNewStock(long productUid)
        {
            return Find(productUid).NewStock;
        }

        /// <summary>
        /// Counted less the stock before the count (negative: stock is missing).
        /// </summary>
        public decimal GetDifferenceStock(long productUid)
        {
            var item = Find(productUid);
            return item.NewStock - item.ProductStock;
        }

        /// <summary>
        /// The difference valued at the selling price.
        /// </summary>
        public decimal GetDifferenceAmount(long productUid)
        {
            return Math.Round(GetDifferenceStock(productUid) * Find(productUid).ProductSellPrice, 2, MidpointRounding.AwayFromZero);
        }

        public decimal TotalDifferenceAmount
        {
            get { return items.Where(o => counted.Contains(o.ProductUid)).Sum(o => GetDifferenceAmount(o.ProductUid)); }
        }

        private StockTakingItem Find(long productUid)
        {
            var item = items.FirstOrDefault(o => o.ProductUid == productUid);
            if (item == null)
            {
                throw new ArgumentException("product not on the stock-taking sheet: " + productUid);
            }
            return item;
        }

        /// <summary>
        /// Saves the counted products (product, unit, counted stock) and the count's start and last-save
        /// times as the stock-taking business cache.
        /// </summary>
        public bool SaveCache()
        {
            var rows = items.Where(o => counted.Contains(o.ProductUid))
                .Select(o => new Dictionary<string, object> { { "ProductUid", o.ProductUid }, { "UnitUid", o.UnitUid }, { "NewStock", o.NewStock }, { "RepeatUid", o.RepeatUid } })
                .ToList();
            var state = new Dictionary<string, object>
            {
                { "TakingStartDateTime", TakingStartDateTime },
                { "TakingEndDateTime", DateTime.Now },
            };
            return ObjectsContainer.GetObject<IBusinessCacheRepository>(false).AddCache(new BusinessDataCache
            {
                CacheType = BusinessDataCacheType.StockTaking,
                CacheUid = 0L,
                DataJson = JsonHelper.ToJson(rows),
                StateJson = JsonHelper.ToJson(state),
            });
        }

        /// <summary>
        /// A saved count resumed: the sheet of the products again, with the saved counts and start time
        /// (null when no count is saved).
        /// </summary>
        public static StockTakingSheet LoadCache()
        {
            var cache = ObjectsContainer.GetObject<IBusinessCacheRepository>(false).GetCacheByUid(BusinessDataCacheType.StockTaking, 0L);
            if (cache == null || string.IsNullOrEmpty(cache.DataJson))
            {
                return null;
            }
            var sheet = Load();
            var state = JsonHelper.ToObject<Dictionary<string, object>>(cache.StateJson);
            object start;
            if (state != null && state.TryGetValue("TakingStartDateTime", out start))
            {
                sheet.TakingStartDateTime = Convert.ToDateTime(start);
            }
            foreach (var row in JsonHelper.ToObject<List<Dictionary<string, object>>>(cache.DataJson) ?? new List<Dictionary<string, object>>())
            {
                sheet.Count(Convert.ToInt64(row["ProductUid"]), Convert.ToDecimal(row["NewStock"]));
            }
            return sheet;
        }
    }
}
