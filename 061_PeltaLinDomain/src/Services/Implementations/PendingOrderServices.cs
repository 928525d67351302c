/*
 * Turns stored pending-order items into ticket items. The list method loads all referenced
 * products and unit exchanges in one call each, maps every item through the single-item method,
 * then fills in auxiliary unit names. The single-item method builds a product from the item's own
 * fields when none is passed. It copies prices and discounts, deserializes JSON columns, and
 * converts AdditionalInfo to the extended type by a JSON round trip. It attaches package, coupon,
 * hot-pot and auxiliary-unit data only when the item carries them.
 */
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class PendingOrderServices : IPendingOrderServices
    {
        public List<V_TicketItem> ConvertPendingOrderItemToVTicketItem(List<PendingOrderItem> items)
        {
            // A null or empty list returns an empty list without touching any repository.
            if (items == null || items.Count == 0)
                return new List<V_TicketItem>();
            List<V_TicketItem> returnItems = new List<V_TicketItem>();
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
            // Products are fetched once for all items and matched per item by uid. An item with no
            // match is passed a null product and gets one built for it.
            IEnumerable<Product> productsByUids = productRepository.GetSimpleProductListByUids(items.Select(t => t.ProductUid));

            IProductUnitExchangeRepository productUnitExchangeRepository = ObjectsContainer.GetObject<IProductUnitExchangeRepository>(false);
            IEnumerable<ProductUnitExchange> productUnitExchanges = productUnitExchangeRepository.GetProductUnitExchanges(items.Select(t => t.ProductUid).ToArray());

            foreach (PendingOrderItem item in items)
            {
                V_TicketItem posItem = ConvertPendingOrderItemToVTicketItem(item, productsByUids.FirstOrDefault(T => T.uId == item.ProductUid));
                if (posItem?.AuxiliaryUnitQuantity != null)
                {
                    // The exchange is looked up by unit uid alone, and when none matches the unit
                    // name is set to null. Only this list method fills the name; the single-item
                    // method leaves it unset.
                    ProductUnitExchange productUnitExchange = productUnitExchanges.FirstOrDefault(o => o.ProductUnitUId == posItem.AuxiliaryUnitQuantity.auxiliaryProductUnitUid);
                    posItem.AuxiliaryUnitQuantity.auxiliaryProductUnit = productUnitExchange?.ProductUnitName;
                }
                returnItems.Add(posItem);
            }

            return returnItems;
        }

        public V_TicketItem ConvertPendingOrderItemToVTicketItem(PendingOrderItem item, Product product)
        {
            // With no product, the item's uid picks what is built: the seat-fee uid, the
            // service-fee uid, or anything else as a product without a barcode.
            if (product == null)
            {
                if (item.ProductUid == 999912388869479999L)//座费
                {
                    // The seat fee is priced from SystemPrice, and the item's name, when present,
                    // replaces the built name.
                    product = Product.BuildSeatFee(item.SystemPrice, 0);
                    if (!string.IsNullOrEmpty(item.ProductName))
                        product.name = item.ProductName;
                }
                else if (item.ProductUid == 88881238886947888L)//初始化服务费产品
                {
                    product = Product.BuildServiceFee(item.SystemPrice);
                }
                else //无码商品需生成一个商品传递信息
                {
                    IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>(false);
                    // The fallbacks are: uid 0 becomes 9998, an empty barcode becomes
                    // "NullCodeProduct" and an empty name becomes the class default. Buy, sell and
                    // customer price all take SellPrice, and whether the product earns points
                    // comes from the user options.
                    product = new Product()
                    {
                        uId = item.ProductUid == 0 ? 9998L : item.ProductUid,
                        barcode = string.IsNullOrEmpty(item.Barcode) ? "NullCodeProduct" : item.Barcode,
                        name = string.IsNullOrEmpty(item.ProductName) ? Product.NULL_BARCODE_PRODUCT_NAME : item.ProductName,
                        IsNotBarcodeProduct = true,
                        NotBarcodeProductType = (byte)NotBarcodeProductType.NormalProduct,
                        buyPrice = item.SellPrice,
                        sellPrice = item.SellPrice,
                        customerPrice = item.SellPrice,
                        isPoint = userOptionRepository.Get().GetNotBarcodeProductPoint()
                    };
                }
            }

            // AdditionalPrice and DiscountedAdditionalPrice are per unit, so the attribute
            // subtotals are divided by quantity, with zero treated as 1. For example, a subtotal
            // of 6 over quantity 3 gives 2. A quantity of 0 keeps the whole subtotal.
            V_TicketItem posItem = new V_TicketItem()
            {
                ProductUId = item.ProductUid,
                Name = item.ProductName,
                Remark = item.Remark,
                Quantity = item.Quantity,
                Price = item.SellPrice,
                DiscountedAdditionalPrice = item.DiscountedProductAttributeSubtotal / (item.Quantity == 0 ? 1 : item.Quantity),
                AdditionalPrice = item.ProductAttributeSubtotal / (item.Quantity == 0 ? 1 : item.Quantity),
                PromotionalPrice = item.PromotionalPrice,
                CustomerDiscount = item.CustomerDiscount,
                ManualDiscount = item.ManualDiscount,
                ManualPrice = item.ManualPrice,
                ManualAmount = item.ManualAmount,
                Discount = item.PromotionDiscount,
                BelongHangOrderUId = item.PendingOrderUid,
                BelongHangOrderItemUId = item.Uid,
                Tags = GetAttributes(item.ProductAttributes?.ToList()),
                BelongProduct = product,
                DiscountDetails = item.DiscountDetails.ToObject<List<TicketItemDiscountDetail>>(),
                GuiderList = item.Guiders.ToObject<List<SaleGuider>>(),
                SellPriceWithoutTax = item.SellPriceWithoutTax,
                TaxFee = item.TaxFee,
                GroupUId = item.PromotionComboGroupUid,
                OrderBatch = item.OrderBatch,
                OrderBatchUid = item.OrderBatchUid,
                GiveReason = item.GiveReason,
                HistoryQuantity = item.HistoryQuantity,
                DishesStatus = item.DishesStatus,
                AdditionalInfo = PeltaLin.Core.Json.JsonHelper.ToJson(item.AdditionalInfo).ToObject<PendingOrderItemAdditionalInfoExt>(),
                IsWaitWeigh = item.IsWaitWeigh,
                CashierUid = item.OrderBatch?.CashierUid,
                DisableDiscount = item.AdditionalInfo?.DisableDiscount ?? false
            };

            // PromotionalMoney is set only for a positive SubTotal; zero or negative leaves it at
            // its default.
            if (item.SubTotal > 0)
                posItem.PromotionalMoney = item.SubTotal;
            // For the service-fee item, the selling price is replaced by the promotional price.
            if (posItem.ProductUId == 88881238886947888)
                posItem.Price = posItem.PromotionalPrice;
            // A non-empty combo batch number marks the item as part of a combo package, and Qty
            // and ExpectQty both start from the combo quantity. The number must parse as Int64,
            // since Convert.ToInt64 throws on any other text.
            if (!string.IsNullOrEmpty(item.PromotionComboGroupBatchNo))
            {
                posItem.Package = new TicketItemPackage
                {
                    PromotionComboGroupUId = item.PromotionComboGroupUid,
                    Qty = item.PromotionComboGroupQuantity,
                    ExpectQty = item.PromotionComboGroupQuantity,
                    Name = item.PromotionComboGroupName,
                    SellPrice = item.PromotionComboGroupSellPrice,
                    Id = item.PromotionComboGroupRuleUid,
                    Uid = item.PromotionComboGroupBatchNo,
                    Price = item.PromotionComboGroupSystemPrice,
                    GroupBatchUId = Convert.ToInt64(item.PromotionComboGroupBatchNo),
                    TicketItemPackageExtend = new TicketItemPackageExtend
                    {
                        HistoryQuantity = item.PromotionComboGroupHistoryQuantity
                    },
                    AppliedCustomerPassProductUid = item.CustomerPassProductUid
                };
                // The item carries the same batch uid as its package, but a standard package
                // further down overwrites it.
                posItem.GroupBatchUId = Convert.ToInt64(item.PromotionComboGroupBatchNo);

                // For a combo item the third-party coupon goes on the package, otherwise on the
                // item. ToJson followed by ToObject converts the stored coupon into
                // ThirdCouponInfo by matching JSON names.
                if (item.AdditionalInfo != null && item.AdditionalInfo.UseCouponInfo != null && item.AdditionalInfo.UseCouponInfo.PackageUseThirdCoupon != null)
                {
                    var thirdCouponJson = item.AdditionalInfo.UseCouponInfo.PackageUseThirdCoupon.ToJson();
                    posItem.Package.ThirdCouponInfo = thirdCouponJson.ToObject<ThirdCouponInfo>();
                }

            }
            else
            {
                if (item.AdditionalInfo != null && item.AdditionalInfo.UseCouponInfo != null && item.AdditionalInfo.UseCouponInfo.UseThirdCoupon != null)
                {
                    var thirdCouponJson = item.AdditionalInfo.UseCouponInfo.UseThirdCoupon.ToJson();
                    posItem.UseThirdCoupon = thirdCouponJson.ToObject<ThirdCouponInfo>();
                }
            }
            //自助点餐附加的参数
            if (item.IsHotpotBaseProduct == true)
            {
                // Hot-pot data is attached only when the flag is true; null and false add nothing.
                posItem.SelfServiceOrderExtData = new SelfServiceOrderExtData()
                {
                    isHotpotBaseProduct = true,
                    hotpotType = item.HotpotType
                };
            }
            // The item counts as given away when any discount detail has type ITEM_MANUAL_GIFT; a
            // null list gives false.
            posItem.IsGive = posItem.DiscountDetails?.Any(o => o.discountType == "ITEM_MANUAL_GIFT") == true;

            // The standard package is stored as JSON, and its GroupBatchUId takes precedence over
            // one set from a combo batch number.
            if (!string.IsNullOrWhiteSpace(item.StandardPackage))
            {
                posItem.StandardPackage = item.StandardPackage.ToObject<TicketItemStandardPackage>();
                posItem.GroupBatchUId = posItem.StandardPackage.GroupBatchUId;
            }

            // Only positive uids are copied, so zero leaves the ticket item's own default.
            if (item.CustomerPassProductUid > 0)
            {
                posItem.AppliedCustomerPassProductUid = item.CustomerPassProductUid;
            }

            if (item.AuxiliaryProductUnitUid > 0)
            {
                // Only a positive unit uid creates the auxiliary quantity, and a null quantity
                // becomes 0.
                posItem.AuxiliaryUnitQuantity = new AuxiliaryUnitQuantity
                {
                    auxiliaryQuantity = item.AuxiliaryQuantity ?? 0,
                    auxiliaryProductUnitUid = item.AuxiliaryProductUnitUid
                };
            }
            return posItem;
        }

        /// <summary>
        /// Returns new attribute objects carrying the listed fields, so changes on the ticket item
        /// don't reach the pending item's attributes. A null or empty input gives null, not an
        /// empty list.
        /// </summary>
        private List<Objects.ProductAttribute> GetAttributes(List<Objects.ProductAttribute> attributes)
        {
            if (attributes == null || attributes.Count == 0) return null;

            List<Objects.ProductAttribute> attributesExtend = new List<Objects.ProductAttribute>();
            foreach (Objects.ProductAttribute attribute in attributes)
            {
                attributesExtend.Add(new Objects.ProductAttribute
                {
                    uid = attribute.uid,
                    attributeGroup = attribute.attributeGroup,
                    attributeName = attribute.attributeName,
                    attributeValue = attribute.attributeValue,
                    packageUid = attribute.packageUid,
                    sortValue = attribute.sortValue,
                    enjoyDiscount = attribute.enjoyDiscount,
                    discountPrice = attribute.discountPrice,
                    discountMoney = attribute.discountMoney,
                    AttributeSortOrder = attribute.AttributeSortOrder,
                    PackageSortOrder = attribute.PackageSortOrder,
                    quantity = attribute.quantity,
                    fixedPrice = attribute.fixedPrice,
                    minSellQuantity = attribute.minSellQuantity
                });
            }

            return attributesExtend;
        }
    }
}
