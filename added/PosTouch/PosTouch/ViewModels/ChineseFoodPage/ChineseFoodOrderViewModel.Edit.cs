using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The order screen's edits of the open order the part files (ChineseFoodOrderViewModel.cs) make: the order
    /// priced again, saved to the host (ModifyPendingOrder, 2002) with the kitchen and log data of the change,
    /// the remark asked for, the whole order returned, and the screen reloaded.
    /// </summary>
    public partial class ChineseFoodOrderViewModel
    {
        private string remark;

        /// <summary>The remark of the order (the reason given for the last edit, once one is asked for).</summary>
        public string Remark
        {
            get { return remark; }
            set { remark = value; RaiseNotifyPropertyChanged("Remark"); }
        }

        /// <summary>
        /// Shows the table again: the given order (else, when refresh is asked, the table's order as the host
        /// holds it now) on the given status (else the screen's own, read again when refreshing).
        /// </summary>
        public void InitData(PendingOrderExtend pendingOrder, TableStatus status, bool refresh)
        {
            status = status ?? TableStatus;
            if (refresh && status != null)
            {
                status = ObjectsContainer.GetObject<ITableStatusRepository>(false).GetTableStatusByUid(status.Uid) ?? status;
                if (pendingOrder == null)
                {
                    pendingOrder = ObjectsContainer.GetObject<IPendingOrderRepository>(false).GetPendinOrderByTableStatusUid(status.Uid);
                }
            }
            InitData(status, pendingOrder, Table, Area);
        }

        /// <summary>
        /// Prices the open order again by the till's checkout, as the whole-group detail does: the given ticket
        /// (the order as edited) or the order as a ticket, its discounts for the table's member, back to the
        /// order under the same uid, line uids, row version, group and table. isRefresh: the rows are shown again
        /// at once (else the caller reloads the screen after saving).
        /// </summary>
        private void ExecuteDiscount(bool isRefresh, V_Ticket ticket = null)
        {
            var order = currentPendingOrderExtend?.Order;
            if (order == null || currentPendingOrderExtend.Items == null || !currentPendingOrderExtend.Items.Any())
            {
                return;
            }
            ticket = ticket ?? ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(currentPendingOrderExtend, Table);
            if (ticket == null)
            {
                return;
            }
            var customer = CurrentCustomer != null && CurrentCustomer.UId > 0 ? CurrentCustomer : new Customer();
            CurrTicket.GetDiscountAfterResult(ticket, customer);
            var result = ChineseFoodOrderDataTransfer.ConvertVTicketToSameOrder(ticket, TableStatus, currentPendingOrderExtend);
            if (result == null)
            {
                return;
            }
            currentPendingOrderExtend.Order = result.Order;
            currentPendingOrderExtend.Items = result.Items;
            if (isRefresh)
            {
                InitData(TableStatus, currentPendingOrderExtend, Table, Area);
            }
        }

        /// <summary>
        /// Saves the edited order to the host (ModifyPendingOrder): the removed, added and partly returned lines
        /// and the remark go to the action's log, printData to its kitchen print. False (the host's message
        /// shown) when the host refused.
        /// </summary>
        private bool ModifyPendingOrder(PendingOrderExtend pendingOrderExtend, List<PendingOrderItem> removeItems, List<PendingOrderItem> addItems,
            List<PendingOrderItem> partRefundItems, string remark, ChineseFoodOrderPrintData printData = null)
        {
            if (pendingOrderExtend?.Order == null || TableStatus == null)
            {
                return false;
            }
            var request = new AddPendingOrderRequestModel
            {
                Order = pendingOrderExtend.Order.ToHostRecord(),
                OrderItems = (pendingOrderExtend.Items ?? Enumerable.Empty<PendingOrderItem>()).ToHostRecords(),
                Payments = (pendingOrderExtend.Payments ?? Enumerable.Empty<PendingOrderPayment>()).ToHostRecords(),
                TableStatus = TableStatus,
                IsUseInventoryLock = PosClientContext.IsUseInventoryLock
            };
            var callbackData = new ActionRequestCallbackData
            {
                ContextData = new ClientContextData
                {
                    ChineseFoodOrderPrintData = printData,
                    LogSensitiveData = new LogSensitiveData(TableStatus, pendingOrderExtend)
                    {
                        RemoveItems = removeItems,
                        AddItems = addItems,
                        PartRefundItems = partRefundItems,
                        Remark = remark
                    }
                }
            };
            string msg;
            if (!BaseClientAction.Send(ActionCode.ModifyPendingOrder, request, out msg, callbackData))
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "修改挂单失败！".Localize() : msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the reason of an edit (the preset reasons of the type and a free remark): Yes when confirmed,
        /// the remark and the print choice in result.
        /// </summary>
        private MessageBoxResult ShowRemarkWindow(string showTip, UserOperationReasonType reasonType, PendingOrderOperateResult result)
        {
            var viewModel = new MulPendingOrderItemRemarkViewModel(showTip, reasonType);
            var page = new MulPendingOrderItemRemarkPage(viewModel);
            NavigationWindowService.ShowDialogWindow(page, OrderDetailWindow);
            result.IsPrint = viewModel.IsPrint;
            result.RemarkContent = viewModel.Remark;
            return page.DialogResult == MessageBoxResult.OK ? MessageBoxResult.Yes : MessageBoxResult.No;
        }

        /// <summary>
        /// Every dish of the order returned: the order is voided on the host (DeletePendingOrder) with the reason,
        /// the returned dishes (printItems) to the kitchen; the window closes when done.
        /// </summary>
        private void DoTuiCai(string remark, List<PendingOrderItem> printItems)
        {
            var order = currentPendingOrderExtend?.Order;
            if (order == null || TableStatus == null)
            {
                return;
            }
            var request = new DeletePendingOrderRequestModel
            {
                Remark = remark,
                PendingOrderUid = order.Uid,
                PendingOrderRowVersion = order.RowVersion,
                TableStatusUid = order.TableStatusUid,
                IsUseInventoryLock = PosClientContext.IsUseInventoryLock
            };
            var callbackData = new ActionRequestCallbackData
            {
                ContextData = new ClientContextData
                {
                    LogSensitiveData = new LogSensitiveData(TableStatus, currentPendingOrderExtend) { Remark = remark },
                    ChineseFoodOrderPrintData = new ChineseFoodOrderPrintData(currentPendingOrderExtend, TableStatus, CurrentCustomer,
                        ChineseFoodOrderPrintManager.KitchenPrintFlag.Refund, KitchenOrderState.Delete, TableInfo, Table)
                    {
                        PrintOrderItems = printItems,
                        refundRemark = remark
                    }
                }
            };
            string msg;
            if (BaseClientAction.Send(ActionCode.DeletePendingOrder, request, out msg, callbackData))
            {
                SafeCloseOrderDetailWindow(true);
            }
            else
            {
                AppMessageBox.Show(msg);
            }
        }
    }
}
