/*
 * Converts sale tickets in both directions between the stored form (Ticket with TicketItem rows)
 * and the checkout form (V_Ticket with V_TicketItem rows). TicketToV_Ticket rebuilds a checkout
 * ticket from a stored one: it resolves products in one batch and builds placeholder products for
 * known fee uids. It then reapplies order-level manual discounts, per-item manual settings and
 * used coupons from the ticket's JSON discount context. V_TicketToTicket creates a new Ticket with
 * a fresh serial number and uid, and derives its table label and queue number through the ticket
 * service. MapV_TicketItemToTicketItem turns one checkout item into a new TicketItem, taking the
 * timestamp and parent uid from the ticket passed in. Repositories come from ObjectsContainer, and
 * the branches follow PosClientContext flags.
 */
using cn.dalrerio.peltalin.checkout.discount;
using cn.dalrerio.peltalin.checkout.vo;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PosTouch.DAL;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Customer = PeltaLin.Domain.Objects.Customer;

namespace PosTouch
{
    public class TicketConvert
    {
        /// <summary>
        /// These uids have no product row. In TicketToV_Ticket, items carrying them get a
        /// placeholder Product built from the item's own price data instead of a null
        /// BelongProduct.
        /// </summary>
        private const long SeatFeeProductUid = 999912388869479999L;
        private const long ServiceFeeProductUid = 88881238886947888L;
        private const long NoBarcodeProductUid = 9998L;

        /// <summary>
        /// 销售单对象转换
        /// </summary>
        public static V_Ticket TicketToV_Ticket(Ticket ticket, List<TicketItem> items, bool reuse = false)
        {
            // A null ticket returns null before any repository is touched.
            if (ticket == null) return null;
            if (items == null || items.Count == 0)
            {
                // Items are reloaded by ticket uid only when the caller passed none. A null
                // repository result becomes an empty list, which yields a ticket with no items and
                // quantity 0.
                items = ObjectsContainer.GetObject<ITicketRepository>(false).GetTicketItemByTicketId(ticket.UId)?.ToList() ?? new List<TicketItem>();
            }
            V_Ticket v_ticket = new V_Ticket();
            List<V_TicketItem> ticketItems = new List<V_TicketItem>();
            v_ticket.Coupons = new List<PromotionCoupon>();
            v_ticket.TotalAmount = ticket.TotalAmount;
            v_ticket.Peoples = ticket.Peoples;
            v_ticket.FromWebOrderNO = ticket.WebOrderNO;
            v_ticket.ReservationTime = ticket.ReservationTime;
            v_ticket.ReservationTel = ticket.ReservationTel;
            v_ticket.AppointmentUid = ticket.AppointmentUid;
            v_ticket.ReservationBeginTime = ticket.ReservationBeginTime;
            v_ticket.ReservationEndTime = ticket.ReservationEndTime;
            v_ticket.ReservationDeliveryType = ticket.ReservationDeliveryType;
            v_ticket.TabletNO = ticket.TabletNO;
            v_ticket.TableUId = ticket.TableUId;

            decimal totalQty = 0;
            V_TicketItem feeItem = null;
            // The table is looked up only to reach its area's seating fee name. That name labels
            // seat-fee placeholders in the non-restaurant branch. When there is no table, area uid
            // 0 is passed.
            var relatedProduct = ObjectsContainer.GetObject<IRestaurantTableRepository>(false).GetRestaurantTableByUId(ticket.TableUId);
            string feeName = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>(false).GetSeatingFeeNameByUId(relatedProduct?.RestaurantAreaUId ?? 0);

            var productUids = items.Select(i => i.ProductUId).ToList();
            // Products for all items are fetched in one call and then matched per item below. An
            // item whose uid is not returned gets a null product.
            var productList = ObjectsContainer.GetObject<IProductRepository>(false).GetPoductListByUids(productUids);

            foreach (var item in items)
            {
                var product = productList.FirstOrDefault(t => t.uId == item.ProductUId);

                //计算销售数量：所有品项相加
                totalQty += item.Quantity;

                // Every item gets a fresh V_TicketItem here, not only fee items.
                feeItem = new V_TicketItem();

                if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant)
                {
                    // In restaurant mode, only the three constant uids get a placeholder. Any
                    // other missing product leaves BelongProduct null, which the attribute6 lookup
                    // further down tolerates through the null-conditional.
                    if (product == null)
                    {
                        if (item.ProductUId == SeatFeeProductUid)
                        {
                            // A seat fee keeps the item's own name when it has one and falls back
                            // to the default label otherwise. The customer price becomes 0 when
                            // the item has none.
                            feeItem.BelongProduct = new Product(item.ProductUId,
                               string.IsNullOrEmpty(item.Name) ? "餐位费" : item.Name, 
                               item.SellPrice,
                               item.CustomerPrice.HasValue ? item.CustomerPrice.Value : 0);
                        }
                        else if (item.ProductUId == ServiceFeeProductUid)
                        {
                            feeItem.BelongProduct = new Product(item.ProductUId, "服务费",
                                item.SellPrice,
                                item.CustomerPrice.HasValue ? item.CustomerPrice.Value : 0);
                        }
                        else if (item.ProductUId == NoBarcodeProductUid)
                        {
                            feeItem.BelongProduct = new Product(item.ProductUId, "无码商品", item.SellPrice,
                                item.CustomerPrice.HasValue ? item.CustomerPrice.Value : 0);
                        }
                    }
                    else
                    {
                        feeItem.BelongProduct = product;
                    }

                    // Restaurant items default to discount 100. The item's stored Discount is kept
                    // only when there is exactly one discount detail of a manual discount or
                    // manual gift type. For example, Discount 80 with one ITEM_MANUAL_DISCOUNT
                    // detail gives 80, while the same item with two details gives 100.
                    decimal discount = 100;
                    if (item.discountDetails != null && item.discountDetails.Count == 1)
                    {

                        TicketItemDiscountDetail discountModel = item.discountDetails.FirstOrDefault();
                        if (discountModel.discountType == "ITEM_MANUAL_DISCOUNT")
                        {
                            discount = item.Discount;
                        }
                        else if (discountModel.discountType == "ITEM_MANUAL_GIFT")
                        {
                            discount = item.Discount;
                            // A manual gift also marks the item as given and carries over the gift
                            // reason.
                            feeItem.IsGive = true;
                            feeItem.GiveReason = item.GiveReason;
                        }
                    }
                    feeItem.Discount = discount;
                    feeItem.ManualDiscount = discount;
                }
                else
                {
                    // Outside restaurant mode, every missing product gets a placeholder. The
                    // seat-fee uid is named after the area's seating fee name, and any other uid
                    // is labelled as a no-barcode product.
                    feeItem.BelongProduct = product ?? (item.ProductUId == SeatFeeProductUid
                        ? new Product(item.ProductUId, feeName, item.SellPrice,
                            item.CustomerPrice.HasValue ? item.CustomerPrice.Value : 0)
                        : new Product(item.ProductUId, "无码商品", item.SellPrice,
                            item.CustomerPrice.HasValue ? item.CustomerPrice.Value : 0));

                    feeItem.Discount = item.Discount;
                    // ManualDiscount keeps the item's discount only for items named as no-barcode
                    // products with a discount other than 100. For example, such an item at 90
                    // gives 90, while a normal product at 90 gives 100.
                    feeItem.ManualDiscount = item.Name == "无码商品" && item.Discount != 100 ? item.Discount : 100; // 零售特殊处理
                }

                // 公共属性赋值
                feeItem.CustomerDiscount = item.CustomerDiscount;
                feeItem.DiscountDetails = item.discountDetails;
                feeItem.GroupUId = item.GroupUId;
                feeItem.GuiderList = item.saleGuiderList; //负责员工
                feeItem.ProductUId = item.ProductUId;
                // With reuse set, the stored item uid is not carried over. The context restore
                // below therefore cannot match this item through that uid.
                if (!reuse)
                {
                    feeItem.TicketItemUid = item.UId;
                }

                feeItem.IsCaseProduct = Convert.ToInt32(item.IsCaseProduct);
                feeItem.MatchSceneMarketingRules = item.MatchSceneMarketingRules;
                // A non-empty product attribute6 is appended after a dash, so "Latte" with "Large"
                // becomes "Latte-Large". ProductName stays null for placeholders because it reads
                // the repository product.
                feeItem.Name = item.Name + (string.IsNullOrEmpty(feeItem.BelongProduct?.attribute6)? "":"-"+ feeItem.BelongProduct.attribute6) ;
                feeItem.ProductName = product?.name;
                feeItem.Price = item.SellPrice;
                feeItem.PromotionalPrice = item.RealPrice; //优惠售价
                feeItem.PromotionRuleUId = item.PromotionRuleUId;
                feeItem.Quantity = item.Quantity;
                feeItem.Remark = item.Remark;
                feeItem.BuyPassProductAvailableTimes = item.buyPassProductAvailableTimes;
                feeItem.batchCosts = item.batchCosts;
                feeItem.AuxiliaryUnitQuantity = item.auxiliaryUnitQuantity;
                // Discount types and tags are stored on the item as JSON strings and deserialized
                // here.
                feeItem.DiscountTypes = JsonHelper.ToObject<List<string>>(item.DiscountTypes);
                feeItem.Tags = JsonHelper.ToObject<List<ProductAttribute>>(item.ProductAttribute);
                feeItem.Package = item.Package;
                if (item.Package != null)
                {
                    // The package's group batch uid is copied only when a package is present.
                    feeItem.GroupBatchUId = item.Package.GroupBatchUId;
                }
                
                if (PosClientContext.IndustryVersion == IndustryVersion.Restaurant)
                {
                    feeItem.StandardPackage = item.StandardPackage;
                }
                
                feeItem.BelongHangOrderItemUId = item.BelongHangOrderItemUId;
                feeItem.ManualPrice = item.ManualPrice;
                feeItem.ManualAmount = item.ManualAmount;
                feeItem.DisableDiscount = item.DisableDiscount;

                // A non-zero stored ManualDiscount overrides whatever either industry branch
                // computed above. A value of 0 keeps the computed value.
                if (item.ManualDiscount != 0)
                    feeItem.ManualDiscount = item.ManualDiscount;
                ticketItems.Add(feeItem);
            }
            // Quantity is the plain sum of item quantities, so items of 2 and 0.5 give 2.5.
            v_ticket.Quantity = totalQty;
            v_ticket.Items = ticketItems;
            v_ticket.Remark = ticket.Remark;
            v_ticket.pickerName = ticket.pickerName;
            v_ticket.pickerTel = ticket.pickerTel;
            v_ticket.pickupStoreName = ticket.pickupStoreName;
            v_ticket.DiscountResult = null;
            if (PosClientContext.IsChineseFood)
            {
                v_ticket.saleGuiderList = ticket.saleGuiderList;
            }
            // This overwrites the web order number copied at the top with an empty string, so the
            // returned ticket carries none. V_TicketToTicket fed this result therefore takes its
            // dining branch.
            v_ticket.FromWebOrderNO = "";

            if (ticket.IsHangOrder == 1)
            {
                // A hung order is flagged with RefundAndUse set to 1.
                v_ticket.RefundAndUse = 1;
            }

            // Records the source ticket's serial number and uid on the new checkout ticket.
            v_ticket.ticketReferFrom = new TicketReferFrom()
            {
                referFromTicketSn = ticket.Sn,
                referFromTicketUid = ticket.UId
            };

            //前厅打包用到使用的优惠券信息
            if (!string.IsNullOrWhiteSpace(ticket.contextJsonStr))
            {
                // Parse or apply errors are caught and logged, and the ticket is still returned.
                // Anything assigned before the failure stays on the ticket, so the context can end
                // up partly applied.
                try
                {
                    TicketDiscountContext currentDiscountContext = JsonHelper.ToObject<TicketDiscountContext>(ticket.contextJsonStr);
                    if (currentDiscountContext != null)
                    {
                        // The whole parsed context is also kept as a snapshot alongside the
                        // individual fields copied out of it below.
                        v_ticket.DiscountContextSnapshot = currentDiscountContext;
                        // 挂单、预结单、外卖需要带入手动整单折扣信息
                        if (currentDiscountContext.OrderDiscount != null)
                        {
                            // PendingOrderAdditionalInfo is created lazily. Only the three
                            // requested order-level discount values are copied into it.
                            if (v_ticket.PendingOrderAdditionalInfo == null)
                            {
                                v_ticket.PendingOrderAdditionalInfo = new PendingOrderAdditionalInfo();
                            }

                            v_ticket.PendingOrderAdditionalInfo.RequestOrderDiscount =
                                currentDiscountContext.OrderDiscount.RequestOrderDiscount;
                            v_ticket.PendingOrderAdditionalInfo.RequestReductionAmount =
                                currentDiscountContext.OrderDiscount.RequestReductionAmount;
                            v_ticket.PendingOrderAdditionalInfo.RequestOrderAmount =
                                currentDiscountContext.OrderDiscount.RequestOrderAmount;
                        }

                        // 把品项的手动折扣/赠送/不参与折扣带回来
                        if (currentDiscountContext.OrderItemDiscounts != null &&
                            v_ticket.Items != null && v_ticket.Items.Count > 0)
                        {
                            // Context entries are indexed by ticket item uid. Null entries and
                            // uids of zero or less are skipped, and on duplicate uids the first
                            // entry wins.
                            var itemDiscountByUid = new Dictionary<long, OrderItemDiscount>();
                            foreach (var itemDiscount in currentDiscountContext.OrderItemDiscounts)
                            {
                                if (itemDiscount == null || itemDiscount.TicketItemUid <= 0)
                                {
                                    continue;
                                }

                                if (!itemDiscountByUid.ContainsKey(itemDiscount.TicketItemUid))
                                {
                                    itemDiscountByUid.Add(itemDiscount.TicketItemUid, itemDiscount);
                                }
                            }

                            foreach (var item in v_ticket.Items)
                            {
                                if (item == null || item.TicketItemUid <= 0)
                                {
                                    continue;
                                }

                                // Items without a matching context entry keep the values set in
                                // the first loop.
                                if (!itemDiscountByUid.TryGetValue(item.TicketItemUid, out var itemDiscount))
                                {
                                    continue;
                                }

                                // Matched items take all five manual fields from the context. This
                                // can replace the IsGive and ManualDiscount values derived from
                                // discount details earlier, including setting IsGive back to
                                // false.
                                item.ManualDiscount = itemDiscount.ManualDiscount;
                                item.ManualPrice = itemDiscount.ManualPrice;
                                item.ManualAmount = itemDiscount.ManualAmount;
                                item.IsGive = itemDiscount.IsGive;
                                item.DisableDiscount =
                                    itemDiscount.DisableDiscount;
                            }
                        }

                        if (currentDiscountContext.PeltaLinCoupons != null && currentDiscountContext.PeltaLinCoupons.Count > 0)
                        {
                            // Coupon entries without a PromotionCoupon are dropped. UsedCoupons is
                            // assigned only when at least one coupon remains.
                            var usedCoupons = currentDiscountContext.PeltaLinCoupons.
                                Select(o => o.PromotionCoupon).Where(o => o != null).ToList();
                            if (usedCoupons.Count > 0)
                            {
                                v_ticket.UsedCoupons = usedCoupons;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // 解析失败不影响业务主流程，仅记录日志
                    ILogger logger = PeltaLin.Core.InstanceFactory.Current.GetInstance<ILogger>();
                    if (logger != null)
                    {
                        logger.Error($"TicketToV_Ticket解析contextJsonStr失败, ticketUid={ticket.UId}", ex);
                    }
                }
            }
            return v_ticket;
        }
        /// <summary>
        /// 结合界面数据封装销售单对象，做订单参数组装
        /// </summary>
        public static Ticket V_TicketToTicket(Cashier cashier, Customer customer, V_Ticket vTicket, int isHangOrder)
        {
            Ticket ticket = new Ticket();
            // Every call draws a new store serial number and derives the uid from it, so each call
            // produces a new ticket identity.
            string sn = TicketSNBuilder.GetStoreOrderSn();
            if (cashier != null)
            {
                ticket.CashierId = cashier.UId;
            }
            // The fields from here to the serial number are fixed starting values: no discount
            // (100), no change or rounding, an empty pay method and SentState 1.
            ticket.ChangeMoney = 0;
            ticket.Datetime = DateTime.Now;
            ticket.DeliveryId = 0;
            ticket.Discount = 100;
            ticket.PayMethod = "";
            ticket.PrintState = 0;
            ticket.Rounding = 0;
            ticket.SdkCashier = cashier;
            ticket.SdkCustomer = customer;
            ticket.SentState = 1;
            ticket.Sn = sn;
            ticket.UId = UIdGenerator.GenerateUid(sn);
            ticket.WebOrderNO = vTicket.FromWebOrderNO;
            ticket.ReservationTel = vTicket.ReservationTel;
            ticket.AppointmentUid = vTicket.AppointmentUid;
            ticket.ReservationBeginTime = vTicket.ReservationBeginTime;
            ticket.ReservationEndTime = vTicket.ReservationEndTime;
            ticket.ReservationDeliveryType = vTicket.ReservationDeliveryType;
            ticket.IsHangOrder = isHangOrder;

            ticket.saleGuiderList = vTicket.saleGuiderList;
            ticket.hangOrderTempUids = vTicket.hangOrderTempUids;

            ticket.TableUId = vTicket.TableUId;
            ticket.Peoples = vTicket.Peoples;//加载消费人数

            // The label is "area table" when both are found, the table name alone when the area is
            // missing, and empty when there is no table. For example, "Hall" and "A3" give "Hall
            // A3", which GetLineUp then turns into the final TabletNO.
            string tabletNo = "";
            var table = ObjectsContainer.GetObject<IRestaurantTableRepository>(false).GetRestaurantTableByUId(
                vTicket.TableUId);
            if (table != null)
            {
                var area =
                    ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>(false)
                        .GetByUid(table?.RestaurantAreaUId ?? 0);
                if (area != null)
                {
                    tabletNo += area.Name + " " + table.Name;
                }
                else
                {
                    tabletNo += table.Name;
                }
            }

            ticket.TotalAmount = vTicket.TotalAmount;

            var ticketService = ObjectsContainer.GetObject<ITicketServices>(false);

            // A ticket with a web order number looks up the socket order to get its source and is
            // treated as a delivery. Otherwise it is treated as dining, with an empty source and
            // order number.
            if (!string.IsNullOrEmpty(ticket.WebOrderNO))
            {
                var orderData = SocketOrderServiceBase.GetSocketOrderByOrderNo(ticket.WebOrderNO);
                tabletNo = ticketService.GetLineUp(tabletNo, TicketType.Delivery, orderData?.OrderSource, ticket.WebOrderNO);
            }
            else
            {
                tabletNo = ticketService.GetLineUp(tabletNo, TicketType.Dining, "", "");
            }

            ticket.TabletNO = tabletNo;

            // customer数据在这里做一层容错
            if (customer != null && customer.UId > 0)
            {
                // The customer is serialized and its number and tel are copied only for a uid
                // above 0. SdkCustomer above is set regardless.
                ticket.Customer = JsonHelper.ToJson(customer);

                ticket.CustomerNumber = customer.Number;
                ticket.CustomerTel = customer.Tel;
            }

            ticket.SelfServiceOrderId = vTicket.SelfServiceOrderId;
            ticket.SelfServiceOrderSimpleInfos = vTicket.selfServiceOrderSimpleInfos;
            ticket.Remark = vTicket.Remark;

            //顾客前方记录的订单优惠信息不为空就把优惠信息做赋值操作
            if (vTicket.OrderDiscountInfo != null)
            {
                var orderDiscountInfo = vTicket.OrderDiscountInfo.selfServiceOrderDiscountInfo;
                if (orderDiscountInfo != null)
                {
                    // The fee origin object is created whenever self-service discount info exists.
                    // A missing merchant shipping subsidy becomes 0.
                    ticket.ticketFeeOrign = new Ticket.TicketFeeOrign();
                    ticket.shippingFeeSubsidy = orderDiscountInfo.shippingFeeMerchantSubsidy.GetValueOrDefault();

                    if (orderDiscountInfo.discountDetails != null
                        && orderDiscountInfo.discountDetails.Count > 0)
                    {
                        var promotionRepository = ObjectsContainer.GetObject<IPromotionRuleRepository>(false);
                        var discountedCoupon = new List<PromotionCoupon>();

                        ticket.discountDetails = new List<Ticket.TicketDiscountDetail>();
                        foreach (var discountDetail in orderDiscountInfo.discountDetails)
                        {
                            ticket.discountDetails.Add(Ticket.TicketDiscountDetail.CreateTicketDiscountDetail(discountDetail));

                            if (discountDetail.ActivityType ==
                                PosCheckout.cn.dalrerio.peltalin.checkout.vo.ActivityType.AdvancedChargeModify)
                            {
                                // A detail of the advanced charge modify type records its original
                                // amount as the original shipping fee. If there are several, the
                                // last one wins.
                                ticket.ticketFeeOrign.shippingFeeOrign = discountDetail.OriginalAmount;
                            }
                            // 接受使用过优惠券的信息
                            var ruleUid = promotionRepository.GetPromotionRuleByUId(
                                discountDetail.RuleUid.GetValueOrDefault())?.PromotionCouponUId;
                            var promotionCoupon =
                                PromotionCouponManager.GetPromotionCouponByUid(ruleUid.GetValueOrDefault());

                            if (promotionCoupon != null)
                            {
                                // 用了几次就塞几个
                                for (int i = 0; i < discountDetail.UsedTimes; i++)
                                {
                                    discountedCoupon.Add(promotionCoupon);
                                }
                            }

                        }

                        // UsedCoupons is set only when at least one coupon was resolved.
                        if (discountedCoupon.Count > 0)
                        {
                            ticket.UsedCoupons = discountedCoupon;
                        }
                        
                    }

                }
            }
            return ticket;
        }
        /// <summary>
        /// A non-null qty replaces the item's quantity, so qty 1 on an item of quantity 3 gives a
        /// TicketItem of quantity 1. The ticket is dereferenced without a check, and its Datetime
        /// and UId must already be set, as V_TicketToTicket does.
        /// </summary>
        public static TicketItem MapV_TicketItemToTicketItem(Ticket ticket, V_TicketItem item, decimal? qty = null)
        {
            if (item == null)
                return null;

            var ticketItem = new TicketItem();

            // 安全获取关联产品
            var product = item.BelongProduct;
            // Product fields are copied only when a product is attached. Without one, Barcode, the
            // price fields and Name are left unset.
            if (product != null)
            {
                ticketItem.Barcode = product.barcode;
                ticketItem.CustomerPrice = product.customerPrice;
                ticketItem.IsCustomerDiscount = (int)product.isCustomerDiscount;
                ticketItem.BuyPrice = product.buyPrice;
                ticketItem.SdkProduct = product;
                ticketItem.Name = product.name;
                ticketItem.ProductUId = product.uId;
            }

            ticketItem.CustomerDiscount = item.CustomerDiscount;
            ticketItem.Datetime = ticket.Datetime;
            ticketItem.Discount = item.Discount;
            ticketItem.discountDetails = item.DiscountDetails;
            ticketItem.GroupUId = item.GroupUId;
            ticketItem.Package = item.Package;
            ticketItem.StandardPackage = item.StandardPackage;
            ticketItem.PackageUid = item.Package?.Uid;
            ticketItem.saleGuiderList = item.GuiderList;
            ticketItem.buyPassProductAvailableTimes = item.BuyPassProductAvailableTimes;
            ticketItem.IsCaseProduct = item.IsCaseProduct;
            ticketItem.MatchSceneMarketingRules = item.MatchSceneMarketingRules;
            ticketItem.IsRefund = 0;
            ticketItem.ProductAttribute = JsonHelper.ToJson(item.Tags);
            // ProductUId is always taken from the view item, replacing the product uid assigned
            // above.
            ticketItem.ProductUId = item.ProductUId;
            ticketItem.PromotionRuleUId = item.PromotionRuleUId;
            ticketItem.Quantity = qty ?? item.Quantity;
            ticketItem.RealPrice = item.PromotionalPrice;
            ticketItem.Remark = item.Remark;
            ticketItem.SellPrice = item.Price;
            ticketItem.TicketUId = ticket.UId;
            ticketItem.ManualDiscount = item.ManualDiscount;
            ticketItem.ManualPrice = item.ManualPrice;
            ticketItem.ManualAmount = item.ManualAmount;
            ticketItem.DisableDiscount = item.DisableDiscount;
            // A fresh uid is generated on every call, so mapping the same view item twice yields
            // two distinct ticket items.
            ticketItem.UId = UIdGenerator.CreateNew();
            return ticketItem;
        }
    }
}
