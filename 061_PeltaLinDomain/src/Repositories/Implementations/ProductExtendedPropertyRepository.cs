/*
 * Answers price questions about products: whether a price change takes effect at once, whether a
 * product is left out of whole-order discounts, and what its timed-pricing data is. The first two
 * come from a per-product flag value. That value is built from the product's priceChanging
 * attributes and kept in a static dictionary shared by all instances. RefreshCache empties the
 * dictionary when product attributes are synced, so the flags are rebuilt on next use.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System.Collections.Concurrent;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductExtendedPropertyRepository : IProductExtendedPropertyRepository, ICacheable
    {
        /// <summary>
        /// Resolved once, when the type is first used, and shared by all instances.
        /// </summary>
        private static IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
        /// <summary>
        /// 用于记录商品是用固定时间计价还是正常计价的字典
        /// {productUid,price_mode}
        /// </summary>
        private static readonly ConcurrentDictionary<long, ProductPriceChangeMode> productPriceModes = new ConcurrentDictionary<long, ProductPriceChangeMode>();



        /// <summary>
        /// 获取商品调价方案
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        private ProductPriceChangeMode GetPriceChangeMode(long productUId)
        {
            ProductPriceChangeMode priceChangeMode;
            // On a miss the attributes are read and the result is stored; a hit skips the database
            // entirely.
            if (!productPriceModes.TryGetValue(productUId, out priceChangeMode))
            {
                var repository = ObjectsContainer.GetObject<IProductAttributeRepository>();
                var attributes = repository.GetProductAttributeValues(productUId, "priceChanging");
                // A product with neither attribute stays Normal.
                priceChangeMode = ProductPriceChangeMode.Normal;
                foreach (var att in attributes)
                {
                    if (att.attributeName == "isCurrent")//调价生效
                    {
                        // The first matching attribute replaces Normal and later ones are OR-ed
                        // in. A product with both attributes therefore ends as IsCurrent |
                        // DisableEntireDiscount.
                        if (priceChangeMode == ProductPriceChangeMode.Normal)
                        {
                            priceChangeMode = ProductPriceChangeMode.IsCurrent;
                        }
                        else
                        {
                            priceChangeMode |= ProductPriceChangeMode.IsCurrent;
                        }
                    }
                    else if (att.attributeName == "disableEntireDiscount")//不参与整单折扣
                    {
                        if (priceChangeMode == ProductPriceChangeMode.Normal)
                        {
                            priceChangeMode = ProductPriceChangeMode.DisableEntireDiscount;
                        }
                        else
                        {
                            priceChangeMode |= ProductPriceChangeMode.DisableEntireDiscount;
                        }
                    }
                }
                // Cached even when the result is Normal, so products without attributes are not
                // queried again until the next refresh.
                productPriceModes[productUId] = priceChangeMode;
            }
            return priceChangeMode;
        }
        /// <summary>
        /// 判断调价方案是否立即生效
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public bool GetPriceChangeModeIsCurrent(long productUId)
        {
            var mode = this.GetPriceChangeMode(productUId);
            // Tests only the IsCurrent bit, so the result is true whether or not
            // DisableEntireDiscount is also set.
            if ((mode & ProductPriceChangeMode.IsCurrent) == ProductPriceChangeMode.IsCurrent)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断该商品是否在整单折扣中不生效
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public bool GetPriceChangeModeIsDisable(long productUId)
        {
            var mode = this.GetPriceChangeMode(productUId);
            if ((mode & ProductPriceChangeMode.DisableEntireDiscount) == ProductPriceChangeMode.DisableEntireDiscount)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取商品固定时间价格
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public V_TimingProduct GetTimingProduct(long productUId)
        {
            var timingProduct = productRepository.GetProductCommonAttributeByProductUId(productUId);
            // Only IsTiming equal to 1 counts as timed. A missing product, a null flag or any
            // other value returns null.
            if (timingProduct == null || timingProduct.IsTiming != 1) return null;
            // After the check above, GetValueOrDefault always yields 1 here.
            return new V_TimingProduct(timingProduct.IsTiming.GetValueOrDefault()
            , timingProduct.MinutesForSalePrice, timingProduct.AtLeastMinutes, timingProduct.AtLeastAmount
            , timingProduct.MinutesForFree, timingProduct.SellPrice);
        }

        public void RefreshCache(string syncEntityName)
        {
            // Only syncs of product attributes or their mappings clear the cache; other entity
            // names leave it as it is.
            if (syncEntityName == "SyncProductAttribute" || syncEntityName == "SyncProductAttributeMapping")
            {
                productPriceModes.Clear();
            }
        }
    }
}
