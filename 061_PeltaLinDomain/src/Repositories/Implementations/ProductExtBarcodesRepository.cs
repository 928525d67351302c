/*
 * Keeps one entry for each product, holding its list of extra barcodes, in a static list shared by
 * all instances. SetProductExtBarcodesCache reads productextbarcodes sorted by productUid and
 * groups consecutive rows for the same product into one ProductExtBarcode.
 * GetProductExtBarcodeByProductUId calls it first, so the list is built on first use, and then
 * searches it by product uid. RefreshCache sets the list to null so that the next lookup rebuilds
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PeltaLin.Domain.Objects;
using System.Transactions;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductExtBarcodesRepository : IProductExtBarcodesRepository, ICacheable
    {
        /// <summary>
        /// Null means the list is not loaded. It also stays null after a failed load, so every
        /// lookup runs the query again.
        /// </summary>
        private static IEnumerable<ProductExtBarcode> ProductExtBarcodesCache = null;

        /// <summary>
        /// 根据商品uId获取条码
        /// </summary>
        public ProductExtBarcode GetProductExtBarcodeByProductUId(long productUId)
        {
            SetProductExtBarcodesCache();
            if (ProductExtBarcodesCache == null) return null;
            ProductExtBarcode productExtBarcode = null;
            ProductExtBarcodesCache.TryGetValue(T => T.ProductUid == productUId, out productExtBarcode);
            return productExtBarcode;
        }

        private static object syncState = new object();

        public void SetProductExtBarcodesCache()
        {
            string query = "SELECT * FROM productextbarcodes order by productUid";
            try
            {
                // The early return is not repeated inside the lock, so callers that arrive
                // together before the first load each run the query, and the last assignment wins.
                if (ProductExtBarcodesCache != null) return;
                lock (syncState)
                {
                    DataTable dt = null;
                    using (var connection = DBConnectionFactory.Create(Databases.SYSTEM))
                    {
                        dt = connection.GetDataTable(query);
                    }
                    var productExtBarcodeList = new List<ProductExtBarcode>();
                    ProductExtBarcode productExtBarcodeTemp = null;
                    // productUidTemp starts at 0 to mean that no group is open yet. If the first
                    // rows have productUid 0, they match this value, open no group and are skipped
                    // by the null-conditional add.
                    var productUidTemp = 0L;
                    var productUid = 0L;

                    foreach (DataRow row in dt.Rows)
                    {
                        productUid = row.GetValue("productUid", 0L);
                        // Rows arrive sorted by uid, so a change of uid closes the previous group.
                        // For example, uids 5, 5, 7 give one entry for 5 with two barcodes, then
                        // one entry for 7.
                        if (productUidTemp != productUid)
                        {
                            if (productUidTemp != 0)
                            {
                                productExtBarcodeList.Add(productExtBarcodeTemp);
                            }
                            productExtBarcodeTemp = new ProductExtBarcode();
                            productExtBarcodeTemp.ProductUid = productUid;
                            productExtBarcodeTemp.ExtBarcodes = new List<string>();
                            productUidTemp = productUid;
                        }
                        productExtBarcodeTemp?.ExtBarcodes?.Add(row.GetValue<string>("extBarcode"));

                    }
                    // The last group is added here because no later change of uid closes it.
                    if (productUidTemp != 0)
                    {
                        productExtBarcodeList.Add(productExtBarcodeTemp);
                    }
                    // The list is assigned only after it is fully built, so readers never see a
                    // partly built list.
                    ProductExtBarcodesCache = productExtBarcodeList;
                    
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. The list stays null and the next call
                // tries again.
                LoggerFactory.GetLogger().ErrorAsync("获取商品扩展码时出错：" + ex.ToString());
            }
        }

        /// <summary>
        /// syncEntityName is ignored; clearing the reference forces a full reload on the next
        /// lookup.
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
            ProductExtBarcodesCache = null;
        }
    }
}
