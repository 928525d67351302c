/*
 * Drives the dialog that moves selected dishes from one open table's pending order to another
 * table. The caller sets ZhuanCaiItems, FromZhuanCaiTable, FromZhuanCaiTableStatus and
 * ZhuanCaiEditWindow. The area table picker then calls SelectTable, which either opens a free
 * table through DoKaiTai or records an occupied table as the target. ConfirmCommand rebuilds both
 * orders as tickets, recalculates discounts and totals, and sends them with both row versions
 * through ZhuanCai. Only when that succeeds does it print and save in the background and close the
 * window with true.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage.AreaManager;
using PosTouch.Views;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class ZhuanCaiEditViewModel : Bindable
    {
        /// <summary>
        /// Product ids of seat and seat-cost lines. They are ignored when checking whether the
        /// source still has real dishes, and they are kept out of the transfer history.
        /// </summary>
        private const long SeatProductUid = 88881238886947888L;
        private const long SeatCostProductUid = 999912388869479999L;

        /// <summary>
        /// The owner window. DoKaiTai's dialog and ConfirmCommand use it directly, while Close
        /// skips it when it is null.
        /// </summary>
        public WindowEx ZhuanCaiEditWindow;

        public AreaTableSelectViewModel SelectViewModel { get; set; }

        /// <summary>
        /// 转菜桌台
        /// </summary>
        public RestaurantTable ToZhuanCaiTable { get; set; }

        /// <summary>
        /// 现有桌台
        /// </summary>
        public RestaurantTable FromZhuanCaiTable { get; set; }
        /// <summary>
        /// 转菜桌台状态
        /// </summary>
        public TableStatus ToZhuanCaiTableStatus { get; set; }

        /// <summary>
        /// 现有桌台状态
        /// </summary>
        public TableStatus FromZhuanCaiTableStatus { get; set; }

        /// <summary>
        /// 上一次选择的桌台
        /// </summary>
        private TableSelectViewModel preZhuanCaiTable { get; set; }

        /// <summary>
        /// Gives the picker SelectTable as its selection callback, turns on single selection and
        /// loads the picker's data, all during construction.
        /// </summary>
        public ZhuanCaiEditViewModel()
        {
            SelectViewModel = new AreaTableSelectViewModel(SelectTable, AreaTableSelectEntry.ZhuanCai);
            SelectViewModel.IsSingleChecked = true;
            SelectViewModel.InitData();
        }

        /// <summary>
        /// 转菜菜品
        /// </summary>
        public List<PendingOrderItem> ZhuanCaiItems = new List<PendingOrderItem>();

        /// <summary>
        /// The guard order matters: an empty transfer list or a missing source table or status
        /// stops before the target is looked at. Paid and to-be-cleared targets are refused with a
        /// message. A Normal target is opened through DoKaiTai and becomes ToZhuanCaiTable, but its
        /// status is not recorded. Any other status is accepted unless it belongs to the source
        /// table.
        /// </summary>
        public void SelectTable(TableSelectViewModel tableSelectViewModel)
        {
            if (this.ZhuanCaiItems == null || ZhuanCaiItems.Count == 0)
            {
                AppMessageBox.Show("转菜列表为空，请确认！".Localize());
                return;
            }
            if (this.FromZhuanCaiTable == null)
            {
                return;
            }
            if (this.FromZhuanCaiTableStatus == null)
            {
                return;
            }
            if (tableSelectViewModel == null)
            {
                return;
            }
            if (tableSelectViewModel.TableInStatus == TableInStatus.Paid || tableSelectViewModel.TableInStatus == TableInStatus.PaidUnUpload)
            {
                AppMessageBox.Show("当前桌台已结清，不允许操作转菜，请确认！".Localize());
                return;
            }
            else if (tableSelectViewModel.TableInStatus == TableInStatus.ToBeCleared)
            {
                AppMessageBox.Show("请先手动清台！".Localize());
                return;
            }
            else if (tableSelectViewModel.TableInStatus == TableInStatus.Normal)
            {
                this.ToZhuanCaiTable = tableSelectViewModel.CurrentTable;
                this.DoKaiTai();
                return;
            }
            else if (tableSelectViewModel.CurrentTable.UId == FromZhuanCaiTable.UId)
            {
                AppMessageBox.Show("不允许转菜至相同桌台，请确认！".Localize());
                return;
            }

            // Records the target and moves the check mark. The previously checked tile is
            // unchecked before the new one is checked, so at most one tile picked through this
            // method stays highlighted.
            ToZhuanCaiTableStatus = tableSelectViewModel.Status;
            ToZhuanCaiTable = tableSelectViewModel.CurrentTable;
            if (preZhuanCaiTable != null)
            {
                preZhuanCaiTable.IsChecked = false;
            }
            preZhuanCaiTable = tableSelectViewModel;
            preZhuanCaiTable.IsChecked = true;
        }

        /// <summary>
        /// Packs the source and target orders, their items, the moved items and both table-status
        /// row versions into one request with code 2008 and waits for the reply. On failure it
        /// shows the returned tip and returns false, so the caller neither prints, saves nor
        /// closes.
        /// </summary>
        private bool ZhuanCai(PendingOrderExtend fromPendingOrderExtend, PendingOrderExtend toPendingOrderExtend, TableStatus fromTableStatus, TableStatus toTableStatus)
        {
            var model = new ZhuanCaiRequestModel()
            {
                FromOrder = fromPendingOrderExtend.Order.ToHostRecord(),
                FromOrderItems = fromPendingOrderExtend.Items.ToHostRecords(),
                TransferItems = ZhuanCaiItems.ToHostRecords(),
                FromTableStatusRowVersion = fromTableStatus.RowVersion,
                ToTableStatusRowVersion = toTableStatus.RowVersion,
                ToOrder = toPendingOrderExtend.Order.ToHostRecord(),
                ToOrderItems = toPendingOrderExtend.Items.ToHostRecords()
            };
            string tip;
            if (!BaseClientAction.SendAndWaitResponse(2008, model, out tip))
            {
                AppMessageBox.Show(tip);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new status for the target table with the current cashier and user, a fresh id,
        /// and a group id equal to that id. If the check allows opening without choosing a station,
        /// the request is sent at once as not prepared. Otherwise a KaiTaiActionView dialog owned
        /// by the edit window collects the details.
        /// </summary>
        private void DoKaiTai()
        {
            string areaName = RestaurantAreaManager.GetRestaurantAreaByUId(this.ToZhuanCaiTable.RestaurantAreaUId)?.Name;


            TableStatus status = new TableStatus
            {
                CashierUid = Cashier.Current.UId,
                OpenTableCashierUid = Cashier.Current.UId,
                RegionUid = this.ToZhuanCaiTable.RestaurantAreaUId,
                TableUid = this.ToZhuanCaiTable.UId,
                Uid = UIdGenerator.CreateNew(),
                UserId = Convert.ToInt32(SecurityContext.Account.UserId)
            };
            status.GroupUid = status.Uid;

            ObjectsContainer.GetObject<ISystemSettingRepository>();

            if (AreaTableManager.CheckOpenTableWithoutChooseStation())
            {
                var request = new KaiTaiRequestModel() { Status = status.ToHostRecord() };
                DoKaiTai(request, false);
                this.SelectViewModel.TableRefresh(false);
            }
            else
            {
                var viewModel = new KaiTaiActionViewModel(new KaiTaiRequestModel() { Status = status.ToHostRecord() }, this.ToZhuanCaiTable);
                viewModel.Caption = string.Format("{0} {1}", areaName, this.ToZhuanCaiTable.Name);
                viewModel.AreaName = areaName;
                KaiTaiActionView view = new KaiTaiActionView(viewModel);
                view.SetOwner(this.ZhuanCaiEditWindow.GetHandle());
                view.ShowDialogEx();
                // OK sends the open request with the dialog's edited content and prepare flag. Yes
                // only refreshes the table list. Any other result does nothing.
                if (view.DialogResultEx == MessageBoxResult.OK || view.DialogResultEx == MessageBoxResult.Yes)
                {
                    if (MessageBoxResult.OK == view.DialogResultEx)
                    {
                        DoKaiTai(viewModel.Content, viewModel.IsPrepare);
                    }
                    this.SelectViewModel.TableRefresh(false);
                }
            }
        }
        /// <summary>
        /// Sets the prepare flag on the status, sends request code 1001 with a callback object,
        /// shows the tip if sending fails, and then calls BeginRequest on the callback.
        /// </summary>
        private void DoKaiTai(KaiTaiRequestModel actionData, bool isPrepare)
        {
            string tip = "";
            actionData.Status.IsPrepare = isPrepare;
            ActionRequestCallbackData callbackData = new ActionRequestCallbackData();
            if (!BaseClientAction.Send(1001, actionData, out tip, callbackData))
            {
                AppMessageBox.Show(tip);
            }
            callbackData.BeginRequest();
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Both values are set together only when SelectTable accepts a table that is
                    // already occupied.
                    if (this.ToZhuanCaiTable == null || this.ToZhuanCaiTableStatus == null)
                    {
                        AppMessageBox.Show("请先选择转菜的目标桌台！".Localize());
                        return;
                    }
                    var pendingOrderRepository= ObjectsContainer.GetObject<IPendingOrderRepository>();
                    // Loads the source pending order by its status id. If there is none, the
                    // command returns without a message.
                    var fromPendingOrderExtend = pendingOrderRepository.GetPendinOrderByTableStatusUid(this.FromZhuanCaiTableStatus.Uid);
                    if(fromPendingOrderExtend == null)
                    {
                        return;
                    }
                    // History record for this move. It is later appended to the moved items on the
                    // target.
                    var tableTransferRecord = new TableTransferRecord
                    {
                        Uid = UIdGenerator.CreateNew(),
                        FromTableUid = this.FromZhuanCaiTable.UId,
                        FromTableName = this.FromZhuanCaiTable.Name,
                        ToTableUid = this.ToZhuanCaiTable.UId,
                        ToTableName = this.ToZhuanCaiTable.Name,
                        OperateTime = DateTime.Now,
                        CashierUid = Cashier.Current.UId,
                        DeviceId = PosClientContext.DeviceId,
                    };
                    var toPendingOrderExtend = pendingOrderRepository.GetPendinOrderByTableStatusUid(this.ToZhuanCaiTableStatus.Uid);
                    // The target counts as having an order only if it has an order row and at
                    // least one item. Otherwise a blank ticket is used here, and a new order id is
                    // made when converting back.
                    bool isHasPendingOrderData = toPendingOrderExtend != null && toPendingOrderExtend.Order != null && toPendingOrderExtend.Items != null && toPendingOrderExtend.Items.Count() > 0;
                    var toTicket = isHasPendingOrderData ? ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(toPendingOrderExtend, this.ToZhuanCaiTable) : new V_Ticket();

                    // Loads the products for all moved items in one call. Each item is matched to
                    // its product by product id in the loop below.
                    var zhuanCaiProducts = ProductManager.GetProductByUIds(ZhuanCaiItems.Select(t => t.ProductUid.ToString()).ToList());
                    // One batch id is shared by all moved items and is used later to pick them out
                    // for the transfer history.
                    var batchUid = UIdGenerator.CreateNew();

                    // The cast keeps the same list instance as fromPendingOrderExtend.Items, so
                    // the removals below change the source order's items directly.
                    List<PendingOrderItem> fromItems = fromPendingOrderExtend.Items as List<PendingOrderItem>;
                    var modifyItems = new List<PendingOrderItem>();
                    // Each moved item becomes a new target line with a fresh id, and that id is
                    // written back to ToPendingOrderItemUId to link source and target. The
                    // matching source line is reduced: 5 on the source with 2 moved leaves 3,
                    // while moving 5 or more sets it to 0 and removes it. Every source line
                    // touched goes into modifyItems for the kitchen print.
                    foreach (var item in ZhuanCaiItems)
                    {
                        var ticektItem = ChineseFoodOrderDataTransfer.ConvertPendingOrderItemToVTicketItem(item, zhuanCaiProducts.FirstOrDefault(T => T.uId == item.ProductUid));
                        ticektItem.OrderBatchUid = batchUid;
                        ticektItem.BelongHangOrderItemUId = UIdGenerator.CreateNew();
                        item.ToPendingOrderItemUId = ticektItem.BelongHangOrderItemUId;
                        toTicket.Items.Add(ticektItem);
                        var fromItem = fromItems.FirstOrDefault(T => T.Uid == item.Uid);
                        if (fromItem != null)
                        {
                            if (fromItem.Quantity <= item.Quantity)
                            {
                                fromItem.Quantity = 0;
                                fromItems.Remove(fromItem);
                            }
                            else
                            {
                                fromItem.Quantity -= item.Quantity;
                            }
                            modifyItems.Add(fromItem);
                        }
                    }

                    // If only seat and seat-cost lines are left on the source, they are removed
                    // too, which leaves the source with no items.
                    if (!fromItems.Any(T => T.ProductUid != SeatProductUid && T.ProductUid != SeatCostProductUid))
                    {
                        fromItems.RemoveAll(T => T.ProductUid == SeatProductUid || T.ProductUid == SeatCostProductUid);
                    }

                    // A new target order gets a seat-fee line when the table's fee is positive and
                    // fee times people is positive. For example, a fee of 5 with 4 people passes,
                    // and 0 people fails. The fee line joins the batch of the first target item.
                    if (!isHasPendingOrderData)
                    {
                        var fee = ToZhuanCaiTable.seatingFee;
                        if (fee != null && fee > 0 && fee * this.ToZhuanCaiTableStatus.PeopleCount > 0)
                        {
                            V_TicketItem seatFeeItem = null;
                            var product = PeltaLin.Domain.Objects.Product.BuildSeatFee(fee.Value, ToZhuanCaiTable.RestaurantAreaUId);
                            seatFeeItem = VTicketManager.ConvertItem(product, this.ToZhuanCaiTableStatus.PeopleCount);
                            seatFeeItem.OrderBatchUid = toTicket.Items[0].OrderBatchUid;
                            CurrTicket.SetItem(toTicket, seatFeeItem);
                        }
                    }

                    // The source ticket is built after the quantities changed, so it holds only
                    // what stays on the source table.
                    var fromTicket = ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(fromPendingOrderExtend, this.FromZhuanCaiTable);
                    Customer fromCustomer = new Customer();
                    // Customers are loaded by id. The target uses its order's customer first, then
                    // the table status's customer, and an empty Customer when neither has one.
                    if (fromPendingOrderExtend.Order?.CustomerUid>0)
                    {
                        CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, fromPendingOrderExtend.Order.CustomerUid, out fromCustomer);
                    }
                    Customer toCustomer = new Customer();
                    if (toPendingOrderExtend != null && toPendingOrderExtend.Order != null && toPendingOrderExtend.Order.CustomerUid > 0)
                    {
                        CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, toPendingOrderExtend.Order.CustomerUid, out toCustomer);
                    }
                    else if (this.ToZhuanCaiTableStatus.CustomerUid > 0)
                    {
                        CustomerManagerEx.QueryCustomerByUid(SecurityContext.Account, this.ToZhuanCaiTableStatus.CustomerUid, out toCustomer);
                    }
                    decimal saveAmount = 0;
                    // Both tickets are recalculated with their customer's discounts, replacing
                    // their items and total. The second out value is stored in Quantity.
                    toTicket.Peoples = this.ToZhuanCaiTableStatus.PeopleCount;
                    var toItems = VTicketManager.GetDiscountAfterResult(toTicket, toCustomer ?? new Customer(), out decimal totalAmount, out saveAmount);
                    toTicket.Items = toItems;
                    toTicket.TotalAmount = totalAmount;
                    toTicket.Quantity = saveAmount;

                    var fromItems1 = VTicketManager.GetDiscountAfterResult(fromTicket, fromCustomer ?? new Customer(), out totalAmount, out saveAmount);
                    fromTicket.Items = fromItems1;
                    fromTicket.TotalAmount = totalAmount;
                    fromTicket.Quantity = saveAmount;

                    // Converts the tickets back to pending orders. The source keeps its order id,
                    // and the target reuses its own id or gets a new one.
                    var fromData = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(fromTicket, this.FromZhuanCaiTableStatus, fromPendingOrderExtend.Order.Uid, fromPendingOrderExtend);
                    var toData = ChineseFoodOrderDataTransfer.ConvertVTicketToPendingOrderExtend(toTicket, this.ToZhuanCaiTableStatus, isHasPendingOrderData ? toPendingOrderExtend.Order.Uid : UIdGenerator.CreateNew(), toPendingOrderExtend);

                    // Only this batch's lines, leaving out seat and seat-cost lines, are added to
                    // the transfer history.
                    OrderBatchTableTransferHistoryHelper.Append(toData.Items?.Where(x => x != null && x.OrderBatchUid == batchUid && x.ProductUid != SeatProductUid && x.ProductUid != SeatCostProductUid), tableTransferRecord);
                    if (toCustomer != null && toCustomer.UId > 0)
                    {
                        toData.Order.CustomerUid = toCustomer.UId;
                    }
                    // Printing and saving run only after the host accepts the transfer. They run
                    // on a background task, so the window closes without waiting for them.
                    if (this.ZhuanCai(fromData, toData, FromZhuanCaiTableStatus, ToZhuanCaiTableStatus))
                    {
                        Task.Factory.StartNew(() =>
                        {
                            // The kitchen print runs only when the setting is "1", which is also
                            // its default. The header joins the old and new names with the
                            // localized change text, each name being the area name, a space and
                            // the table name. For example, area "Hall" with tables "A1" and "B2"
                            // gives "Hall A1", the text, then "Hall B2". With no area name only
                            // the table name is used.
                            if (ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.Printer_Addition_Title_TableChange_Flag, "1") == "1")
                            {
                                var oldName = "";
                                var oldAreaModel = RestaurantAreaManager.GetRestaurantAreaByUId(this.FromZhuanCaiTable.RestaurantAreaUId);
                                if (oldAreaModel != null && !String.IsNullOrEmpty(oldAreaModel.Name))
                                {
                                    oldName = oldAreaModel.Name + " ";
                                }
                                oldName += this.FromZhuanCaiTable.Name;

                                var newName = "";
                                var areaModel = RestaurantAreaManager.GetRestaurantAreaByUId(this.ToZhuanCaiTable.RestaurantAreaUId);
                                if (areaModel != null && !String.IsNullOrEmpty(areaModel.Name))
                                {
                                    newName = areaModel.Name + " ";
                                }
                                newName += this.ToZhuanCaiTable.Name;

                                var head = oldName + "换到".Localize() + newName;
                                ///厨房单
                                ChineseFoodOrderPrintManager.DoKitchenPrintAndKitchenDisplay(toData, fromCustomer, ChineseFoodOrderPrintManager.KitchenPrintFlag.ItemsChangeTable, KitchenOrderState.ChangeTable, "", ZhuanCaiItems, head, new ChangeTableInfo()
                                {
                                    isCleanPreOrder = fromItems1 == null || fromItems1.Count == 0,
                                    OldPendingOrderExtend = fromData,
                                    ModifyItems = modifyItems,
                                    NewPendingOrderExtend = toData
                                });
                            }

                            // The target order is always saved, while the source is saved only
                            // when it still has items.
                            if (fromData.Items != null && fromData.Items.Count() > 0)
                            {
                                ClientActionManager.SaveHangorderInOnline(fromData, null);
                            }
                            ClientActionManager.SaveHangorderInOnline(toData, null);
                        });
                        // A true DialogResult tells the opener the move went through. When
                        // ZhuanCai fails, the window stays open so the user can try again.
                        this.ZhuanCaiEditWindow.DialogResult = true;
                        ZhuanCaiEditWindow.Close();
                    }
                });
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    Close();
                });
            }
        }

        /// <summary>
        /// Closing reports false and does nothing when no window is attached.
        /// </summary>
        private void Close()
        {
            if (this.ZhuanCaiEditWindow != null)
            {
                this.ZhuanCaiEditWindow.DialogResult = false;
                this.ZhuanCaiEditWindow.Close();
            }
        }
    }
}
