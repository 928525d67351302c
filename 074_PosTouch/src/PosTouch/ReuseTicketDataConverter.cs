/*
 * Turns a saved Ticket into a V_Ticket shopping cart so an earlier sale can be reused. Convert
 * checks the input, syncs the ticket's customer when it has a customer number, loads the ticket's
 * items from the ITicketRepository in ObjectsContainer and passes both to ConvertTicketToV_Ticket.
 * That method copies header fields and builds one V_TicketItem per TicketItem. Where the catalog
 * has no product it uses a placeholder, and it applies the discount rules of the current industry
 * version. The new cart keeps a reference to its source ticket but leaves out discount results,
 * the web order number, appointment data and the deposit.
 */
using cn.dalrerio.peltalin.checkout.discount;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch {
    public class ReuseTicketDataConverter:IShoppingcartDataConverter {
        /// <summary>
        /// Null data throws, and anything that is not a Ticket returns false with a localized
        /// message. Otherwise it returns true, even when the customer sync reports a problem
        /// through message.
        /// </summary>
        public bool Convert(object data, out V_Ticket v_Ticket, out Customer customer, out String message) {
            v_Ticket = null;
            customer = null;
            message = string.Empty;
            if(data == null) {
                throw new ArgumentNullException();
            }
            Ticket ticket = data as Ticket;
            if(ticket == null) {
                message = "未知错误：仅支持从Ticket转V_Ticket".Localize();
                return false;
            }

            if(!string.IsNullOrEmpty(ticket.CustomerNumber)) {
                // The sync call writes message, so a non-empty message can come back with a true
                // result.
                customer = CustomerManager.SyncCustomerInfo(SecurityContext.Account,ticket.CustomerNumber,out message);
            }
            ITicketRepository cmd = ObjectsContainer.GetObject<ITicketRepository>();
            // A null item list from the repository becomes an empty list, which gives a cart with
            // no items and a Quantity of 0.
            List<TicketItem> ticketItems = cmd.GetTicketItemByTicketId(ticket.UId)?.ToList() ?? new List<TicketItem>();
            v_Ticket = ConvertTicketToV_Ticket(ticket,ticketItems);

            return true;
        }

        private V_Ticket ConvertTicketToV_Ticket(Ticket ticket,List<TicketItem> items) {
            V_Ticket v_ticket = new V_Ticket();
            List<V_TicketItem> v_items = new List<V_TicketItem>();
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
            // This is a running total of item quantities: items of 2 and 1.5 give a cart Quantity
            // of 3.5.
            decimal quanliyt = 0;   //item数量实际量

            V_TicketItem v_item = null;
            //餐位费cart item没有productuid数据，需特殊处理
            var restaurantTableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            var restaurantTable = restaurantTableRepository.GetRestaurantTableByUId(ticket.TableUId);
            var restaurantAreaRepsoitory = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>();
            // When the table is not found, the area UId passed is 0. Only the non-Foodshop branch
            // uses this name, for the seating-fee placeholder.
            string name = restaurantAreaRepsoitory.GetSeatingFeeNameByUId(restaurantTable?.RestaurantAreaUId ?? 0);

            foreach(var item in items) {
                var product = ProductManager.GetProductByUId(item.ProductUId);
                quanliyt += item.Quantity;
                v_item = new V_TicketItem();
                if(PosClientContext.IndustryVersion == IndustryVersion.Foodshop) {//餐饮版购物篮源单项处理方式
                    // A product missing from the catalog gets a placeholder Product built from the
                    // item's own prices, so BelongProduct is never null further down.
                    if(product == null) {
                        if(item.ProductUId == 999912388869479999) {
                            v_item.BelongProduct = new Product(item.ProductUId,String.IsNullOrEmpty(item.Name) ? "餐位费" : item.Name,item.SellPrice,item.CustomerPrice ?? 0);
                        } else if(item.ProductUId == 88881238886947888) {
                            v_item.BelongProduct = new Product(item.ProductUId,"服务费",item.SellPrice,item.CustomerPrice ?? 0);
                        } else {
                            v_item.BelongProduct = new Product(item.ProductUId,"无码商品",item.SellPrice,item.CustomerPrice ?? 0);
                        }
                    } else {
                        v_item.BelongProduct = product;
                    }
                    Decimal itemDisc = 100;
                    // Discount stays 100 unless there is exactly one discount detail of a manual
                    // type. For example, a single ITEM_MANUAL_GIFT detail with Discount 0 gives
                    // Discount 0 and marks the item as given, with its reason.
                    if(item.discountDetails != null && item.discountDetails.Count == 1) {
                        TicketItemDiscountDetail discount = item.discountDetails.FirstOrDefault();
                        if(discount.discountType == "ITEM_MANUAL_DISCOUNT") {
                            itemDisc = item.Discount;
                        } else if(discount.discountType == "ITEM_MANUAL_GIFT") {
                            itemDisc = item.Discount;
                            v_item.IsGive = true;
                            v_item.GiveReason = item.GiveReason;
                        }
                    }

                    v_item.Discount = itemDisc;
                    v_item.ManualDiscount = itemDisc;

                } else {

                    // Unknown products get a placeholder named with the fixed label. The exception
                    // is the seating-fee ID, which takes the area name looked up above.
                    v_item.BelongProduct = product ?? (item.ProductUId != 999912388869479999 ? new Product(item.ProductUId,"无码商品",item.SellPrice,item.CustomerPrice ?? 0) : new Product(item.ProductUId,name,item.SellPrice,item.CustomerPrice ?? 0));
                    v_item.Discount = item.Discount;
                    // The item's manual discount survives only for placeholder items named 无码商品
                    // whose discount is not 100. Discount 80 on such an item keeps 80; any other
                    // item gets 100.
                    v_item.ManualDiscount = (item.Name == "无码商品" && item.Discount != 100) ? item.Discount : 100;
                }
                v_item.CustomerDiscount = item.CustomerDiscount;
                v_item.DiscountDetails = item.discountDetails;
                v_item.GroupUId = item.GroupUId;
                v_item.GuiderList = item.saleGuiderList;
                v_item.ProductUId = item.ProductUId;
                v_item.IsCaseProduct = System.Convert.ToInt32(item.IsCaseProduct);
                v_item.MatchSceneMarketingRules = item.MatchSceneMarketingRules;
                // The product's attribute6 is appended after a dash, so Latte with attribute6
                // Large becomes Latte-Large.
                v_item.Name = item.Name + (String.IsNullOrEmpty(v_item.BelongProduct.attribute6) ? "" : ("-" + v_item.BelongProduct.attribute6));
                v_item.Price = item.SellPrice;
                v_item.PromotionalPrice = item.RealPrice;
                v_item.PromotionRuleUId = item.PromotionRuleUId;
                v_item.Quantity = item.Quantity;
                v_item.Remark = item.Remark;
                v_item.BuyPassProductAvailableTimes = item.buyPassProductAvailableTimes;  //第二次购买会员卡则属性保存的是上次还剩余的次数
                v_item.batchCosts = item.batchCosts;
                // Discount types and tags are stored on the item as JSON text and are parsed back
                // into lists here.
                v_item.DiscountTypes = JsonHelper.ToObject<List<String>>(item.DiscountTypes);
                v_item.Tags = JsonHelper.ToObject<List<ProductAttribute>>(item.ProductAttribute);
                v_item.Package = item.Package;
                if(item.Package != null) {
                    // Package items also copy the group batch UId onto the cart item.
                    v_item.GroupBatchUId = item.Package.GroupBatchUId;
                }
                if(PosClientContext.IndustryVersion == IndustryVersion.Foodshop) {
                    v_item.StandardPackage = item.StandardPackage;
                }
                v_items.Add(v_item);
            }
            v_ticket.Quantity = quanliyt;
            v_ticket.Items = v_items;
            v_ticket.Remark = ticket.Remark;
            v_ticket.pickerName = ticket.pickerName;
            v_ticket.pickerTel = ticket.pickerTel;
            v_ticket.pickupStoreName = ticket.pickupStoreName;
            // Discount results are not carried over; only the per-item discount details are.
            v_ticket.DiscountResult = null;
            if(PosClientContext.IsChineseFood) { v_ticket.saleGuiderList = ticket.saleGuiderList; }
            //加购商品会丢失from_web_order_no
            v_ticket.FromWebOrderNO = "";

            if(ticket.IsHangOrder == 1) {
                v_ticket.RefundAndUse = 1;   //退菜传1，其他不传
            }
            // Links the new cart back to the source ticket by its Sn and UId.
            v_ticket.ticketReferFrom = new TicketReferFrom() {
                referFromTicketSn = ticket.Sn,
                referFromTicketUid = ticket.UId
            };
            // Appointment and deposit data are cleared so they are not carried into the reused
            // cart. This includes the AppointmentUid copied earlier.
            v_ticket.AppointmentPayments = null;
            v_ticket.AppointmentTags = null;
            v_ticket.AppointmentTicketUId = 0;
            v_ticket.AppointmentUid = 0;
            v_ticket.Deposit = null;
            return v_ticket;
        }
    }
}
