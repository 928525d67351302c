/*
 * Sums requested quantities per product UID and records which source products led to each demand.
 * When a demanded product runs short, the caller can then report those sources instead. AddDemand
 * must fill the maps before AddLowStockProductsByDemand reads them, and results gather in
 * LowStockProducts with no duplicate uId. ErrorMessage starts empty and none of these methods set
 * it.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public class InventoryDemandContext
    {
        public Dictionary<long, decimal> DemandByProduct { get; set; }
        // productUId -> Product 原始商品引用映射
        public Dictionary<long, Product> ProductMap { get; set; }
        // demandProductUid -> (sourceProductUid -> Product) 需求商品引用的源商品引用映射
        public Dictionary<long, Dictionary<long, Product>> SourceProductsByDemand { get; set; }
        public List<Product> LowStockProducts { get; set; }
        public string ErrorMessage { get; set; }

        public InventoryDemandContext()
        {
            DemandByProduct = new Dictionary<long, decimal>();
            ProductMap = new Dictionary<long, Product>();
            SourceProductsByDemand = new Dictionary<long, Dictionary<long, Product>>();
            LowStockProducts = new List<Product>();
            ErrorMessage = string.Empty;
        }

        public void AddDemand(Product product, decimal quantity, Product sourceProduct = null)
        {
            // Null products and zero or negative quantities are ignored, so a total only grows.
            if (product == null || quantity <= 0m)
            {
                return;
            }

            if (!ProductMap.ContainsKey(product.uId))
            {
                // The first Product instance seen for a UID is kept; later instances with the same
                // uId do not replace it.
                ProductMap[product.uId] = product;
            }

            if (!DemandByProduct.ContainsKey(product.uId))
            {
                DemandByProduct[product.uId] = 0m;
            }

            // Example: adding 2 and then 1.5 for the same product leaves a total of 3.5.
            DemandByProduct[product.uId] += quantity;

            if (sourceProduct == null)
            {
                return;
            }

            Dictionary<long, Product> sourceMap;
            if (!SourceProductsByDemand.TryGetValue(product.uId, out sourceMap))
            {
                sourceMap = new Dictionary<long, Product>();
                SourceProductsByDemand[product.uId] = sourceMap;
            }

            if (!sourceMap.ContainsKey(sourceProduct.uId))
            {
                sourceMap[sourceProduct.uId] = sourceProduct;
            }
        }

        public void AddLowStockProduct(Product product)
        {
            if (product == null)
            {
                return;
            }

            if (LowStockProducts.Exists(T => T.uId == product.uId))
            {
                return;
            }

            LowStockProducts.Add(product);
        }

        public void AddLowStockProductsByDemand(long demandProductUid)
        {
            Dictionary<long, Product> sourceMap;
            // When sources were recorded, they are reported in place of the demanded product
            // itself. For example, demand for product 7 that came from sources 3 and 5 adds 3 and
            // 5, not 7.
            if (SourceProductsByDemand.TryGetValue(demandProductUid, out sourceMap) && sourceMap.Count > 0)
            {
                foreach (Product sourceProduct in sourceMap.Values)
                {
                    AddLowStockProduct(sourceProduct);
                }

                return;
            }

            Product product;
            if (ProductMap.TryGetValue(demandProductUid, out product))
            {
                AddLowStockProduct(product);
            }
        }
    }
}
