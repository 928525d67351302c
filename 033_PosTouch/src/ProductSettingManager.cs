/*
 * Caches per-product pricing lookups in static dictionaries and answers price-mode and
 * batch-ordering questions. Timing-product settings and the two promotion-discount caches are each
 * filled lazily, under their own lock, the first time a key is requested. Later calls return the
 * cached value until Clear empties the caches. Price-mode and batch checks query repositories on
 * every call without caching. The batch checks consult the MEAL_ORDER_ENABLE_BATCH setting before
 * reading any product data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// 商品设置管理类
    /// </summary>
    internal class ProductSettingManager
    {
        private static readonly Dictionary<long, decimal?> dicRewardPoint = new Dictionary<long, decimal?>();
        private static readonly Dictionary<long, bool> dicCanAppointed = new Dictionary<long, bool>();
        /// <summary>
        /// Keyed as "productUId_customerUId_categoryUId". Clear sets this to null, and
        /// GetTimingProduct recreates it under dicTimingProductLockObj on its next call.
        /// </summary>
        private static Dictionary<string, V_TimingProduct> dicTimingProduct = new Dictionary<string, V_TimingProduct>();
        /// <summary>
        /// Keyed by product UId alone. It holds the computed promotional price for the lookup made
        /// with promotion id 0; null values mean the service gave no price.
        /// </summary>
        private static Dictionary<long, decimal?> dicPromotionProductDiscount = new Dictionary<long, decimal?>();
        /// <summary>
        /// Keyed by the product UId and promotion UId joined as text, holding the computed
        /// promotional price for that pair.
        /// </summary>
        private static Dictionary<string, decimal?> dicPromotionUidProductDiscount = new Dictionary<string, decimal?>();

        /// <summary>
        /// Each lock object is paired with the dictionary in its name, and every read, add or reset
        /// of those dictionaries in this class happens inside the matching lock.
        /// </summary>
        public static readonly object dicTimingProductLockObj = new object();
        public static readonly object dicPromotionProductDiscountLockObj = new object();
        public static readonly object dicPromotionUidProductDiscountLockObj = new object();

        /// <summary>
        /// 清空集合数据
        /// </summary>
        internal static void Clear()
        {
            // The clearing runs on a background task, so Clear returns at once, and a lookup made
            // right after it can still see old entries until the task has run.
            Task.Factory.StartNew(() =>
            {
                dicRewardPoint.Clear();
                dicCanAppointed.Clear();
                lock (dicTimingProductLockObj)
                {
                    if (dicTimingProduct != null)
                    {
                        dicTimingProduct.Clear();
                        // The dictionary is dropped rather than only emptied; GetTimingProduct
                        // checks for null under the same lock and builds a new one.
                        dicTimingProduct = null;
                    }
                }
                lock (dicPromotionProductDiscountLockObj)
                {
                    dicPromotionProductDiscount.Clear();
                }
                lock (dicPromotionUidProductDiscountLockObj)
                {
                    dicPromotionUidProductDiscount.Clear();
                }
            });
        }

        /// <summary>
        /// 获取当前时价值
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        internal static bool GetIsCurr(long productUId)
        {
            var productExtendedPropertyRepository = InstanceFactory.Current.GetInstance<IProductExtendedPropertyRepository>();
            return productExtendedPropertyRepository.GetPriceChangeModeIsCurrent(productUId);
        }

        /// <summary>
        /// 获取"一旦修改时价，不能恢复到时价"
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        internal static bool GetIsDisable(long productUId)
        {
            var productExtendedPropertyRepository = InstanceFactory.Current.GetInstance<IProductExtendedPropertyRepository>();
            return productExtendedPropertyRepository.GetPriceChangeModeIsDisable(productUId);
        }

        /// <summary>
        /// 获取"一旦修改时价，不能恢复到时价"(依照基础参数设置，重新判断,由于自选菜按照等于时价判断没有做成基础参数，导致在读取菜谱tag的时候不生效)
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        internal static bool GetIsDisableForUserConfig(long productUId)
        {
            // Returns true only when the product's price-change mode is disable and the
            // IS_DISABLE_FOR_COMBO_MENU_ITEM_CANT_BACK setting is not "1"; when that setting is
            // "1" the result is false whatever the product says.
            var userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            var productExtendedPropertyRepository = InstanceFactory.Current.GetInstance<IProductExtendedPropertyRepository>();
            //一旦修改时价不能恢复(isDisable为真，再判断一旦操作就不能改的基础参数是否开启，开启取消剥离，关闭时真正剥离)
            return productExtendedPropertyRepository.GetPriceChangeModeIsDisable(productUId) && !userConfigRepository.EqualsValue(UserConfigKeys.IS_DISABLE_FOR_COMBO_MENU_ITEM_CANT_BACK, "1");
        }

        /// <summary>
        /// Returns the timing settings of a product for a customer, or null for a product that is
        /// not a timing product. The result is cached per product and customer, so later price
        /// changes are seen only after Clear.
        /// </summary>
        internal static V_TimingProduct GetTimingProduct(long productUId, Customer customer = null)
        {
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();

            // 获取商品信息
            var productCommonAttribute = productRepository.GetProductCommonAttributeByProductUId(productUId);
            // Non-timing products are rejected before the lock and are never cached, so each such
            // call reads the common attributes again.
            if (!productCommonAttribute.GetIsTimingProduct())
            {
                // ReSharper disable once RedundantJumpStatement
                return null;
            }
            lock (dicTimingProductLockObj)
            {
                if (dicTimingProduct == null)
                {
                    dicTimingProduct = new Dictionary<string, V_TimingProduct>();
                }
                // With no customer passed, the global current customer is used; with neither, both
                // customer parts of the key become 0.
                customer = customer ?? GlobalProperty.CURRENTCUSTOMER;
                // For example, product 100 with customer UId 7 in category 3 gives "100_7_3", and
                // no customer gives "100_0_0".
                string k = productUId + "_" + (customer?.UId ?? 0L) + "_" + (customer?.CustomerCategoryUId ?? 0L);
                if (!dicTimingProduct.ContainsKey(k))
                {
                    var product = productRepository.GetProductByUId(productUId);
                    // feeNumber is set only for a customer with UId above 0 whose product
                    // isCustomerDiscount differs from Enable: the customer-specific price number
                    // wins, else product.customerPrice. Otherwise it stays null and AtLeastAmount
                    // from the common attributes becomes the minimum amount.
                    decimal? feeNumber = null;
                    // 计算优先级
                    // 先判断客户
                    if (customer != null && customer.UId > 0 && product.isCustomerDiscount != (int)IsCustomerDiscountStatus.Enable)
                    {
                        // 先判断特价
                        // 有特价取特价
                        var tempFeeNumber = productRepository.GetProductCustomerPriceNumber(productUId, customer.CustomerCategoryUId, customer.UId);
                        feeNumber = tempFeeNumber.HasValue ? tempFeeNumber : product?.customerPrice;
                    }
                    // The stored key repeats the productUId_customerUId_categoryUId layout of k,
                    // taking the product UId from the common attributes.
                    var cusUId = (customer?.UId ?? 0L) + "_" + (customer?.CustomerCategoryUId ?? 0L);
                    if (!dicTimingProduct.ContainsKey(productCommonAttribute.ProductUId + "_" + cusUId))
                    {
                        // Arguments in order: timing flag, minutes per sale price, minimum
                        // minutes, minimum amount (customer price or AtLeastAmount), free minutes,
                        // and the product's sellPrice.
                        dicTimingProduct.Add(productCommonAttribute.ProductUId + "_" + cusUId, new V_TimingProduct(productCommonAttribute.IsTiming, productCommonAttribute.MinutesForSalePrice, productCommonAttribute.AtLeastMinutes, feeNumber ?? productCommonAttribute.AtLeastAmount, productCommonAttribute.MinutesForFree, product.sellPrice));
                    }
                }

                // Returns the entry stored under k, or null when nothing was stored under that
                // key.
                if (dicTimingProduct.ContainsKey(k))
                {
                    return dicTimingProduct[k];
                }
                return null;
            }
        }

        /// <summary>
        /// 商品特价折扣 只是计算 不保存
        /// 1.有促销主题取主题
        /// 2.无促销主题取菜谱方案
        /// </summary>
        /// <param name="productUId">商品ID</param>
        /// <returns>商品特价折扣</returns>
        internal static decimal? GetPromotionProductDiscountPrice(long productUId)
        {
            lock (dicPromotionProductDiscountLockObj)
            {
                if (!dicPromotionProductDiscount.ContainsKey(productUId))
                {
                    // Promotion id 0 is passed, so this cache ignores any specific promotion.
                    var discount = PromotionProductDiscountService.GetPromotionProductDiscountByProductUid(productUId, 0);
                    // When the service returns null, or the Discount text does not parse, nothing
                    // is cached, so the service is queried again on every later call and null is
                    // returned.
                    if (discount != null)
                    {
                        // DiscountType 2 stores the fixed DiscountPrice. Any other type treats
                        // Discount as a percentage of SellPrice: Discount 80 with SellPrice 25
                        // gives 80 × 25 / 100 = 20.
                        if (discount.DiscountType == 2)
                        {
                            dicPromotionProductDiscount.Add(productUId, discount.DiscountPrice);
                        }
                        else
                        {
                            if (decimal.TryParse(discount.Discount.ToString(), out decimal disPer))
                            {
                                dicPromotionProductDiscount.Add(productUId, disPer * discount.SellPrice / 100);
                            }
                        }
                    }
                }

                if (dicPromotionProductDiscount.ContainsKey(productUId))
                {
                    return dicPromotionProductDiscount[productUId];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 商品特价折扣 只是计算 不保存
        /// 1.有促销主题取主题
        /// 2.无促销主题取菜谱方案
        /// </summary>
        /// <param name="productUId">商品ID</param>
        /// <param name="promotionUid">优惠券ID</param>
        /// <returns>商品特价折扣</returns>
        internal static decimal? GetPromotionUidProductDiscountPrice(long productUId, long promotionUid)
        {
            lock (dicPromotionUidProductDiscountLockObj)
            {
                // The two ids are joined with no separator, e.g. product 12 and promotion 345 give
                // "12345".
                var uidCombine = productUId + promotionUid.ToString();
                if (!dicPromotionUidProductDiscount.ContainsKey(uidCombine))
                {
                    // Same computation as GetPromotionProductDiscountPrice, but passing the given
                    // promotion UId and caching per product and promotion pair.
                    var discount = PromotionProductDiscountService.GetPromotionProductDiscountByProductUid(productUId, promotionUid);
                    if (discount != null)
                    {
                        if (discount.DiscountType == 2)
                        {
                            dicPromotionUidProductDiscount.Add(uidCombine, discount.DiscountPrice);
                        }
                        else
                        {
                            if (decimal.TryParse(discount.Discount.ToString(), out decimal disPer))
                            {
                                dicPromotionUidProductDiscount.Add(uidCombine, disPer * discount.SellPrice / 100);
                            }
                        }
                    }
                }

                if (dicPromotionUidProductDiscount.ContainsKey(uidCombine))
                {
                    return dicPromotionUidProductDiscount[uidCombine];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取当前菜品是否支持批量点餐
        /// </summary>
        /// <param name="productUId">商品编号</param>
        internal static bool GetIsEnableBatch(long productUId)
        {
            bool isBatch = false;
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            // When batch ordering is switched off, the product's attributes are never read and the
            // result is false.
            if (userConfigRepository.EqualsValue(UserConfigKeys.MEAL_ORDER_ENABLE_BATCH, "1"))
            {
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                // 获取商品信息
                var productCommonAttribute = productRepository.GetProductCommonAttributeByProductUId(productUId);
                isBatch = productCommonAttribute.GetIsEnableBatch();
            }
            return isBatch;
        }

        /// <summary>
        /// 验证商品是否支持批量
        /// </summary>
        /// <param name="uids"></param>
        /// <returns></returns>
        internal static bool GetProductsBatchEnable(long[] uids)
        {
            // Returns true as soon as any product in the list has batch enabled. An empty array,
            // no matching product, or the setting switched off all give false.
            if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.MEAL_ORDER_ENABLE_BATCH, "1"))
            {
                IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
                foreach (var item in productRepository.GetProductCommonAttributeByProductUIds(uids))
                {
                    if (item.GetIsEnableBatch())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 是否启用批量点菜功能
        /// </summary>
        /// <returns></returns>
        internal static bool IsOpenProductBatch()
        {
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            return userConfigRepository.EqualsValue(UserConfigKeys.MEAL_ORDER_ENABLE_BATCH, "1");
        }

    }
}
