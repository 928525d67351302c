/*
 * Converts between the POS ticket view model (V_Ticket and V_TicketItem) and the stored
 * pending-order records (PendingOrderExtend, holding a PendingOrder header and a PendingOrderItem
 * list), in both directions. When saving, the header is built from the ticket, the optional table
 * status and shared current state (SecurityContext.Account, V_CalculateDiscountResult.Current,
 * Cashier.Current), and then each ticket item is converted. If an earlier pending order is passed
 * in, its customer, creation time, brand and item batches are carried over. When restoring, a
 * ticket is rebuilt from the records: all item products are loaded in one ProductManager lookup,
 * and placeholder products are made for two special product ids. Package data is flattened into
 * PromotionComboGroup fields on save and rebuilt on restore, and the GetAttributes overloads copy
 * attribute lists between the two ProductAttribute types.
 */
using log4net;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PosTouch.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using OrderBatch = PeltaLin.Domain.Objects.OrderBatch;

namespace PosTouch.ViewModels
{
    public static class PendingOrderDataTransfer
    {
        /// <summary>
        /// Overload that records where the pending order came from: it delegates to the
        /// four-argument conversion, then stamps the caller's source values on the header; a null
        /// ticket still yields null.
        /// </summary>
        public static PendingOrderExtend ConvertVTicketToPendingOrderExtend(V_Ticket ticket, TableStatus tableStatus, long orderUid, PendingOrderSourceType pendingOrderSourceType, long sourceUid, string sourceNumber, PendingOrderExtend oldPendingOrderExtend = null)
        {
            PendingOrderExtend result = ConvertVTicketToPendingOrderExtend(ticket, tableStatus, orderUid, oldPendingOrderExtend);
            if (result == null)
            {
                return null;
            }
            // The inner conversion always sets SourceType to Appointment, SourceUid to 0 and
            // SourceNumber to empty, so these assignments replace those defaults.
            result.Order.SourceType = pendingOrderSourceType;
            result.Order.SourceNumber = sourceNumber;
            result.Order.SourceUid = sourceUid;
            return result;
        }
        /// <summary>
        /// 挂单对象类型转换
        /// </summary>
        public static PendingOrderExtend ConvertVTicketToPendingOrderExtend(V_Ticket ticket, TableStatus tableStatus, long orderUid, PendingOrderExtend oldPendingOrderExtend = null)
        {
            // A null ticket produces null rather than an empty order, so callers must check the
            // result.
            if(ticket == null)
            {
                return null;
            }
            PendingOrderExtend pendingOrderExtend = new PendingOrderExtend();
            // Uid is the caller's orderUid, which every item also receives as PendingOrderUid.
            // Discount falls back to 100 when the ticket has none. UnpaidAmount subtracts the
            // points-to-money amount, e.g. total 50 with points worth 5 gives 45. ServiceFee and
            // TaxAmount are read from V_CalculateDiscountResult.Current, not from the ticket, so
            // that result must belong to this ticket when this runs. Table fields become 0 when
            // there is no table status.
            pendingOrderExtend.Order = new PendingOrder()
            {
                Uid = orderUid,
                UserId = Convert.ToInt32(SecurityContext.Account.UserId),
                Discount = ticket.Discount ?? 100,
                ServiceFee = V_CalculateDiscountResult.Current.ServiceFee,
                TotalAmount = ticket.TotalAmount,
                UnpaidAmount = ticket.TotalAmount - (ticket.FreePayment?.PointToMoney ?? 0),
                TaxAmount = V_CalculateDiscountResult.Current.TaxFee,
                PeopleCount = tableStatus?.PeopleCount ?? 0,
                Remark = ticket.Remark,
                Guiders = JsonHelper.ToJson(ticket.saleGuiderList),
                CashierUid = Cashier.Current.UId,
                TableUid = tableStatus?.TableUid ?? 0L,
                RegionUid = tableStatus?.RegionUid ?? 0L,
                TableStatusUid = tableStatus?.Uid ?? 0L,
                SourceType = PendingOrderSourceType.Appointment,
                SourceUid = 0L,
                SourceNumber = string.Empty,
                CreatedDateTime = DateTime.Now,
                Quantity = ticket.Quantity,
                BrandNo = ticket.BrandNo,
                Deposit = ticket.Deposit ?? 0,
                AppointmentTicketUId = ticket.AppointmentTicketUId
            };
            // When an existing order is re-saved, this keeps its customer, original creation time
            // and brand (replacing the ticket's BrandNo) and stamps the update time.
            if(oldPendingOrderExtend != null && oldPendingOrderExtend.Order != null)
            {
                pendingOrderExtend.Order.CustomerUid = oldPendingOrderExtend.Order.CustomerUid;
                pendingOrderExtend.Order.CreatedDateTime = oldPendingOrderExtend.Order.CreatedDateTime;
                pendingOrderExtend.Order.UpdatedDateTime = DateTime.Now;
                pendingOrderExtend.Order.BrandNo = oldPendingOrderExtend.Order.BrandNo;
            }
            var orderItems = new List<PendingOrderItem>();
            // Null or empty ticket items leave Items as an empty list, not null. Each item gets
            // the same order uid, the old order for batch matching, and the table's IsPrepare
            // flag, which sets the starting DishesStatus.
            if (ticket.Items != null && ticket.Items.Count > 0)
            {
                foreach (var ticketItem in ticket.Items)
                {
                    orderItems.Add(ConvertVTicketItemToPendingOrderItem(orderUid, ticketItem, oldPendingOrderExtend, tableStatus?.IsPrepare ?? false));
                }
            }
            pendingOrderExtend.Items = new List<PendingOrderItem>();
            pendingOrderExtend.Items = orderItems;
            return pendingOrderExtend;
        }

        /// <summary>
        /// Builds one stored item; its batch is taken from the old order when a matching item
        /// exists, otherwise a new batch record is created.
        /// </summary>
        public static PendingOrderItem ConvertVTicketItemToPendingOrderItem(long pendingOrderUid, V_TicketItem ticketItem, PendingOrderExtend oldPendingOrderExtend = null, bool isPrepare = false)
        {
            // An item counts as part of the initial order when there is no old order or the old
            // order had no items; the flag is stored only on newly created batches.
            bool isInitialOrder = false;
            if(oldPendingOrderExtend == null || oldPendingOrderExtend.Items == null || oldPendingOrderExtend.Items.Count() == 0)
            {
                isInitialOrder = true;
            }
            // A fresh Uid is generated on every call, so re-saving the same ticket gives its items
            // new uids. IsNullCodeProduct is true only for product uid -9998, which the reverse
            // conversion also uses. Attribute subtotals are per-unit prices times quantity, e.g. 2
            // × 3 = 6; the reverse conversion divides them back.
            PendingOrderItem result = new PendingOrderItem()
            {
                Uid = UIdGenerator.CreateNew(),
                UserId = Convert.ToInt32(SecurityContext.Account.UserId),
                PendingOrderUid = pendingOrderUid,
                ProductUid = ticketItem.ProductUId,
                BuyPrice = ticketItem.BelongProduct?.buyPrice ?? 0,
                SystemPrice = ticketItem.BelongProduct?.sellPrice ?? 0,
                CustomerPrice = ticketItem.BelongProduct?.customerPrice ?? 0,
                CustomerDiscount = ticketItem.CustomerDiscount,
                ManualDiscount = ticketItem.ManualDiscount,
                PromotionalPrice = ticketItem.PromotionalPrice,
                Quantity = ticketItem.Quantity,
                SellPriceWithoutTax = ticketItem.SellPriceWithoutTax,
                TaxFee = ticketItem.TaxFee,
                SellPrice = ticketItem.Price,
                ProductName = ticketItem.Name,
                Barcode = ticketItem.BelongProduct?.barcode,
                ScanBarcode = ticketItem.BelongProduct?.barcode,
                SubTotal = ticketItem.Subtotal,
                IsNullCodeProduct = (-9998 == ticketItem.ProductUId),
                GiveReason = ticketItem.GiveReason,
                ProductAttributes = ticketItem.Tags,
                Guiders = JsonHelper.ToJson(ticketItem.GuiderList),
                DishesStatus = isPrepare ? DishesStatus.已下单挂起 : DishesStatus.Normal,
                CreatedDateTime = DateTime.Now,
                DiscountDetails = JsonHelper.ToJson(ticketItem.DiscountDetails),
                Remark = ticketItem.Remark,
                ProductAttributeSubtotal = (decimal)(ticketItem.AdditionalPrice ?? 0) * ticketItem.Quantity,
                DiscountedProductAttributeSubtotal = (decimal)(ticketItem.DiscountedAdditionalPrice ?? 0) * ticketItem.Quantity,
                BuyPassProductAvailableTimes = ticketItem.BuyPassProductAvailableTimes
            };

            // This fixed product id gets its own id as barcode when the product has none; the
            // reverse conversion recognises the same id when the catalog lookup finds no product.
            if (string.IsNullOrEmpty(result.Barcode) && result.ProductUid == 999912388869479999)
            {
                result.Barcode = "999912388869479999";
            }
            // A batch uid of 0 means the item has not been placed in a batch yet, so a new batch
            // uid and OrderBatch record are created.
            if (ticketItem.OrderBatchUid == 0)
            {
                result.OrderBatchUid = UIdGenerator.CreateNew();
                result.OrderBatch = new OrderBatch()
                {
                    CreatedDateTime = DateTime.Now,
                    CashierUid = Cashier.Current.UId,
                    Guiders = JsonHelper.ToJson(ticketItem.GuiderList),
                    IsInitialOrder = isInitialOrder
                };
            }
            else
            {
                // Otherwise the old item with the same batch and product is searched for; if
                // several match, the first is used.
                PendingOrderItem oldItem = oldPendingOrderExtend?.Items?.FirstOrDefault(T => T.OrderBatchUid == ticketItem.OrderBatchUid && T.ProductUid == ticketItem.ProductUId);
                // With no matching old item, the ticket's batch uid is kept but a new OrderBatch
                // record is created for it.
                if(oldItem == null)
                {
                    result.OrderBatchUid = (long)ticketItem.OrderBatchUid;
                    result.OrderBatch = new OrderBatch()
                    {
                        CreatedDateTime = DateTime.Now,
                        CashierUid = Cashier.Current.UId,
                        Guiders = JsonHelper.ToJson(ticketItem.GuiderList),
                        IsInitialOrder = isInitialOrder
                    };
                }
                else
                {
                    // A matching old item supplies its batch record and DishesStatus. This
                    // replaces the IsPrepare-based status, so an item's existing status survives a
                    // re-save.
                    result.OrderBatchUid = oldItem.OrderBatchUid;
                    result.OrderBatch = oldItem.OrderBatch;
                    result.DishesStatus = oldItem.DishesStatus;
                }
            }
            // Package details are flattened into the PromotionComboGroup fields; quantity and sell
            // price fall back to 0 when missing.
            if (ticketItem.Package != null)
            {
                result.PromotionComboGroupBatchNo = ticketItem.Package.Uid;
                result.PromotionComboGroupUid = ticketItem.Package.PromotionComboGroupUId;
                result.PromotionComboGroupQuantity = ticketItem.Package.Qty ?? 0;
                result.PromotionComboGroupName = ticketItem.Package.Name;
                result.PromotionComboGroupSystemPrice = ticketItem.Package.Price;
                result.PromotionComboGroupSellPrice = ticketItem.Package.SellPrice ?? 0;
                result.PromotionComboGroupRuleUid = ticketItem.Package.Id;
            }
            else
            {
                // Without a package, the fields are cleared to empty and zero; the reverse
                // conversion rebuilds a package only when the batch number is non-empty.
                result.PromotionComboGroupBatchNo = "";
                result.PromotionComboGroupUid = 0;
                result.PromotionComboGroupQuantity = 0;
                result.PromotionComboGroupName = "";
                result.PromotionComboGroupSystemPrice = 0;
                result.PromotionComboGroupSellPrice = 0;
                result.PromotionComboGroupRuleUid = 0;
            }
            return result;
        }

        /// <summary>
        /// PendingOrderExtend转VTicket
        /// </summary>
        public static V_Ticket ConvertPendingOrderExtendToVTicket(PendingOrderExtend pendingOrderExtend, RestaurantTable table)
        {
            // Null when there is no order header; items alone are not turned into a ticket.
            if (pendingOrderExtend == null || pendingOrderExtend.Order == null)
            {
                return null;
            }
            PendingOrder pendingOrder = pendingOrderExtend.Order;
            // The ticket is marked with IsBrandNo, and hangOrderTempUids holds this pending
            // order's uid. TabletNO is null when no table is given. Service fee, tax, customer and
            // unpaid amount are not copied back.
            var ticket = new V_Ticket
            {
                Quantity = pendingOrder.Quantity,
                BrandNo = pendingOrder.BrandNo,
                IsBrandNo = true,
                Discount = pendingOrder.Discount,
                Peoples = pendingOrder.PeopleCount,
                Remark = pendingOrder.Remark,
                saleGuiderList = JsonHelper.ToObject<List<SaleGuider>>(pendingOrder.Guiders),
                TableUId = pendingOrder.TableUid,
                TabletNO = table?.Name,
                hangOrderTempUids = new List<long>() { pendingOrder.Uid },
                Deposit = pendingOrder.Deposit
            };

            ticket.Items = new List<V_TicketItem>();
            // The list conversion returns null for an empty input, and AddRange would fail on
            // null, so items are added only when some exist.
            if (pendingOrderExtend.Items != null && pendingOrderExtend.Items.Any())
            {
                ticket.Items.AddRange(ConvertPendingOrderItemToVTicketItem(pendingOrderExtend.Items?.ToList()));
            }
            // TotalAmount comes from the stored header; it is not recomputed from the items.
            ticket.TotalAmount = pendingOrder.TotalAmount;
            return ticket;
        }

        /// <summary>
        /// 挂单商品对象类型转换
        /// </summary>
        public static List<V_TicketItem> ConvertPendingOrderItemToVTicketItem(List<PendingOrderItem> items)
        {
            // Returns null, not an empty list, for null or empty input.
            if (items == null || items.Count == 0)
            {
                return null;
            }

            var ticketItems = new List<V_TicketItem>();
            // All products are fetched in one call using uid strings. Items whose product is not
            // found get a null product unless one of the placeholder cases below applies.
            List<PeltaLin.Domain.Objects.Product> products = ProductManager.GetProductByUIds(items.Select(t => t.ProductUid.ToString()).ToList());
            foreach (var item in items)
            {
                // If the lookup returns duplicates for a uid, the first is used.
                var product = products.FirstOrDefault(T => T.uId == item.ProductUid);
                ticketItems.Add(ConvertPendingOrderItemToVTicketItem(item, product));
            }
            return ticketItems;
        }

        public static V_TicketItem ConvertPendingOrderItemToVTicketItem(PendingOrderItem item, PeltaLin.Domain.Objects.Product product)
        {
            // Stock value given to both placeholder products.
            int defaultNumber = 100;
            // When the catalog has no product for this fixed id, a placeholder is made with the
            // same id as barcode, and all three prices are set to the item's SystemPrice.
            if (product == null && item.ProductUid == 999912388869479999)
            {
                product = new PeltaLin.Domain.Objects.Product()
                {
                    uId = 999912388869479999,
                    barcode = "999912388869479999",
                    name = "餐位费",
                    sellPrice = item.SystemPrice,
                    stock = defaultNumber,
                    enable = 1,
                    isPoint = 0,
                    buyPrice = item.SystemPrice,
                    customerPrice = item.SystemPrice
                };
            }

            // A missing product whose barcode is "NullCodeProduct" gets a placeholder with uid
            // -9998, the same uid that the save path flags as IsNullCodeProduct.
            if (product == null && item.Barcode == "NullCodeProduct")
            {
                product = new PeltaLin.Domain.Objects.Product()
                {
                    uId = -9998,
                    barcode = "NullCodeProduct",
                    name = "无码商品",
                    sellPrice = item.SystemPrice,
                    stock = defaultNumber,
                    enable = 1,
                    isPoint = 0,
                    buyPrice = item.SystemPrice,
                    customerPrice = item.SystemPrice
                };
            }
            // Per-unit attribute prices are the stored subtotals divided by quantity, e.g. 6 / 3 =
            // 2; a zero quantity gives 0 instead of dividing by zero. GuiderList stays null when
            // the stored text is empty or is the literal "null". OrderBatchUid is kept so that a
            // later save can match this item to its old batch.
            V_TicketItem result = new V_TicketItem
            {
                ProductUId = item.ProductUid,
                Name = item.ProductName,
                Remark = item.Remark,
                Quantity = item.Quantity,
                Price = item.SellPrice,
                Tags = item.ProductAttributes?.ToList(),
                AdditionalPrice = item.Quantity == 0 ? 0 : item.ProductAttributeSubtotal / item.Quantity,
                DiscountedAdditionalPrice = item.Quantity == 0 ? 0 : item.DiscountedProductAttributeSubtotal / item.Quantity,
                PromotionalPrice = item.PromotionalPrice,
                CustomerDiscount = item.CustomerDiscount,
                ManualDiscount = item.ManualDiscount,
                BelongHangOrderUId = item.PendingOrderUid,
                BelongHangOrderItemUId = item.Uid,
                BelongProduct = product,
                DiscountDetails = JsonHelper.ToObject<List<TicketItemDiscountDetail>>(item.DiscountDetails),
                GuiderList = !string.IsNullOrEmpty(item.Guiders) && item.Guiders != "null" ? JsonHelper.ToObject<List<SaleGuider>>(item.Guiders) : null,
                SellPriceWithoutTax = item.SellPriceWithoutTax,
                TaxFee = item.TaxFee,
                GroupUId = item.PromotionComboGroupUid,
                OrderBatchUid = item.OrderBatchUid,
                GiveReason = item.GiveReason,
                BuyPassProductAvailableTimes = item.BuyPassProductAvailableTimes
            };
            // A package is rebuilt only when a combo batch number was stored, mirroring the
            // cleared fields written for items without a package.
            if (!string.IsNullOrEmpty(item.PromotionComboGroupBatchNo))
            {
                result.Package = new TicketItemPackage()
                {
                    Uid = item.PromotionComboGroupBatchNo,
                    PromotionComboGroupUId = item.PromotionComboGroupUid,
                    Qty = item.PromotionComboGroupQuantity,
                    Name = item.PromotionComboGroupName,
                    SellPrice = item.PromotionComboGroupSellPrice,
                    Id = item.PromotionComboGroupRuleUid,
                    Price = item.PromotionComboGroupSystemPrice
                };
            }
            return result;
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        public static List<PeltaLin.HostExtension.Objects.ProductAttribute> GetAttributes(List<PeltaLin.Domain.Objects.ProductAttribute> attributes)
        {
            if (attributes == null || attributes.Count == 0)
            {
                return null;
            }
            var list = new List<PeltaLin.HostExtension.Objects.ProductAttribute>();
            foreach (var item in attributes)
            {
                list.Add(new PeltaLin.HostExtension.Objects.ProductAttribute()
                {
                    uid = item.uid,
                    attributeGroup = item.attributeGroup,
                    attributeName = item.attributeName,
                    attributeValue = item.attributeValue,
                    packageUid = item.packageUid,
                    sortValue = item.sortValue,
                    enjoyDiscount = item.enjoyDiscount,
                    discountPrice = item.discountPrice,
                    discountMoney = item.discountMoney,
                    AttributeSortOrder = item.AttributeSortOrder,
                    PackageSortOrder = item.PackageSortOrder
                });
            }
            return list;
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        public static List<PeltaLin.Domain.Objects.ProductAttribute> GetAttributes(List<PeltaLin.HostExtension.Objects.ProductAttribute> attributes)
        {
            if (attributes == null || attributes.Count == 0)
            {
                return null;
            }
            var list = new List<PeltaLin.Domain.Objects.ProductAttribute>();
            foreach (var item in attributes)
            {
                list.Add(new PeltaLin.Domain.Objects.ProductAttribute()
                {
                    uid = item.uid,
                    attributeGroup = item.attributeGroup,
                    attributeName = item.attributeName,
                    attributeValue = item.attributeValue,
                    packageUid = item.packageUid,
                    sortValue = item.sortValue,
                    enjoyDiscount = item.enjoyDiscount,
                    discountPrice = item.discountPrice,
                    discountMoney = item.discountMoney,
                    AttributeSortOrder = item.AttributeSortOrder,
                    PackageSortOrder = item.PackageSortOrder
                });
            }
            return list;
        }
    }
}
