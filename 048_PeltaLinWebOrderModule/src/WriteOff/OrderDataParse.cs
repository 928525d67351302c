/*
 * Builds an OrderDetailViewModel from one of three order sources: a socket order whose items
 * arrive in a separate list, a group-purchase detail, or a bargain detail. Each overload returns
 * an empty view model, not null, when its input is missing or unusable. Otherwise it fills the
 * order fields and creates a new Ticket stamped with Cashier.Current. It takes one DateTime.Now
 * reading and uses it for both the ticket and its items. Products are fetched through the
 * IProductRepository from ObjectsContainer. The socket overload also changes the incoming order:
 * it copies the item list onto productOrder and may write a generated daySeq back onto it.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.WebOrderModule.WriteOff.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.WebOrderModule.WriteOff
{
    public static class OrderDataParse
    {
        public static OrderDetailViewModel Get(SocketOrderInfo socketOrderInfo, OrderType orderType, long orderUid)
        {
            OrderDetailViewModel orderDetailViewModel = new OrderDetailViewModel();

            // An order with no items counts as unusable, so the caller gets a view model with no
            // OrderUid, Ticket or items set.
            if (socketOrderInfo == null
                || socketOrderInfo.productOrder == null
                || socketOrderInfo.productOrderItemList == null
                || socketOrderInfo.productOrderItemList.Count == 0)
            {
                return orderDetailViewModel;
            }



            orderDetailViewModel.OrderUid = orderUid;
            // 小票
            var socketOrder = socketOrderInfo.productOrder;
            orderDetailViewModel.OrderNo = socketOrder.OrderNO;
            // This has to run before the product lookup further down, because that lookup and the
            // item loop read socketOrder.orderItems. The assignment persists on the caller's
            // object.
            socketOrder.orderItems = socketOrderInfo.productOrderItemList; // 新模型的订单明细放在单独的列表里，所以需要手动赋值。
            orderDetailViewModel.OrderType = orderType;
            orderDetailViewModel.HasWriteOff = socketOrder.State == 4 && socketOrder.kdsState == 15;
            orderDetailViewModel.State = socketOrder.State;
            orderDetailViewModel.KdsState = socketOrder.kdsState;
            orderDetailViewModel.CreateDateTime = socketOrder.time;
            orderDetailViewModel.SocketOrderInfo = socketOrderInfo;
            
            // One timestamp is shared so the ticket and every ticket item carry the same Datetime.
            DateTime now = DateTime.Now;
            Ticket ticket = new Ticket();
            ticket.UId = UIdGenerator.CreateNew();

            ticket.CashierId = Cashier.Current.UId;
            ticket.Datetime = now;

            ticket.SdkCashier = Cashier.Current;

            ticket.TotalAmount = socketOrder.TotalAmount;
            ticket.Customer = socketOrder.CustomerName;
            ticket.CustomerTel = socketOrder.CustomerTel;
            ticket.CustomerNumber = socketOrder.CustomerNumber;
            ticket.Remark = socketOrder.Comment;

            ticket.WebOrderNO = socketOrder.OrderNO;
            ticket.Discount = socketOrder.Discount;
            ticket.TotalProfit = socketOrder.TotalProfit;
            ticket.TaxFee = socketOrder.TaxFee;
            ticket.ServiceFee = socketOrder.ServiceFee;
            ticket.ShippingFee = socketOrder.ShippingFee;

            // A day sequence is generated only for TG_PT orders that are not yet written off and
            // have no daySeq. An existing daySeq is never overwritten. Because the result is
            // stored on socketOrder, a later call with the same object reuses it.
            if (orderType == OrderType.TG_PT && !orderDetailViewModel.HasWriteOff && string.IsNullOrEmpty(socketOrder.daySeq))
            {
                var brandService = BrandNumberGeneratorFactory.Create();
                var userConfRepo = ObjectsContainer.GetObject<IUserConfigRepository>();
                
                // 只有在配置未开启时才生成
                bool noDayCatchEnabled = userConfRepo.EqualsValue(UserConfigKeys.NoDayCatch, "1");
                
                if (!noDayCatchEnabled)
                {
                    // 构建SN
                    string sn = TicketSNBuilder.GetProductOrderSn(socketOrder.OrderNO);
                    
                    // 生成外卖单号
                    var brandSettings = brandService.GetBrandSettings();
                    string prefix = brandSettings.BrandPrefix;
                    
                    // If auto-generation is off, daySeq stays empty even for an eligible order.
                    // With a prefix of "XY" and a generated number "012" the result is "XY012";
                    // with an empty or null prefix it is just "012".
                    if (brandSettings.IsAutoGenerateBrandEnabled)
                    {
                        string generatedNumber = brandService.GenerateBrandNumber(sn);
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            socketOrder.daySeq = prefix + generatedNumber;
                        }
                        else
                        {
                            socketOrder.daySeq = generatedNumber;
                        }
                    }
                }
            }
            // The ticket gets daySeq after any generation above. Sn is set to the raw order
            // number, not to the sn built for numbering.
            ticket.daySeq = socketOrder.daySeq;
            ticket.Sn = socketOrder.OrderNO;

            orderDetailViewModel.Ticket = ticket;

            List<TicketItem> ticketItems = new List<TicketItem>();
            // All products are fetched in a single batch call. A line with a null ProductUid is
            // requested as 0, and lines whose product is not in the result are skipped by the loop
            // below.
            var products = ObjectsContainer.GetObject<IProductRepository>().GetPoductListByUids(socketOrder.orderItems.Select(T => T.ProductUid == null ? 0 : (long)T.ProductUid));
            var productItemViewModels = new List<ProductItemViewModel>();
            foreach (var item in socketOrder.orderItems)
            {
                var foundProduct = products.FirstOrDefault(T => T.uId == item.ProductUid);
                if (foundProduct == null)
                {
                    continue;
                }
                // Price, barcode and name come from the product record, not the order line. A null
                // ProductQuantity counts as 1.
                TicketItem ticketItem = new TicketItem
                {
                    UId = UIdGenerator.CreateNew(),
                    Quantity = (decimal)(item.ProductQuantity == null ? 1 : item.ProductQuantity),
                    SellPrice = foundProduct.sellPrice,
                    Barcode = foundProduct.barcode,
                    Name = foundProduct.name,
                    ProductUId = foundProduct.uId,
                    SdkProduct = foundProduct,
                    Datetime = now,
                };
                ticketItems.Add(ticketItem);
                // Refund info is attached only for a positive RefundQuantity. For example, a
                // RefundQuantity of 2 yields a RefundInfo of 2 carrying the line's State as
                // RefundState.
                if (item.RefundQuantity != null && item.RefundQuantity > 0)
                {
                    RefundInfo refundInfo = new RefundInfo
                    {
                        RefundQuantity = Convert.ToDecimal(item.RefundQuantity),
                        RefundState = item.State,
                        ProductUid = foundProduct.uId,
                    };
                    productItemViewModels.Add(new ProductItemViewModel(ticketItem, refundInfo));
                }
                else
                {
                    productItemViewModels.Add(new ProductItemViewModel(ticketItem));
                }
            }
            // TicketItems and Products are built in the same loop, so they line up one to one and
            // in order.
            orderDetailViewModel.TicketItems = ticketItems;
            orderDetailViewModel.Products = new System.Collections.ObjectModel.ObservableCollection<ProductItemViewModel>(productItemViewModels);

            return orderDetailViewModel;
        }

        /// <summary>
        /// A group-purchase order holds a single product. If that product is not found in the
        /// repository, the view model comes back empty. Unlike the socket overload, price, barcode
        /// and name come from the order, and the product record is used only as SdkProduct.
        /// </summary>
        public static OrderDetailViewModel Get(GroupPurchaseOrderDetail order)
        {
            // 小票
            OrderDetailViewModel detailViewModel = new OrderDetailViewModel();
            if (order == null)
            {
                return detailViewModel;
            }
            var item = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(order.productUid);
            if (item == null)
            {
                return detailViewModel;
            }
            detailViewModel.OrderType = OrderType.TG_PT;
            detailViewModel.CreateDateTime = order.createDatetime;
            detailViewModel.OrderUid = order.uid;

            DateTime now = DateTime.Now;
            Ticket ticket = new Ticket();
            ticket.UId = UIdGenerator.CreateNew();
            // No order number is read from this source, so the order uid as text serves as
            // WebOrderNO.
            ticket.WebOrderNO = order.uid.ToString();
            ticket.CashierId = Cashier.Current.UId;
            ticket.Datetime = now;

            ticket.SdkCashier = Cashier.Current;

            ticket.TotalAmount = order.totalAmount;
            ticket.Remark = order.remark;
            // consigneeTel fills both ReservationTel and CustomerTel.
            ticket.ReservationTel = order.consigneeTel;
            ticket.Customer = order.consigneeName;
            ticket.CustomerTel = order.consigneeTel;
            detailViewModel.Ticket = ticket;

            List<TicketItem> ticketItems = new List<TicketItem>();
            var productItem = new TicketItem
            {
                UId = UIdGenerator.CreateNew(),
                Quantity = (decimal)order.quantity,
                SellPrice = order.sellPrice,
                Barcode = order.productBarcode,
                Name = order.productName,
                ProductUId = order.productUid,
                SdkProduct = item,
                Datetime = now,
            };
            ticketItems.Add(productItem);
            detailViewModel.TicketItems = ticketItems;
            detailViewModel.Products = new System.Collections.ObjectModel.ObservableCollection<ProductItemViewModel>(ticketItems.Select(T => new ProductItemViewModel(T)));

            return detailViewModel;
        }

        /// <summary>
        /// Consignee details go to the picker fields, while the customer fields come from
        /// customerName and customerTel. Lines whose product is missing are skipped. If every line
        /// is skipped, the result still has its order fields and ticket but no items.
        /// </summary>
        public static OrderDetailViewModel Get(BargainOrderDetail order)
        {
            // 小票
            OrderDetailViewModel detailViewModel = new OrderDetailViewModel();
            if (order == null || order.items == null || order.items.Count == 0)
            {
                return detailViewModel;
            }
            detailViewModel.OrderType = OrderType.KJ;
            detailViewModel.CreateDateTime = order.createDatetime;
            detailViewModel.OrderUid = order.uid;

            DateTime now = DateTime.Now;
            Ticket ticket = new Ticket();
            ticket.UId = UIdGenerator.CreateNew();
            ticket.WebOrderNO = order.uid.ToString();
            ticket.CashierId = Cashier.Current.UId;
            ticket.pickerTel = order.consigneeTel;
            ticket.pickerName = order.consigneeName;
            ticket.Datetime = now;

            ticket.SdkCashier = Cashier.Current;

            ticket.TotalAmount = order.totalAmount;
            ticket.ReservationTel = order.consigneeTel;
            ticket.Customer = order.customerName;
            ticket.CustomerTel = order.customerTel;
            detailViewModel.Ticket = ticket;

            List<TicketItem> ticketItems = new List<TicketItem>();
            // One batch lookup is followed by a per-line match against the result, as in the
            // socket overload. Price and name still come from the bargain line.
            var items = ObjectsContainer.GetObject<IProductRepository>().GetPoductListByUids(order.items.Select(T => T.productUid));
            foreach (var bargainItem in order.items)
            {
                var item = items.FirstOrDefault(T => T.uId == bargainItem.productUid);
                if (item == null)
                {
                    continue;
                }
                var productItem = new TicketItem
                {
                    UId = UIdGenerator.CreateNew(),
                    Quantity = bargainItem.productQuantity,
                    SellPrice = bargainItem.productSellPrice,
                    Barcode = bargainItem.productBarcode,
                    Name = bargainItem.productName,
                    ProductUId = bargainItem.productUid,
                    SdkProduct = item,
                    Datetime = now,
                };
                ticketItems.Add(productItem);
            }
            detailViewModel.TicketItems = ticketItems;
            detailViewModel.Products = new System.Collections.ObjectModel.ObservableCollection<ProductItemViewModel>(ticketItems.Select(T => new ProductItemViewModel(T)));

            return detailViewModel;
        }
    }
}
