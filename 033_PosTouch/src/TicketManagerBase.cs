/*
 * Maps the delivery values used by sales tickets and web orders to numeric dining-mode ids,
 * kitchen-ticket labels and display text. It also works out the resulting stock levels of
 * products, flavor ingredients, processed raw materials and bundle parts for a list of ticket
 * items, and calls the server for daily cashier and product-sales summaries. The dining-mode
 * helpers turn a text or numeric delivery value into a delivery type and pass it to
 * GetDiningModeForProduct. That method checks CaseProductItemService first and falls back to the
 * shared GlobalProperty.CURRENTCASEPRODUCTITEM table. GetStockCost converts the ticket's delivery
 * text with ConvertTextToDeliveryIdForNormalTicket and, for takeaway or delivery, gets
 * per-material quantities from AddAwaitCaseItem. All members are static and hold no state of their
 * own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin;
using PeltaLin.Domain.Repositories;
using PosTouch.DAL;
using Log = PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    /// <summary>
    /// 小票管理类
    /// </summary>
    internal class TicketManagerBase
    {
        /// <summary>
        /// 将传入的字符串转换为交易中使用的配送方式Id
        /// </summary>
        /// <param name="deliverValue">交易中使用的配送方式</param>
        /// <returns>
        ///	于WEB端上使用的配送方式Id
        ///	1：堂食
        ///	2：外带
        ///	3：外卖
        ///	4：团餐
        /// </returns>
        public static int ConvertTextToDeliveryIdForNormalTicket(string deliverValue)
        {
            // Stays 0 for any text not listed below, including null or an empty string, because no
            // case matches and there is no default branch.
            int deliveryId = 0;
            switch (deliverValue)
            {
                case "堂食":
                    deliveryId = 1;
                    break;
                // Two spellings fall through to the same id, so takeaway and packed both give 2;
                // likewise the two delivery spellings below both give 3.
                case "外带":
                case "打包":
                    deliveryId = 2;
                    break;
                case "外送":
                case "外卖":
                    deliveryId = 3;
                    break;
                case "团餐":
                    deliveryId = 4;
                    break;
            }
            return deliveryId;
        }

        /// <summary>
        /// 根据订单来源与配送方式获取厨房单类型名称
        /// </summary>
        /// <param name="isWebOrder">是否网单</param>
        /// <param name="orderSource">订单来源</param>
        /// <param name="deliverValue">交易中使用的配送方式</param>
        /// <returns>厨房单类型名称</returns>
        public static string ConvertKitchenOrderTypeForNormalTicket(bool isWebOrder, string orderSource, long deliverValue)
        {
            string sOrderSourceAlias = "";
            // Web orders are labelled by their source platform code, while POS orders are labelled
            // only by the numeric delivery value.
            if (isWebOrder)
            {
                // Each recognized platform code returns its localized platform name at once,
                // whatever the delivery value is.
                switch (orderSource)
                {
                    //外卖来源
                    case "MEITUAN_WAIMAI":
                        sOrderSourceAlias = "美团外卖".Localize();
                        return sOrderSourceAlias;
                    case "ELEME_WAIMAI":
                        sOrderSourceAlias = "饿了么".Localize();
                        return sOrderSourceAlias;
                    case "BAIDU_WAIMAI":
                        sOrderSourceAlias = "百度外卖".Localize();
                        return sOrderSourceAlias;
                    case "ELEBE_WAIMAI":
                        sOrderSourceAlias = "饿百".Localize();
                        return sOrderSourceAlias;
                    case "OBBEVAN_WAIMAI":
                        sOrderSourceAlias = "抖音外卖（随心团）".Localize();
                        return sOrderSourceAlias;
                    case "JDDJ_MIAOSONG":
                        sOrderSourceAlias = "京东秒送".Localize();
                        return sOrderSourceAlias;
                    case "OBBEVAN_HOUR":
                        sOrderSourceAlias = "抖音小时达".Localize();
                        return sOrderSourceAlias;
                    case "AOXIANG":
                        sOrderSourceAlias = "翱象".Localize();
                        return sOrderSourceAlias;
                    default:
                        //自营外卖
                        if (string.IsNullOrEmpty(orderSource) || orderSource.ToUpper().Contains("ZIYIN"))
                        {
                            if(deliverValue == 5 || deliverValue == 4)
                            {
                                sOrderSourceAlias = "网单外卖".Localize();
                            }
                            else if (deliverValue == 6)
                            {
                                sOrderSourceAlias = "网单堂食".Localize();
                            }
                            else if (deliverValue == 7)
                            {
                                sOrderSourceAlias = "网单自提".Localize();
                            }
                            else if (deliverValue == 8)
                            {
                                sOrderSourceAlias = "网单预约".Localize();
                            }
                            else
                            {
                                // Any other delivery value, such as 9, falls back to the
                                // self-pickup label, as 7 does.
                                sOrderSourceAlias = "网单自提".Localize();
                            }
                        }
                        else
                        {
                            // A non-empty source that is neither a listed platform nor
                            // self-operated is always labelled as self-pickup.
                            sOrderSourceAlias = "网单自提".Localize();
                        }
                        return sOrderSourceAlias;
                }
            }
            else
            {
                // Only values 1 to 4 get a POS label; any other value leaves the empty string,
                // which is what callers receive.
                switch (deliverValue)
                {
                    case 1:
                        sOrderSourceAlias = "POS堂食".Localize();
                        break;
                    case 2:
                        sOrderSourceAlias = "POS打包".Localize();
                        break;
                    case 3:
                        sOrderSourceAlias = "POS外卖".Localize();
                        break;
                    case 4:
                        sOrderSourceAlias = "POS团餐".Localize();
                        break;
                }
            }
            return sOrderSourceAlias;

        }

        /// <summary>
        /// 将传入的Int转换至交易中使用的配送方法类型
        /// </summary>
        /// <param name="deliverValue">将传入的Int转换至交易中使用的配送方法类型</param>
        /// <returns></returns>
        public static string ConvertValueToDeliveryForNormalTicket(long deliverValue)
        {
            // Covers the numeric delivery values 1 to 9 used on normal tickets; unknown values
            // return an empty string.
            string deliverText = "";
            switch (deliverValue)
            {
                case 1:
                    deliverText = "堂食";
                    break;
                case 2:
                    deliverText = "外带";
                    break;
                case 3:
                    deliverText = "外送";
                    break;
                case 4:
                    deliverText = "平台外卖";
                    break;
                case 5:
                    deliverText = "外卖网单";
                    break;
                case 6:
                    deliverText = "自助点餐";
                    break;
                case 7:
                    deliverText = "自提网单";
                    break;
                case 8:
                    deliverText = "预约网单";
                    break;
                case 9:
                    deliverText = "预约到店";
                    break;
            }
            return deliverText;
        }

        /// <summary>
        /// 将传入的Int转换至交易中使用的配送方法类型
        /// </summary>
        /// <param name="deliverValue">将传入的Int转换至交易中使用的配送方法类型</param>
        /// <returns></returns>
        public static string ConvertValueToDeliveryForWebOrder(int deliverValue)
        {
            // Web orders use their own numbering, starting at 0 for delivery, so this table
            // differs from the ticket table above.
            string deliverText = "";
            switch (deliverValue)
            {
                case 0:
                    deliverText = "配送";
                    break;
                case 1:
                    deliverText = "堂食";
                    break;
                case 2:
                    deliverText = "自提";
                    break;
                case 3:
                    deliverText = "预约";
                    break;
                case 4:
                    deliverText = "平台外卖";
                    break;
            }
            return deliverText;
        }


        public static string ConvertValueToDeliveryForWebOrderDisplay(SocketOrder order)
        {
            string deliverText = "";
            // The checks run in order of precedence: a self-pickup location wins over a shipping
            // template, then DeliveryType 2, then catering dine-in, and anything else is shown as
            // immediate delivery.
            if (order.selfTakelocationUid > 0)
            {
                deliverText = "网点自提";
            }
            else if (order.shippingtemplateUid > 0)
            {
                deliverText = "快递物流";
            }
            else if (order.DeliveryType == 2)
            {
                deliverText = "立即到店";
            }
            else if (PosClientContext.IndustryVersion == IndustryVersion.Catering && order.DeliveryType == 1)
            {
                deliverText = "堂食";
            }
            else
            {
                deliverText = "立即配送";
            }

            // A set delivery time replaces the label chosen above with the formatted time plus a
            // suffix; a reservation time is only used when there is no delivery time.
            if (order.DeliveryTime != null)
            {
                deliverText = order.FormatReservationOrDeliveryTime("yyyy-MM-dd HH:mm");
                // Only this application edition, combined with an openApi order source, shows the
                // delivered-by wording instead of the normal delivery suffix.
                if(PosClientContext.ApplicationEdition == "PC_POS_Special_DQ" && order?.OrderSource == "openApi")
                {
                    deliverText += "送达";
                }
                else
                {
                    deliverText += "配送";
                }
            }
            else if (order.ReservationTime != null)
            {
                // Reservation orders show the formatted time followed by the arrive-at-store
                // suffix.
                deliverText = order.FormatReservationOrDeliveryTime("yyyy-MM-dd HH:mm") + "到店";
            }

            return deliverText;
        }

        /// <summary>
        /// 将传入的Int转换至交易中使用的配送方法类型
        /// </summary>
        /// <param name="deliverValue">将传入的Int转换至交易中使用的配送方法类型</param>
        /// <returns></returns>
        public static int? GetDiningModeForWebOrder(int deliverValue, long productUid)
        {
            // Defaults to dine-in (1), so web value 3 (reservation) and unknown values are treated
            // as dine-in.
            int deliveryType = 1;
            switch (deliverValue)
            {
                // Web value 0 (delivery) and 4 (platform takeout) both map to the ticket delivery
                // type 3.
                case 0:
                case 4:
                    deliveryType = 3;//外卖
                    break;
                case 1:
                    deliveryType = 1;//堂食
                    break;
                case 2:
                    deliveryType = 2;//外带
                    break;
            }
            // The returned value can be null when the product has no usable dining-mode setting;
            // see GetDiningModeForProductByCurrentCaseProductItem.
            return GetDiningModeForProduct(productUid, deliveryType);
        }



        /// <summary>
        /// 将传入的Int转换至交易中使用的配送方法类型
        /// </summary>
        /// <param name="deliverValue">将传入的Int转换至交易中使用的配送方法类型</param>
        /// <returns></returns>
        public static int? GetDiningModeForTicket(string deliverValue, long productUid)
        {
            // Unknown or null text defaults to dine-in (1); the group-meal text has no case here,
            // so it also becomes 1.
            int deliveryType = 1;
            switch (deliverValue)
            {
                case "堂食":
                    deliveryType = 1;
                    break;
                case "外带":
                case "打包":
                    deliveryType = 2;
                    break;
                case "外送":
                case "外卖":
                    deliveryType = 3;
                    break;
            }
            return GetDiningModeForProduct(productUid, deliveryType);
        }

        /// <summary>
        /// 将传入的Int转换至交易中使用的配送方法类型
        /// </summary>
        /// <param name="deliveryId">将传入的Int转换至交易中使用的配送方法类型</param>
        /// <returns></returns>
        public static int? GetDiningModeForRefundTicket(int deliveryId, long productUid)
        {
            // A refund with no stored delivery id (0) is treated as dine-in before the product
            // lookup.
            if (deliveryId == 0)
            {
                deliveryId = 1;
            }
            return GetDiningModeForProduct(productUid, deliveryId);

        }


        /// <summary>
        /// 判断商品指定的用餐方式是否存在若存在则返回，不存在，再判断默认的
        /// </summary>
        /// <param name="productUid"></param>
        /// <param name="delivery"></param>
        /// <returns></returns>
        private static int? GetDiningModeForProduct(long productUid, int delivery)
        {
            // If the service has a processed-item entry for this product and delivery type, that
            // delivery type is returned unchanged.
            bool isExistDiningMode = CaseProductItemService.ExistsCaseProductItem(productUid, delivery);
            if (isExistDiningMode)
            {
                return delivery;
            }
            // Otherwise the answer comes from the in-memory table loaded into
            // GlobalProperty.CURRENTCASEPRODUCTITEM.
            return GetDiningModeForProductByCurrentCaseProductItem(productUid, delivery);
        }

        /// <summary>
        /// 判断商品指定的用餐方式是否存在若存在则返回，不存在，再判断默认的
        /// </summary>
        /// <param name="productUid"></param>
        /// <param name="delivery"></param>
        /// <returns></returns>
        private static int? GetDiningModeForProductByCurrentCaseProductItem(long productUid, int delivery)
        {
            // A missing table, a missing product key, or an empty item list all give null, meaning
            // no dining mode applies.
            if (GlobalProperty.CURRENTCASEPRODUCTITEM == null)
            {
                return null;
            }
            if (!GlobalProperty.CURRENTCASEPRODUCTITEM.ContainsKey(productUid))
            {
                return null;
            }
            List<CaseProductItem> caseProductItems = GlobalProperty.CURRENTCASEPRODUCTITEM[productUid];
            if (caseProductItems == null || caseProductItems.Count == 0)
            {
                return null;
            }
            // Only the first item is checked. A DiningMode of null or 0 means the product does not
            // split by dining mode, so the result is null.
            CaseProductItem tmp = caseProductItems.FirstOrDefault();
            if (tmp != null && (tmp.DiningMode == null || tmp.DiningMode == 0))
            {
                return null;
            }
            // In all other cases, including a null first item, the requested delivery value is
            // passed back.
            return delivery;
        }
        #region 获取需要扣减的原材料

        /// <summary>
        /// 获取交易项集合涉及的原材料扣减数量
        /// </summary>
        /// <param name="ticketItems">交易项集合</param>
        /// <param name="isRefund">退单</param>
        /// <param name="productUnitExchanges">单位换算</param>
        /// <param name="deliverValue">销售单配送方式</param>
        /// <param name="awaitCaseItems">存储由加工原材料产生的子级子工原材料</param>
        /// <returns>原材料扣减数量集合</returns>
        public static Dictionary<long, decimal> GetStockCost(List<TicketItem> ticketItems, bool isRefund, Dictionary<string, decimal> productUnitExchanges, string deliverValue, Dictionary<long, decimal> awaitCaseItems)
        {
            // Keys are product uids. Each value is the product's stock plus the summed deltas from
            // this ticket, not the delta alone.
            Dictionary<long, decimal> stockCost = new Dictionary<long, decimal>();

            // A null or empty item list returns an empty dictionary rather than null.
            if (ticketItems == null || ticketItems.Count == 0)
            {
                return stockCost;
            }

            // A null unit-exchange map is replaced with an empty one, so lookups below never need
            // a null check.
            if (productUnitExchanges == null)
            {
                productUnitExchanges = new Dictionary<string, decimal>();
            }

            //根据交易项集合中的出现的商品UID集合拿到商品列表
            IProductRepository pRepostory = ObjectsContainer.GetObject<IProductRepository>();
            IProductAttributeRepository pApRepository = ObjectsContainer.GetObject<IProductAttributeRepository>();

            // Only takeaway (2) and delivery (3) change how processed materials are looked up
            // further down.
            int deliveryId = ConvertTextToDeliveryIdForNormalTicket(deliverValue);
            // All products for the ticket are loaded in one query and matched per item below;
            // items whose product is not found are skipped.
            IEnumerable<Product> products = pRepostory.GetPoductListByUids(ticketItems.Select(T => T.ProductUId));

            foreach (TicketItem tI in ticketItems)
            {
                Product product = products.FirstOrDefault(T => T.uId == tI.ProductUId);
                if (product == null)
                {
                    continue;
                }

                // The item's flavor attributes are stored as JSON and parsed here; a null or empty
                // result skips flavor deduction.
                List<ProductAttribute> productAttributes = JsonHelper.ToObject<List<ProductAttribute>>(tI.ProductAttribute);

                #region 配料扣料
                if (productAttributes != null && productAttributes.Count > 0)
                {
                    foreach (ProductAttribute ap in productAttributes)
                    {
                        // Only the first flavor-product link for each attribute is used;
                        // attributes with no link are skipped.
                        FlavorProduct flavorProduct = pApRepository.GetFlavorProduct(ap.uid).FirstOrDefault();
                        if (flavorProduct == null)
                        {
                            continue;
                        }

                        // Unit-exchange keys have the form productUid-unitUid, and the same form
                        // is used for processed materials further down.
                        string currentUnitKey = flavorProduct.productUid + "-" + flavorProduct.productUnitUid;

                        decimal quntity = flavorProduct?.productQuantity ?? decimal.Zero;

                        if (productUnitExchanges.ContainsKey(currentUnitKey))
                        {
                            quntity *= productUnitExchanges[currentUnitKey];
                        }
                        // The factor is -1 for a sale and 0 for a refund. A sale of 3 items with a
                        // flavor quantity of 0.5 and exchange rate 2 gives -1 × 1 × 3 = -3; a
                        // refund gives 0.
                        decimal qty = ((decimal)((isRefund ? 0 : -1))) * quntity * tI.Quantity;
                        // A uid seen before only adds the delta. A new uid is seeded with the
                        // ingredient's current stock, and is left out if that product cannot be
                        // loaded.
                        if (stockCost.ContainsKey(flavorProduct.productUid))
                        {
                            stockCost[flavorProduct.productUid] += qty;
                        }
                        else
                        {
                            Product bomProdcuct = pRepostory.GetProductByUId(flavorProduct.productUid);
                            if (bomProdcuct != null)
                            {
                                stockCost.Add(flavorProduct.productUid, bomProdcuct.stock + qty);
                            }
                        }
                    }
                }
                #endregion

                #region 正常商品扣料

                // Non-processed items reduce their own stock by their quantity; processed items
                // (IsCaseProduct 1) reduce their raw materials in the else branch.
                if (tI.IsCaseProduct != 1)
                {
                    decimal qty = ((decimal)((isRefund ? 0 : -1))) * tI.Quantity;
                    if (stockCost.ContainsKey(tI.ProductUId))
                    {
                        stockCost[tI.ProductUId] += qty;
                    }
                    else
                    {
                        // For example, stock 10 and a sale of 2 give an entry of 8, and a second
                        // line of the same product adds -2 more to give 6.
                        stockCost.Add(tI.ProductUId, product.stock + qty);
                    }
                }
                #endregion

                #region 可加工扣料
                    else
                    {
                        //外带和外卖使用对应用餐方式的加工原材料
                        Dictionary<long, List<CaseProductItem>> currentCaseProductItem = GlobalProperty.CURRENTCASEPRODUCTITEM;
                        // For takeaway or delivery, the processed-item table for that dining mode
                        // replaces the shared table when it has entries. awaitCaseItems is then
                        // rebuilt from it for this item.
                        if (deliveryId == 2 || deliveryId == 3)
                        {
                            Dictionary<long, List<CaseProductItem>> localCaseProductItem = CaseProductItemService.GetCaseProductItemDict(deliveryId);
                            if (localCaseProductItem != null && localCaseProductItem.Count > 0)
                            {
                                currentCaseProductItem = localCaseProductItem;
                                awaitCaseItems = AddAwaitCaseItem(currentCaseProductItem, product.uId, tI.Quantity);
                            }
                        }

                        // Materials are deducted only when awaitCaseItems is not null and the
                        // chosen table lists this product.
                        if (awaitCaseItems != null && currentCaseProductItem.ContainsKey(product.uId))
                        {
                            List<long> caseIds = currentCaseProductItem[product.uId].Select(T => T.caseItemProductUid).ToList();
                            if (caseIds != null && caseIds.Count > 0)
                            {
                                foreach (Product caseProductItem in pRepostory.GetPoductListByUids(caseIds))
                                {
                                    if (awaitCaseItems.ContainsKey(caseProductItem.uId))
                                    {
                                        // The quantity taken from awaitCaseItems is positive, for
                                        // example 2 items × 0.5 per item = 1.
                                        decimal qty = awaitCaseItems[caseProductItem.uId];

                                        CaseProductItem cpd = currentCaseProductItem[product.uId].FirstOrDefault(T => T.caseItemProductUid == caseProductItem.uId);
                                        string unitKeyCase;
                                        decimal qunitty;
                                        if (cpd != null)
                                        {
                                            // When a unit-exchange rate exists for the material's
                                            // unit, the quantity is multiplied by it before it is
                                            // subtracted.
                                            unitKeyCase = caseProductItem.uId.ToString() + "-" + cpd.caseItemProductUnitUid;
                                            if (productUnitExchanges.ContainsKey(unitKeyCase))
                                            {
                                                qunitty = productUnitExchanges[unitKeyCase];
                                                qty *= qunitty;
                                            }
                                        }
                                        if (stockCost.ContainsKey(caseProductItem.uId))
                                        {
                                            // The entry is set, not added to, so it always holds
                                            // the material's stock minus this item's quantity,
                                            // replacing any earlier value for that uid.
                                            stockCost[caseProductItem.uId] = caseProductItem.stock - qty;
                                        }
                                        else
                                        {
                                            stockCost.Add(caseProductItem.uId, caseProductItem.stock - qty);
                                        }
                                    }
                                }
                            }
                        }
                }
                #endregion

                #region 商品扣料

                // Bundle products (attribute9 "1") drop their own entry and spread the sold
                // quantity over their parts.
                if (product.attribute9 == "1")
                {
                    stockCost.Remove(product.uId);

                    decimal cost = ((decimal)((isRefund ? 0 : -1))) * tI.Quantity;

                    //获取商品组成关系商品列表
                    Dictionary<long, decimal> brp = ProductService.GetCombProductSubStock(product.uId);
                    // The dictionary values act as weights; the sum is their total, and nothing is
                    // deducted when it is not positive.
                    decimal sum = decimal.Zero;
                    foreach (var item in brp)
                    {
                        sum += item.Value;
                    }

                    if (sum > decimal.Zero)
                    {
                        decimal removed = decimal.Zero;
                        decimal value = decimal.Zero;
                        long diffBundleAddPrductUid = 0;
                        foreach (var pair in brp)
                        {
                            // Each share is rounded to 2 decimals. With three equal weights, a
                            // cost of -2 gives 0.33 × -2 = -0.66 per part.
                            value = cost * Math.Round(pair.Value / sum, 2);

                            // A part seen before adds its share; a new part is seeded with its
                            // dictionary value plus the share.
                            stockCost[pair.Key] = stockCost.ContainsKey(pair.Key) ? stockCost[pair.Key] + value : value + pair.Value;

                            diffBundleAddPrductUid = pair.Key;
                            removed += value;
                        }

                        //按比例分摊后的差额计入最后一个组成商品
                        if (removed != cost)
                        {
                            // In the example, the removed total is -1.98, so the remaining -0.02
                            // is added to the last part visited.
                            stockCost[diffBundleAddPrductUid] += (cost - removed);
                        }
                    }
                }
                #endregion

                #region 按份销售扣料
                //按份销售新增类型3

                if (product.attribute9 == "3")
                {
                    // Sell-by-portion products (attribute9 "3") drop their own entry. Each part's
                    // array holds a seed value at index 0 and a per-unit quantity at index 1.
                    stockCost.Remove(product.uId);

                    var relatedParts = ProductService.GetCombProductSubStockSellPart(product.uId);

                    if (relatedParts != null)
                    {
                        foreach (var pair in relatedParts)
                        {
                            // Arrays shorter than 2 elements, or with a zero per-unit quantity,
                            // are skipped.
                            if (pair.Value.Length < 2 || pair.Value[1] == decimal.Zero)
                                continue;

                            decimal cost = decimal.Zero;
                            // A positive per-unit quantity scales with the item count, for example
                            // 2 items × 0.25 = -0.5 for a sale.
                            if (pair.Value[1] > decimal.Zero)
                            {
                                cost = ((decimal)((isRefund ? 0 : -1))) * tI.Quantity * pair.Value[1];
                            }
                            else if (pair.Value[1] < decimal.Zero)
                            {
                                //-1的话，实时获取需要加料的商品信息中的数量
                                if ((tI.RealProduct != null)
                                    && (pair.Key == tI.RealProduct.productUid)
                                    )
                                {
                                    // A negative per-unit quantity takes the quantity from the
                                    // item's RealProduct, but only when that product is this part.
                                    cost = ((decimal)((isRefund ? 0 : -1))) * tI.RealProduct.quantity;
                                }
                            }
                            // A cost of zero is logged and leaves the dictionary untouched. On a
                            // refund the factor is always 0, so every part lands here.
                            if (cost == decimal.Zero)
                            {
                                Log.LoggerFactory.GetLogger().InfoFormatAsync("按份销售扣减失败;{0}", string.Join("&", pair.Value), product.uId);
                            }
                            else if (stockCost.ContainsKey(pair.Key))
                            {
                                stockCost[pair.Key] += cost;
                            }
                            else
                            {
                                // A new part is seeded with index 0 of its array plus the cost.
                                stockCost.Add(pair.Key, cost + (pair.Value[0]));
                            }
                        }
                    }
                }
                #endregion

                #region 商品组合重构网单退款BUG
                if (product.attribute9 == "5")
                {
                    stockCost.Remove(product.uId);

                    // For attribute9 "5" the product's own entry is always removed, but its parts
                    // are only deducted on a sale, never on a refund.
                    if (!isRefund)
                    {
                        var relatedParts = ProductService.GetCaseProductSubStock(product.uId);

                        if (relatedParts != null)
                        {
                            foreach (var pair in relatedParts)
                            {
                                if (pair.Value.Length < 2 || pair.Value[1] == decimal.Zero)
                                    continue;

                                decimal cost = decimal.Zero;
                                if (pair.Value[1] > decimal.Zero)
                                {
                                    // Unlike the portion case, a negative per-unit quantity leaves
                                    // cost at 0, yet the part is still added to the result.
                                    cost = ((decimal)(-1)) * tI.Quantity * pair.Value[1];
                                }

                                if (stockCost.ContainsKey(pair.Key))
                                {
                                    stockCost[pair.Key] += cost;
                                }
                                else
                                {
                                    stockCost.Add(pair.Key, cost + (pair.Value[0]));
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            // The same dictionary collects entries from every item, so a uid shared by several
            // items or sections holds the combined result.
            return stockCost;
        }

        /// <summary>
        /// 生成原材料扣减数量重构方式
        /// </summary>
        /// <param name="caseProductitems">加工原材料商品数据字典</param>
        /// <param name="productUId">商品ID</param>
        /// <param name="addQty">加工商品数量</param>
        /// <returns>需要扣减的原材料数据</returns>
        private static Dictionary<long, decimal> AddAwaitCaseItem(Dictionary<long,List<CaseProductItem>> caseProductitems, long productUId, decimal addQty)
        {
            // Always returns a new dictionary, and it replaces whatever the caller passed as
            // awaitCaseItems.
            Dictionary<long, decimal> awaitCaseItems = new Dictionary<long, decimal>();
            if (caseProductitems == null || caseProductitems.Count == 0)
            {
                return awaitCaseItems;
            }
            // Zero or negative quantities, an empty table, or an unknown product all return an
            // empty dictionary.
            if (addQty <= decimal.Zero)
            {
                return awaitCaseItems;
            }
            if (!caseProductitems.ContainsKey(productUId))
            {
                return awaitCaseItems;
            }
            try
            {
                List<CaseProductItem> caseItems = caseProductitems[productUId];
                if (caseItems != null && caseItems.Count > 0)
                {
                    decimal qty = decimal.Zero;
                    long caseItemUID = 0;
                    foreach (CaseProductItem caseItem in caseItems)
                    {
                        // Materials with zero quantity are skipped. Repeated material uids are
                        // summed, for example 3 × 0.2 plus 3 × 0.1 gives 0.9.
                        if (caseItem.caseItemProductQuantity != decimal.Zero)
                        {
                            caseItemUID = caseItem.caseItemProductUid;
                            qty = addQty * caseItem.caseItemProductQuantity;
                            if (awaitCaseItems.ContainsKey(caseItemUID))
                            {
                                awaitCaseItems[caseItemUID] += qty;
                            }
                            else
                            {
                                awaitCaseItems.Add(caseItemUID, qty);
                            }
                        }
                    }
                }
                return awaitCaseItems;
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into an empty result, so the caller deducts
                // no raw materials for that item.
                Log.LoggerFactory.GetLogger().ErrorAsync("添加原材料失败", ex);
                return new Dictionary<long, decimal>();
            }

        }
        #endregion


        #region 预约单数据

        /// <summary>
        /// 清空交易的预约单数据
        /// </summary>
        /// <param name="vTicket"></param>
        public static void ClearTicketAppointmentData(V_Ticket vTicket)
        {
            // Resets every appointment field on the ticket; a null ticket is ignored.
            if (vTicket == null)
            {
                return;
            }
            vTicket.AppointmentPayments = null;
            vTicket.AppointmentTags = null;
            vTicket.AppointmentTicketUId = 0;
            vTicket.AppointmentUid = 0;
            vTicket.Deposit = null;
        }


        #endregion


        #region 获取日结信息与交接记录
        internal static SdkDailyCashiserSummaries GetSummaries(Owner user, DateTime? dtStart, DateTime? dtEnd)
        {
            // Posts the owner's account and password to fetch daily cashier summaries and parses
            // the JSON reply.
            string api = APIHelper.GetApiUrl("peltalin-api/api/auth/mobile/shop/dailycashiersummaries/get/");

            string postText = "";
            // The JSON body is built by hand, so account and password are escaped first. The date
            // range is only sent when both dates are given, in yyyy-MM-dd HH:mm:ss form.
            if (dtStart == null || dtEnd == null)
            {
                postText = string.Format("\"account\":\"{0}\",\"password\":\"{1}\"",
                                            StoreManager.JsonEscape(user.Account),
                                            StoreManager.JsonEscape(user.Password));
            }
            else
            {
                postText = string.Format("\"account\":\"{0}\",\"password\":\"{1}\",\"startDate\":\"{2}\",\"endDate\":\"{3}\"",
                                            StoreManager.JsonEscape(user.Account),
                                            StoreManager.JsonEscape(user.Password),
                                            dtStart.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                                            dtEnd.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            }


            // The hand-built fields are wrapped in braces here to form the JSON object.
            string jsonText = WebHelper.RequestUrl(api, "{" + postText + "}", 30000);

            SdkDailyCashiserSummaries value = jsonText.ToObject<SdkDailyCashiserSummaries>();

            return value;
        }


        internal static SDKProductOrderItemAmountDailySummaryReuslt GetProductOrderSummaries(Owner user, DateTime? dtStart, DateTime? dtEnd)
        {
            string api = APIHelper.GetApiUrl("peltalin-api2/pos/v1/productOrder/productOrderItemAmountDailySummary");

            // A missing start defaults to today at midnight, and a missing end to midnight
            // tomorrow, which covers the current day.
            var loginInfo = new
            {
                account = user.Account,
                password = user.Password,
                startTime = dtStart ?? DateTime.Now.Date,
                endTime = dtEnd ?? DateTime.Now.Date.AddDays(1)
            };

            // This endpoint takes a serialized object, unlike the hand-built body in GetSummaries.
            string postText = loginInfo.ToJson();

            string jsonText = WebHelper.RequestUrl(api, postText, 30000);

            SDKProductOrderItemAmountDailySummaryReuslt value = jsonText.ToObject<SDKProductOrderItemAmountDailySummaryReuslt>();

            return value;
        }

        internal static bool SaveGetSummaries(SdkSubmitDailyCashiserSummaries sumaries)
        {
            string api = APIHelper.GetApiUrl("peltalin-api/api/auth/mobile/shop/dailycashiersummaries/add/");

            string postText = sumaries.ToJson();

            string rtnValue = WebHelper.RequestUrl(api, postText, 30000);

            JsonResult result = rtnValue.ToObject<JsonResult>();

            // Success is true only when the reply status is success; any other status logs the
            // server message and returns false.
            bool ret = result.Status == Status.success;

            if (!ret)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync("提交订单请求API时出错：" + result.Message);
            }

            return ret;
        }

        internal static bool SaveGetSummariesNew(SdkSubmitDailyCashiserSummariesNew sumaries)
        {
            // Same flow as SaveGetSummaries but sent to the combined get-and-add endpoint.
            string api = APIHelper.GetApiUrl("peltalin-api/api/auth/mobile/shop/dailycashiersummaries/getAndAdd/");

            string postText = sumaries.ToJson();

            string rtnValue = WebHelper.RequestUrl(api, postText, 30000);

            JsonResult result = rtnValue.ToObject<JsonResult>();

            bool ret = result.Status == Status.success;

            if (!ret)
            {
                Log.LoggerFactory.GetLogger().ErrorAsync("提交订单请求API时出错：" + result.Message);
            }

            return ret;
        }
        #endregion

    }

}
