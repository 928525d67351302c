using System.Collections.Generic;
using System.Linq;
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.BeverageDepositModule.Printer;
using PeltaLin.BeverageDepositModule.Views;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.UIKit.Controls;
using PosTouch;

using OperateType = PeltaLin.BeverageDepositModule.Models.OperateType;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    /// <summary>
    /// Opens the beverage deposit (酒水寄存) screens: the order list with today's pickups, the
    /// order editor for a new deposit or a deposit request, the take-out, deferment, back-to-stock
    /// and batch back-to-stock pages of an order, a customer's orders, the request orders'
    /// approval, void and detail; and prints the pickup reminder slip. Each screen opens over the
    /// window of the list (or the window that asked). Held in no part; written from its callers,
    /// shaped like the other modules' view controllers.
    /// </summary>
    public class ViewController
    {
        private INavigationWindowService listWindow;

        private System.Windows.Window Owner
        {
            get { return listWindow?.CurrentWindow; }
        }

        /// <summary>
        /// The order list (the module's main window).
        /// </summary>
        internal void OpenOrderListView(RequestBeverageDepositOrderArgs args)
        {
            var page = new OrderListPage(this);
            NavigationWindowService.ShowDialogWindow(page, args, out listWindow);
            listWindow = null;
        }

        /// <summary>
        /// A new deposit; true when it was saved.
        /// </summary>
        internal bool OnCreateOrder()
        {
            string msg;
            if (!BeverageDepositAuthHelper.TryCreateOrderWithManagerAuth(out msg))
            {
                Alert(msg);
                return false;
            }
            return ShowEditor(new OrderEditorViewModel(OperateType.Add), NewDepositFooterMode.Normal);
        }

        /// <summary>
        /// A deposit request (an employee without the right to deposit asks a manager); true when
        /// it was sent.
        /// </summary>
        internal bool OpenCreateRequestOrder()
        {
            string msg;
            if (!BeverageDepositAuthHelper.TryApplyRequestWithManagerAuth(out msg))
            {
                Alert(msg);
                return false;
            }
            return ShowEditor(new OrderEditorViewModel(OperateType.Add), NewDepositFooterMode.CreateRequest);
        }

        internal bool OnRenewOrder(BeverageDepositOrder order)
        {
            return ShowEditor(new OrderEditorViewModel(OperateType.Renew, order), NewDepositFooterMode.Normal);
        }

        internal bool OnEditOrder(BeverageDepositOrder order)
        {
            string msg;
            if (!BeverageDepositAuthHelper.TryEditOrderWithManagerAuth(out msg))
            {
                Alert(msg);
                return false;
            }
            return ShowEditor(new OrderEditorViewModel(OperateType.Edit, order), NewDepositFooterMode.Edit);
        }

        /// <summary>
        /// Take-out of a chosen order (today's pickups, the order list).
        /// </summary>
        internal void OnCheck(BeverageDepositOrder order)
        {
            NavigationWindowService.ShowDialogWindow(new TakeOutView { DataContext = new OrderEditorViewModel(OperateType.TackOut, order) }, Owner);
        }

        /// <summary>
        /// Take-out asked for by a pickup reminder: the reminded quantities are filled in.
        /// </summary>
        internal void OnTakeOut(BeverageDepositOrder order, BeverageDepositTakeOutRemindNotify remind)
        {
            var viewModel = new OrderEditorViewModel(OperateType.TackOut, order);
            foreach (var product in remind?.products ?? new List<TakeOutProduct>())
            {
                var item = viewModel.Items.FirstOrDefault(o => o.uid == product.productUid);
                if (item != null)
                {
                    item.TakeoutQuantity = System.Math.Min(product.quantity, item.RemainQuantity);
                }
            }
            NavigationWindowService.ShowDialogWindow(new TakeOutView { DataContext = viewModel }, Owner);
        }

        internal void OnDeferment(BeverageDepositOrder order)
        {
            NavigationWindowService.ShowDialogWindow(new DefermentView { DataContext = new OrderEditorViewModel(OperateType.ChangeExpiredDate, order) }, Owner);
        }

        internal void OnBackToInventory(BeverageDepositOrder order)
        {
            NavigationWindowService.ShowDialogWindow(new BackToInventoryView { DataContext = new OrderEditorViewModel(OperateType.TackOut, order) }, Owner);
        }

        internal void OnBatchBackToInventory()
        {
            NavigationWindowService.ShowDialogWindow(new BatchBackToInventoryView { DataContext = new BatchBackToInventoryViewModel(), ViewController = this }, Owner);
        }

        /// <summary>
        /// The prices the chosen lines return to stock at; true when the batch return went through.
        /// </summary>
        internal bool? OnBatchBackPrice(BatchBackToInventoryViewModel viewModel)
        {
            var page = new BatchBackPriceView { DataContext = viewModel };
            var result = NavigationWindowService.ShowDialogWindow(page, Owner);
            return result == true || viewModel.IsBatchBackDone;
        }

        /// <summary>
        /// A customer's orders, when a pickup of today has several.
        /// </summary>
        internal void OnSelectCustomerOrder(IEnumerable<BeverageDepositOrder> orders, Consumer consumer)
        {
            NavigationWindowService.ShowDialogWindow(new ConsumerTodayTakeOutListView { DataContext = new ConsumerTakeOutOrderListViewModel(this, orders, consumer) }, Owner);
        }

        /// <summary>
        /// Prints the slip of a self-service pickup reminder (the bottles the customer asked for).
        /// </summary>
        internal void OnPrint(BeverageDepositOrder order, OperateType operateType, BeverageDepositTakeOutRemindNotify remind)
        {
            if (order == null || operateType != OperateType.TakeOutRemind)
            {
                return;
            }
            var viewModel = new OrderEditorViewModel(OperateType.TackOut, order);
            foreach (var item in viewModel.Items)
            {
                item.TakeoutQuantity = remind?.products?.Where(o => o.productUid == item.uid).Sum(o => o.quantity) ?? 0m;
            }
            var template = new TakeOutRemindDataTemplate();
            template.SetTemplate(order.orderNo, order.customerName, order.customerTel, order.tableNo, viewModel.Items.Where(o => o.TakeoutQuantity > 0).ToList());
            AppPrinter.getAppPrinter().AddTagTicketItem(PrintAction.Ticket, template, new TakeOutRemindDataReader());
        }

        /// <summary>
        /// Approves a request: the deposit it asks for is made (or changed), then the request is
        /// marked approved.
        /// </summary>
        internal void OnConfirmRequestOrder(BeverageDepositRequestOrderDto requestOrder)
        {
            string msg;
            if (!BeverageDepositAuthHelper.CanConfirmRequest() && !RequestManagerAuth(BeverageDepositAuthHelper.ConfirmRequestVerify()))
            {
                Alert("您没有确认酒水寄存申请单权限！".Localize());
                return;
            }
            var service = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
            var order = BeverageDepositRequestOrderMapper.ToConfirmedOrder(requestOrder, requestOrder.beverageDepositOrderUid);
            if (!service.AddOrUpdateBeverageDepositOrder(order, requestOrder.beverageDepositOrderUid == 0, out msg))
            {
                Alert(msg);
                return;
            }
            requestOrder.status = BeverageDepositRequestOrderPolicy.StatusConfirmed;
            requestOrder.auditorCashierUid = Cashier.Current?.UId;
            requestOrder.auditorCashierName = Cashier.Current?.Name;
            if (!service.UpdateBeverageDepositRequestOrder(requestOrder, out msg))
            {
                Alert(msg);
            }
        }

        /// <summary>
        /// Voids a request with the reason the cashier gives.
        /// </summary>
        internal void OnVoidRequestOrder(BeverageDepositRequestOrderDto requestOrder)
        {
            var page = new VoidRequestOrderRemarkPage(requestOrder.requestOrderNo);
            NavigationWindowService.ShowDialogWindow(page, Owner);
            if (page.DialogResult != MessageBoxResult.OK)
            {
                return;
            }
            string msg;
            if (!InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>().DeleteBeverageDepositRequestOrder(requestOrder.uid, page.Remark, out msg))
            {
                Alert(msg);
            }
        }

        /// <summary>
        /// Shows an audited request as the order it made (read only).
        /// </summary>
        internal void OnViewRequestOrder(BeverageDepositRequestOrderDto requestOrder)
        {
            var dto = BeverageDepositRequestOrderMapper.ToConfirmedOrder(requestOrder, requestOrder.beverageDepositOrderUid);
            var order = new BeverageDepositOrder
            {
                uid = dto.orderUid,
                orderNo = dto.orderNo,
                customerName = dto.customerName,
                customerTel = dto.customerTel,
                customerUid = dto.customerUid,
                customerNumber = dto.customerNumber,
                tableNo = dto.tableNo,
                areaNumber = dto.areaNumber,
                remark = dto.remark,
                orderItems = (dto.items ?? new List<BeverageDepositOrderItem>()).Select(o => { o.status = (int)OrderItemStatus.InProgress; return o; }).ToArray()
            };
            ShowEditor(new OrderEditorViewModel(OperateType.Edit, order), NewDepositFooterMode.ViewOnly);
        }

        /// <summary>
        /// Asks for a manager who holds the right (the cashier manager's dialog).
        /// </summary>
        private static bool RequestManagerAuth(CashierAuthVerify verify)
        {
            var eventArgs = new RequestCashierManagerEventArgs { CashierAuthVerify = verify, EnableUseCashierManagerAuth = true };
            new RequestCashierManagerEvent().RaiseEvent(eventArgs);
            return eventArgs.IsSuccessed;
        }

        private bool ShowEditor(OrderEditorViewModel viewModel, NewDepositFooterMode mode)
        {
            var page = new OrderEditorPage(viewModel, mode);
            NavigationWindowService.ShowDialogWindow(page, Owner);
            return page.Saved;
        }

        private void Alert(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            messageController.SetOwner(Owner);
            messageController.Alert(msg);
        }
    }
}
