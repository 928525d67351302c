/*
 * Turns three kinds of web order into an OrderDetailViewModel: socket-delivered normal orders,
 * group-purchase orders and bargain orders. The view model holds a fresh local Ticket, its
 * TicketItems and one ProductItemViewModel per item for display. Each overload stamps the current
 * cashier and one shared timestamp onto the ticket and its items. Products are looked up through
 * the IProductRepository resolved from ObjectsContainer. Missing input, or a product missing from
 * the catalog for a group purchase, returns a blank view model whose Ticket and item lists stay
 * unset.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.WebOrderModule.WriteOff.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.WebOrderModule.WriteOff
{
	public static class OrderDataParse
	{
		public static OrderDetailViewModel Get(SocketOrderInfo socketOrderInfo)
		{
			OrderDetailViewModel orderDetailViewModel = new OrderDetailViewModel();
			// Needs both the order header and a non-empty item list, otherwise the blank model is
			// returned.
			if (socketOrderInfo == null || socketOrderInfo.productOrder == null || socketOrderInfo.productOrderItemList == null || socketOrderInfo.productOrderItemList.Count == 0)
			{
				return orderDetailViewModel;
			}
			SocketOrder productOrder = socketOrderInfo.productOrder;
			// This writes the item list onto the caller's productOrder, so the header object is
			// changed in place.
			productOrder.orderItems = socketOrderInfo.productOrderItemList;
			orderDetailViewModel.OrderType = OrderType.Normal;
			// HasWriteOff is true only when the order State equals 4. LineUp and DoWriteOff in the
			// detail view model both read it.
			orderDetailViewModel.HasWriteOff = (productOrder.State == 4);
			orderDetailViewModel.CreateDateTime = productOrder.time;
			orderDetailViewModel.SocketOrderInfo = socketOrderInfo;
			// One timestamp is taken so the ticket and every item carry the same Datetime.
			DateTime now = DateTime.Now;
			orderDetailViewModel.Ticket = new Ticket
			{
				UId = UIdGenerator.CreateNew(),
				CashierId = Cashier.Current.UId,
				Datetime = now,
				SdkCashier = Cashier.Current,
				TotalAmount = productOrder.TotalAmount,
				Customer = productOrder.CustomerName,
				CustomerTel = productOrder.CustomerTel,
				CustomerNumber = productOrder.CustomerNumber,
				Remark = productOrder.Comment,
				WebOrderNO = productOrder.OrderNO,
				Discount = productOrder.Discount,
				TotalProfit = productOrder.TotalProfit,
				ServiceFee = (decimal?)productOrder.ServiceFee,
				ShippingFee = (decimal?)productOrder.ShippingFee,
				daySeq = productOrder.daySeq
			};
			List<TicketItem> list = new List<TicketItem>();
			// Products are fetched in one batch, and a null ProductUid is requested as 0.
			IEnumerable<Product> enumerable = ObjectsContainer.GetObject<IProductRepository>(false).GetPoductListByUids(from T in productOrder.orderItems
			select T.ProductUid ?? 0L);
			foreach (SocketOrderItem current in productOrder.orderItems)
			{
				// The match compares against the nullable ProductUid, so an item with a null uid
				// never matches. Such an item, like any item whose product is not found, is
				// dropped without notice. Items repeating a uid each get their own ticket item.
				Product product = enumerable.FirstOrDefault((Product T) => (long?)T.uId == current.ProductUid);
				if (product != null)
				{
					TicketItem ticketItem = new TicketItem();
					ticketItem.UId = UIdGenerator.CreateNew();
					// A missing quantity counts as 1, so ProductQuantity null gives Quantity 1.0m.
					// Price, barcode and name come from the local catalog product, not from the
					// order item.
					ticketItem.Quantity = (decimal)(current.ProductQuantity ?? 1.0);
					ticketItem.SellPrice = product.sellPrice;
					ticketItem.Barcode = product.barcode;
					ticketItem.Name = product.name;
					ticketItem.ProductUId = product.uId;
					ticketItem.SdkProduct = product;
					ticketItem.Datetime = now;
					list.Add(ticketItem);
				}
			}
			orderDetailViewModel.TicketItems = list;
			orderDetailViewModel.Products = new ObservableCollection<ProductItemViewModel>(list.Select((TicketItem T) => new ProductItemViewModel(T)));
			return orderDetailViewModel;
		}

		public static OrderDetailViewModel Get(GroupPurchaseOrderDetail order)
		{
			OrderDetailViewModel orderDetailViewModel = new OrderDetailViewModel();
			if (order == null)
			{
				return orderDetailViewModel;
			}
			// A group-purchase order carries exactly one product. If it is not in the local
			// catalog, the blank model is returned.
			Product productByUId = ObjectsContainer.GetObject<IProductRepository>(false).GetProductByUId(order.productUid);
			if (productByUId == null)
			{
				return orderDetailViewModel;
			}
			orderDetailViewModel.OrderType = OrderType.TG_PT;
			orderDetailViewModel.CreateDateTime = order.createDatetime;
			DateTime now = DateTime.Now;
			orderDetailViewModel.Ticket = new Ticket
			{
				UId = UIdGenerator.CreateNew(),
				WebOrderNO = order.uid.ToString(),
				CashierId = Cashier.Current.UId,
				Datetime = now,
				SdkCashier = Cashier.Current,
				TotalAmount = order.totalAmount,
				Remark = order.remark,
				ReservationTel = order.consigneeTel,
				Customer = order.consigneeName,
				CustomerTel = order.consigneeTel
			};
			List<TicketItem> list = new List<TicketItem>();
			// Unlike the normal path, price, barcode and name come from the order itself. The
			// catalog product is only attached as SdkProduct.
			list.Add(new TicketItem
			{
				UId = UIdGenerator.CreateNew(),
				Quantity = (decimal)order.quantity,
				SellPrice = order.sellPrice,
				Barcode = order.productBarcode,
				Name = order.productName,
				ProductUId = order.productUid,
				SdkProduct = productByUId,
				Datetime = now
			});
			orderDetailViewModel.TicketItems = list;
			orderDetailViewModel.Products = new ObservableCollection<ProductItemViewModel>(list.Select((TicketItem T) => new ProductItemViewModel(T)));
			return orderDetailViewModel;
		}

		public static OrderDetailViewModel Get(BargainOrderDetail order)
		{
			OrderDetailViewModel orderDetailViewModel = new OrderDetailViewModel();
			if (order == null || order.items == null || order.items.Count == 0)
			{
				return orderDetailViewModel;
			}
			orderDetailViewModel.OrderType = OrderType.KJ;
			orderDetailViewModel.CreateDateTime = order.createDatetime;
			DateTime now = DateTime.Now;
			// pickerTel and ReservationTel both take the consignee phone, while Customer and
			// CustomerTel take the customer's own details.
			orderDetailViewModel.Ticket = new Ticket
			{
				UId = UIdGenerator.CreateNew(),
				WebOrderNO = order.uid.ToString(),
				CashierId = Cashier.Current.UId,
				pickerTel = order.consigneeTel,
				pickerName = order.consigneeName,
				Datetime = now,
				SdkCashier = Cashier.Current,
				TotalAmount = order.totalAmount,
				ReservationTel = order.consigneeTel,
				Customer = order.customerName,
				CustomerTel = order.customerTel
			};
			List<TicketItem> list = new List<TicketItem>();
			IEnumerable<Product> enumerable = ObjectsContainer.GetObject<IProductRepository>(false).GetPoductListByUids(from T in order.items
			select T.productUid);
			foreach (BargainOrderDetailItem current in order.items)
			{
				// Items whose product is missing from the catalog are skipped. Quantity and price
				// come straight from the bargain item.
				Product product = enumerable.FirstOrDefault((Product T) => T.uId == current.productUid);
				if (product != null)
				{
					list.Add(new TicketItem
					{
						UId = UIdGenerator.CreateNew(),
						Quantity = current.productQuantity,
						SellPrice = current.productSellPrice,
						Barcode = current.productBarcode,
						Name = current.productName,
						ProductUId = current.productUid,
						SdkProduct = product,
						Datetime = now
					});
				}
			}
			orderDetailViewModel.TicketItems = list;
			orderDetailViewModel.Products = new ObservableCollection<ProductItemViewModel>(list.Select((TicketItem T) => new ProductItemViewModel(T)));
			return orderDetailViewModel;
		}
	}
}
