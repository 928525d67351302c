using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch._Model;
using PosTouch.ViewModels.AddInventory;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.ViewModels.ChineseFoodPage.AreaSelect;
using PosTouch.ViewModels.Products.ProductEditor;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using PosTouch.Views.ChildViews.ChineseFoodPage.AreaSelect;
using PosTouch.Views.ChildViews.Products.NewProductEditor;
using PosTouch.Views.Pages;

namespace PosTouch
{
    /// <summary>
    /// The selling screen's requests the till answers with its own screens (subscribed by the start, as
    /// ChineseFoodSpaceManageViewModel subscribes to the host's events): hanging the cart's order and taking
    /// a held order back (RequestHangOrderEvent: the held orders in posDB, chosen in ucTakeOrderList), the
    /// table picker (RequestRestaurantTableEvent: AreaTableSelectWindow), the product editor for an unknown
    /// code or a product of the product list (ProductEditorModuleEvent) and the change of table of the
    /// cart's editor bar (ShoppingcartEditorBarItemEvent: HuanTaiEditWindow).
    /// </summary>
    internal static class SellingRequests
    {
        internal static void Subscribe()
        {
            new RequestHangOrderEvent().AddEventHandler(OnRequestHangOrder, ThreadOption.PublisherThread);
            new RequestRestaurantTableEvent().AddEventHandler(OnRequestRestaurantTable, ThreadOption.PublisherThread);
            ProductEditorModuleEvent.Current.AddEventHandler(OnRequestProductEditor, ThreadOption.PublisherThread);
            new ShoppingcartEditorBarItemEvent().AddEventHandler(OnShoppingcartEditorBarItem, ThreadOption.PublisherThread);
        }

        /// <summary>
        /// Hang order: the cart of the selling screen is held; take order: the held order picked in the
        /// held-order list comes back into the cart; start using table: the screen's table picker.
        /// </summary>
        private static void OnRequestHangOrder(RequestHangOrderArgs args)
        {
            var screen = ShoppingcartPage.frm;
            if (args == null || screen == null || screen.IsDisposed)
            {
                return;
            }
            string msg = null;
            switch ((HangOrderOperateTypeEnum)args.HangOrderOperateType)
            {
                case HangOrderOperateTypeEnum.HangOrder:
                    if (HangOrder(screen.ShoppingcartInstance, out msg))
                    {
                        screen.refreshCustomer(false, false);
                    }
                    break;
                case HangOrderOperateTypeEnum.TakeOrder:
                    var markNo = ChooseHeldOrder();
                    if (markNo > 0 && TakeOrder(screen.ShoppingcartInstance, markNo, out msg))
                    {
                        screen.refreshCustomer(false, false);
                    }
                    break;
                case HangOrderOperateTypeEnum.StartUsingTable:
                    screen.StartUsingTable(null, EventArgs.Empty);
                    break;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                AppMessageBox.Show(msg);
            }
        }

        /// <summary>The mark of the held order picked in the held-order list (0 when none is).</summary>
        private static long ChooseHeldOrder()
        {
            long markNo = 0;
            using (var list = new ucTakeOrderList { Dock = DockStyle.Fill })
            using (var form = new Form { Text = "取单".Localize(), StartPosition = FormStartPosition.CenterParent, ClientSize = list.Size })
            {
                form.Controls.Add(list);
                list.OrderRequested += (action, mark) =>
                {
                    markNo = mark;
                    form.DialogResult = DialogResult.OK;
                };
                return form.ShowDialogEx() == DialogResult.OK ? markNo : 0;
            }
        }

        /// <summary>
        /// Holds the cart's lines in posDB (hangOrder, hangOrderItem) under the next free mark, or under
        /// the mark of the held order the cart was taken from (it is written again), and empties the cart.
        /// </summary>
        internal static bool HangOrder(ShoppingcartInstance cart, out string msg)
        {
            msg = null;
            var ticket = cart?.Shoppingcart;
            if (ticket?.Items == null || !ticket.Items.Any())
            {
                msg = "购物车中没有商品！".Localize();
                return false;
            }
            var repository = ObjectsContainer.GetObject<IHangOrderRepository>();
            HangOrder order;
            List<HangOrderItem> items;
            ObjectsContainer.GetObject<IHangOrderService>().SetTemporaryTicket(ticket, out order, out items);
            order.HangOrderType = HangOrderType.Default;
            order.AreaUId = null;
            order.Remark = ticket.Remark;
            order.saleGuiderList = ticket.saleGuiderList;
            order.CustomerNumber = cart.Customer?.Number;
            order.Customer = cart.Customer?.Name;
            order.MarkNo = GlobalProperty.CURRENTTAKEORDERMARKNO;
            if (order.MarkNo > 0)
            {
                foreach (var held in repository.GetAllHangOrdersByMarkNO(order.MarkNo))
                {
                    repository.DeleteHangOrderByHangOrderUid(held.UId);
                }
            }
            else
            {
                order.MarkNo = repository.GetAllHangOrdersForAppointment().Select(o => o.MarkNo).DefaultIfEmpty(0).Max() + 1;
            }
            if (!repository.AddHangOrder(order) || !repository.AddHangOrderItems(items))
            {
                msg = "挂单失败！".Localize();
                return false;
            }
            cart.SystemClear("挂单".Localize());
            GlobalProperty.CURRENTTICKET = cart.Shoppingcart;
            GlobalProperty.CURRENTTAKEORDERMARKNO = 0;
            return true;
        }

        /// <summary>
        /// The held order of the mark back into the (empty) cart: its lines at their held price and
        /// quantity, its remark and guiders. The held order stays in posDB until the sale is paid
        /// (frmCashier removes the orders of GlobalProperty.CURRENTTAKEORDERMARKNO).
        /// </summary>
        internal static bool TakeOrder(ShoppingcartInstance cart, long markNo, out string msg)
        {
            msg = null;
            if (cart.Shoppingcart?.Items != null && cart.Shoppingcart.Items.Any())
            {
                msg = "购物车中有商品，请先挂单或清空！".Localize();
                return false;
            }
            var repository = ObjectsContainer.GetObject<IHangOrderRepository>();
            var orders = repository.GetAllHangOrdersByMarkNO(markNo);
            if (orders == null || !orders.Any())
            {
                msg = "挂单不存在！".Localize();
                return false;
            }
            var products = ObjectsContainer.GetObject<IProductRepository>();
            var lines = new List<V_TicketItem>();
            foreach (var item in orders.SelectMany(o => repository.GetHangOrderItemsByHangOrderUid(o.UId)).OrderBy(i => i.Sort))
            {
                // a line without product (the till's no-barcode product) is rebuilt at its held price
                var product = products.GetProductByUId(item.ProductUId) ?? new Product
                {
                    uId = item.ProductUId,
                    barcode = item.Barcode,
                    name = Product.NULL_BARCODE_PRODUCT_NAME,
                    IsNotBarcodeProduct = true,
                    buyPrice = item.CurrPrice,
                    sellPrice = item.CurrPrice,
                    customerPrice = item.CurrPrice
                };
                var line = cart.BuildShoppingcartItem(product, item.Quantity);
                line.Price = item.CurrPrice;
                line.ManualDiscount = item.ManualDiscount;
                line.Remark = item.Remarks;
                line.GuiderList = item.GuiderList;
                lines.Add(line);
            }
            var ticket = new V_Ticket { Items = lines, Remark = orders[0].Remark, saleGuiderList = orders[0].saleGuiderList };
            cart.Init(ticket, cart.Customer);
            GlobalProperty.CURRENTTICKET = ticket;
            GlobalProperty.CURRENTTAKEORDERMARKNO = markNo;
            cart.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
            return true;
        }

        /// <summary>The table picked in the table picker (its area with it).</summary>
        private static void OnRequestRestaurantTable(RequestRestaurantTableArgs args)
        {
            if (args == null)
            {
                return;
            }
            var viewModel = new AreaTableSelectWindowViewModel();
            var window = new AreaTableSelectWindow(viewModel);
            viewModel.OnTableSelected = table => window.DialogResult = true;
            window.SetOwner(args);
            if (window.ShowDialog() != true || viewModel.SelectedTable == null)
            {
                return;
            }
            args.SelectedTable = ObjectsContainer.GetObject<IRestaurantTableRepository>().GetRestaurantTableByUId(viewModel.SelectedTable.Id);
            args.SelectedArea = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>().GetByUid(viewModel.SelectedTable.AreaId);
            args.HasSelected = args.SelectedTable != null;
        }

        /// <summary>
        /// A product of the product list opens in the product editor window; a code no product has opens
        /// the new-product editor of the edition (as the goods-in screen's "no product found"), and the
        /// product created goes back to the caller.
        /// </summary>
        private static void OnRequestProductEditor(ProductEditorModuleArgs args)
        {
            if (args == null)
            {
                return;
            }
            if (args.productUId > 0)
            {
                var product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(args.productUId);
                if (product != null && ProductEditorWindow.ShowDialog(new ProductEditorForFreshViewModel(product)) == true)
                {
                    args.product = product;
                }
                return;
            }
            var editor = new NoGoodsFoundViewModel(args.barCode ?? args.productName ?? string.Empty);
            if (editor.ConfirmCommand())
            {
                args.product = editor.TempProductList.FirstOrDefault();
            }
        }

        /// <summary>换台 of the editor bar: the change-table window.</summary>
        private static void OnShoppingcartEditorBarItem(ShoppingcartEditorBarItemEventArgs args)
        {
            if (args == null || args.EventAction != BarItemEventAction.ShoppingcartEditorBarPendingOrderBarItem)
            {
                return;
            }
            new HuanTaiEditWindow(new HuanTaiEditViewModel()).ShowDialogEx();
        }
    }
}
