/*
 * Runs the group-level actions of the LorroDor order detail window, where several tables' pending
 * orders are tied together under one markNo: dissolving the group, voiding every member order,
 * refunding selected lines, changing dish status and switching to edit mode. Every action works on
 * the class's shared lists (allPendingOrderExtends, allTableStatuses, allTables, allAreas) and on
 * markNo, all loaded elsewhere in the class. Each selected line on the combined bill carries
 * LorroDorInfos, which map it to real rows in the member orders, and the request models are built
 * from those rows. Requests go to the host through BaseClientAction.Send, which returns a tip on
 * failure. Refunds and voids also attach a batch of per-order print and log context. A successful
 * dissolve, refund, void or edit closes the window with DialogResult true.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using PeltaLin;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.Persistence;
using PeltaLin.PluginManage;
using PeltaLin.ApplicationServices;
using PeltaLin.Domain;
using System.Linq;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Core;
using PosTouch.Service;
using PosTouch.ViewModels.Auth;
using PeltaLin.HostExtension.Objects;
using System.Windows.Forms;
using PosTouch.ViewModels.ChineseFoodPage.TableAction.LorroDor;
using LorroDor = PosTouch.ViewModels.ChineseFoodPage.TableAction.LorroDor;
using System.Windows.Threading;
using PosTouch.ViewModels.ChineseFoodPage.TableAction;
using System.ComponentModel;
using LorroDorOrderRequestModel = PeltaLin.HostExtension.Objects.LorroDorOrderRequestModel;
using LorroDorInfo = PeltaLin.Domain.Objects.LorroDorInfo;
using System.Security.Policy;
using AddPendingOrderRequestModel = PeltaLin.HostExtension.Objects.AddPendingOrderRequestModel;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PeltaLin.HostExtension.Services;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class AllTableOrderDetailViewModel:Bindable
    {
        /// <summary>
        /// Product uid that the refund path special-cases: a selection containing it is refused
        /// outright, and rows with it are dropped from each member order before checking whether
        /// that order has anything left.
        /// </summary>
        private const long ServiceChargeProductUid = 88881238886947888L;

        /// <summary>
        /// Builds an "area table" label by looking up the order's TableUid and RegionUid in the
        /// loaded lists. For example, area "Hall" and table "A3" give "Hall A3". It returns an
        /// empty string if the order is missing or either lookup fails.
        /// </summary>
        private string GetTableInfo(PendingOrderExtend pendingOrderExtend)
        {
            string strInfo = string.Empty;
            if (pendingOrderExtend == null || pendingOrderExtend.Order == null)
            {
                return strInfo;
            }

            var table = allTables.FirstOrDefault(T => T.UId == pendingOrderExtend.Order.TableUid);
            var area = allAreas.FirstOrDefault(T => T.UId == pendingOrderExtend.Order.RegionUid);
            if (table != null && area != null)
            {
                strInfo = string.Format("{0} {1}", area.Name, table.Name);
            }
            return strInfo;
        }

        /// <summary>
        /// Dissolves the group. The checks run in this order: cleared tables, cashier rights,
        /// markNo, confirmation, deposit, and only then the host request. A failure at any step
        /// returns before anything is sent.
        /// </summary>
        public IViewCommand CancelLorroDorCommand
        {
            get
            {
                return new ActionCommand(obj => 
                {
                    // A group with a table already in the to-be-cleared state is refused before
                    // the cashier is even asked to authenticate.
                    if (CheckLorroDorHasToBeClearedTableStatusForEdit())
                    {
                        AppMessageBox.Show("已收银的联台桌台不允许编辑".Localize(), FormStartPosition.CenterScreen);
                        return;
                    }

                    if (!Authenticator.CashierAuthentication(true,ChineseFoodTableActionAuthHelper.CreateLorroDorVerify()))
                    {
                        return;
                    }

                    #region 解绑之前判断

                    // Without markNo the host has no key to identify the group, so the dissolve
                    // stops here.
                    if (string.IsNullOrEmpty(markNo))
                    {
                        AppMessageBox.Show("联台信息不存在，无法解散联台！".Localize(), FormStartPosition.CenterScreen);
                        return;
                    }
                    #endregion

                    if (DialogResult.OK != AppMessageBox.Show("确认解散联台？".Localize(), "确定".Localize(), "取消".Localize()))
                    {
                        return;
                    }

                    // A null or zero Deposit skips this step. A positive one must be handled by
                    // SetDeposit first, and if that fails the dissolve request is never sent.
                    if (Deposit != null && Deposit > 0)
                    {
                        long depositItemUid;
                        bool isSuccess = CancelLorroDorCheckManager.SetDeposit(AllTableOrderDetailWindow, markNo, Deposit, out depositItemUid);
                        if (!isSuccess)
                        {
                            return;
                        }
                    }

                    string tip = "";
                    // Only markNo is sent. On failure the host's tip is shown and the window stays
                    // open, so the user can retry.
                    if (BaseClientAction.Send((int)ClientActionType.CancelLorroDor,
                        new CancelLorroDorRequestModel() { MarkNo = markNo }, out tip))
                    {
                        AppMessageBox.Show("解散联台成功！".Localize(), FormStartPosition.CenterScreen);
                        if (AllTableOrderDetailWindow != null)
                        {
                            AllTableOrderDetailWindow.DialogResult = true;
                            AllTableOrderDetailWindow.Close();
                        }
                    }
                    else
                    {
                        AppMessageBox.Show(tip, FormStartPosition.CenterScreen);
                    }


                });
            }
        }

        /// <summary>
        /// Does nothing when no member orders are loaded; otherwise it hands off to
        /// DeletePendingOrder, which does its own authentication and confirmation.
        /// </summary>
        public IViewCommand DeletePendingOrderCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (allPendingOrderExtends == null || allPendingOrderExtends.Count == 0)
                    {
                        return;
                    }
                    DeletePendingOrder();
                });
            }
        }

        //拿外面的数据来整单退菜
        private void DoTuiCai(IEnumerable<PendingOrderItem> selectedItems)
        {
            // The three guards return silently, with no message, when there is no table status, no
            // member order or no selection.
            if (allTableStatuses == null || allTableStatuses.Count() == 0)
            {
                return;
            }
            if (allPendingOrderExtends == null || allPendingOrderExtends.Count == 0)
            {
                return;
            }
            if (selectedItems == null || selectedItems.Count() == 0)
            {
                return;
            }

            // One service-charge line in the selection aborts the whole refund, not just that
            // line.
            if (selectedItems.Any(T => T.ProductUid == ServiceChargeProductUid))
            {
                AppMessageBox.Show("服务费不支持退菜操作，请确认！".Localize(), FormStartPosition.CenterScreen);
                return;
            }

            if (DialogResult.OK != AppMessageBox.Show("确定要操作退菜？".Localize(), "中餐".Localize(), "确定".Localize(), "取消".Localize()))
            {
                return;
            }
            // Cancelling the reason dialog aborts the refund with nothing sent.
            frmRemarkForTakeOrder fRemark = new frmRemarkForTakeOrder();
            string remark = "";
            string reason = "";
            fRemark.userOperationReasonType = UserOperationReasonType.Refund;
            if (DialogResult.OK != fRemark.ShowDialogEx())
            {
                return;
            }
            remark = fRemark.ResultText;
            reason = fRemark.ReasonText;

            // Reason and remark are joined into one log text. For example, reason "R" and remark
            // "M" give "作废原因：R；备注：M；" after localization. If both are empty, the text stays empty.
            string remarkinfo = "";

            if (!string.IsNullOrEmpty(reason))
            {
                remarkinfo += string.Format("作废原因：{0}；".Localize(), reason);
            }
            if (!string.IsNullOrEmpty(remark))
            {
                remarkinfo += string.Format("备注：{0}；".Localize(), remark);
            }

            // When the force-refund-remark config equals "1" and both inputs were left blank, the
            // refund is refused.
            if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.POS_Force_Fill_Refund_Remark, "1") && string.IsNullOrEmpty(remarkinfo))
            {
                AppMessageBox.Show("请填写退菜原因！".Localize(), FormStartPosition.CenterScreen);
                return;
            }
            //把剩余数量为0的过滤掉
            List<PendingOrderExtend> countIsNotzeroOrderExtends = new List<PendingOrderExtend>();
            // The list is copied but the PendingOrderExtend objects are shared. So the Items
            // reassignment below also changes the orders seen through allPendingOrderExtends.
            countIsNotzeroOrderExtends.AddRange(allPendingOrderExtends);

            // Collects member orders left with no rows apart from service-charge rows once the
            // refunded rows are removed.
            List<PendingOrder> allDelPendOrder = new List<PendingOrder>();
            //选择的退菜项菜
            List<PendingOrderItem> allDelPendOrderItem = new List<PendingOrderItem>();

            //遍历联台信息--聚合选中的要退菜的商品
            foreach (PendingOrderItem orderItem in selectedItems)
            {
                // Lines without LorroDorInfos have no mapping to a member order and are skipped.
                if (orderItem.LorroDorInfos == null || orderItem.LorroDorInfos.Count == 0)
                {
                    continue;
                }
                foreach (var lorroDorInfo in orderItem.LorroDorInfos)
                {
                    // Lookup is in the working list, so once an order has been emptied and
                    // removed, later LorroDorInfos pointing at it are skipped rather than counted
                    // twice.
                    PendingOrderExtend orderExtend = countIsNotzeroOrderExtends.FirstOrDefault(T => T.Order.Uid == lorroDorInfo.PendingOrderUid);
                    if (orderExtend == null || orderExtend.Items == null || orderExtend.Items.Count() == 0)
                    {
                        continue;
                    }
                    // Works on a copy so the rows can be trimmed before deciding whether the order
                    // survives.
                    List<PendingOrderItem> itemsTemp = orderExtend.Items.ToList();

                    // One selected line on the joint bill may stand for several rows across the
                    // member orders; each LorroDorInfo maps it to one real row, which is collected
                    // here for the refund print and log.
                    allDelPendOrderItem.AddRange(itemsTemp.Where(T => T.Uid == lorroDorInfo.PendingOrderItemUid));

                    // Example: an order has rows A, B and a service-charge row S. Refunding A
                    // leaves {B}, so Items becomes {B}; note that S is gone too. If B is also
                    // refunded later, {B} trims to empty, and the order leaves the working list
                    // and is recorded as emptied.
                    itemsTemp.RemoveAll(T => T.Uid == lorroDorInfo.PendingOrderItemUid);
                    itemsTemp.RemoveAll(T => T.ProductUid == ServiceChargeProductUid);
                    // An emptied order is removed from the working list, so it is not sent back to
                    // the host in the update request.
                    if (itemsTemp.Count == 0)
                    {
                        countIsNotzeroOrderExtends.Remove(orderExtend);
                        allDelPendOrder.Add(orderExtend.Order);
                    }
                    else
                    {
                        orderExtend.Items = itemsTemp;
                    }
                }
            }

            BatchClientContextData batchContextData = new BatchClientContextData();
            batchContextData.ClientContextDatas = new List<ClientContextData>();

            //重新计算优惠
            var countIsNotzeroOrderExtendResult = countIsNotzeroOrderExtends == null ? null : countIsNotzeroOrderExtends.Select(o => ExecuteDiscount(o)).ToList();

            if (countIsNotzeroOrderExtendResult == null)
            {
                countIsNotzeroOrderExtendResult = new List<PendingOrderExtend>();
            }

            var resultNew = countIsNotzeroOrderExtendResult;

            //最后剩下的
            foreach (var orderExtend in allPendingOrderExtends)
            {
                //选中的
                IEnumerable<PendingOrderItem> selectedItemForbackList = allDelPendOrderItem.Where(T => T.PendingOrderUid == orderExtend.Order.Uid);
                if (selectedItemForbackList != null && selectedItemForbackList.Any())
                {
                    // Example: a refunded row with Quantity 2 ends with HistoryQuantity 2 and
                    // Quantity 0. These row objects feed only the print and log data, since they
                    // were already removed from the orders' Items.
                    foreach (var pendingOrderItem in selectedItemForbackList)
                    {
                        pendingOrderItem.HistoryQuantity = pendingOrderItem.Quantity;
                        pendingOrderItem.Quantity = 0M;
                    }

                    // The label here is built from the table status's TableUid and RegionUid, in
                    // the same "area table" format as GetTableInfo.
                    var tableStatus = allTableStatuses.FirstOrDefault(T => T.Uid == orderExtend.Order.TableStatusUid);
                    string strTableInfo = "";
                    var table = allTables.FirstOrDefault(T => T.UId == tableStatus.TableUid);
                    var region = allAreas.FirstOrDefault(T => T.UId == tableStatus.RegionUid);
                    if (region != null && table != null)
                    {
                        strTableInfo = region.Name + " " + table.Name;
                    }
                    //退菜填充联台数据
                    batchContextData.ClientContextDatas.Add(new ClientContextData
                    {
                        ChineseFoodOrderPrintData =
                               new ChineseFoodOrderPrintData(orderExtend, tableStatus, CurrentCustomer, ChineseFoodOrderPrintManager.KitchenPrintFlag.Refund, KitchenOrderState.Serve,
                               strTableInfo, table)
                               {
                                   PrintOrderItems = selectedItemForbackList.ToList(),
                                refundRemark = reason
                               },
                        LogSensitiveData = new LogSensitiveData(tableStatus, orderExtend) { RemoveItems = selectedItemForbackList, Remark = remarkinfo }
                    });
                }
            }

            // Builds one add-order model per surviving member order, carrying its order, items,
            // table status and inventory-lock setting.
            PeltaLin.HostExtension.Objects.LorroDorOrderRequestModel model2 = new PeltaLin.HostExtension.Objects.LorroDorOrderRequestModel();
            model2.Models = new List<PeltaLin.HostExtension.Objects.AddPendingOrderRequestModel>();
            foreach (PendingOrderExtend o in resultNew)
            {
                model2.Models.Add(new PeltaLin.HostExtension.Objects.AddPendingOrderRequestModel()
                {
                    Order = o.Order.ToHostRecord(),
                    OrderItems = o.Items.ToHostRecords(),
                    TableStatus = allTableStatuses.FirstOrDefault(T => T.Uid == o.Order.TableStatusUid),
                    IsUseInventoryLock = PosClientContext.IsUseInventoryLock
                });
            }

            // The print and log batch travels with the request, so the host side can print and log
            // against the same send.
            var actionRequestCallbackData = new PeltaLin.HostExtension.Communication.Entity.ActionRequestCallbackData()
            {
                ContextData = batchContextData
            };


            //发送整单退菜的交互到Host
            string tip2 = "";
            // On success the window closes with DialogResult true; on failure the host's tip is
            // shown.
            if (BaseClientAction.Send((int)ClientActionType.UpdateLorroDorPendingOrderForModify, model2, out tip2, actionRequestCallbackData))
            {
                AppMessageBox.Show("退菜成功！".Localize(), FormStartPosition.CenterScreen);
                if (AllTableOrderDetailWindow != null)
                {
                    AllTableOrderDetailWindow.DialogResult = true;
                    AllTableOrderDetailWindow.Close();
                }
            }
            else
            {
                AppMessageBox.Show(tip2, FormStartPosition.CenterScreen);
            }
        }

        /// <summary>
        /// Changes the dish status of the selected lines by grouping their mapped rows per member
        /// order. It sends all the groups in one ModifyDishessStatus request. It returns false
        /// without sending when there are no orders or no selection, and otherwise returns whether
        /// the send succeeded.
        /// </summary>
        internal bool ModifyDishesStatusAction(IEnumerable<PendingOrderItem> selectedItems, DishesStatus status)
        {
            if (allPendingOrderExtends == null || allPendingOrderExtends.Count == 0)
            {
                return false;
            }
            if (selectedItems == null || selectedItems.Count() == 0)
            {
                return false;
            }
            string tip = "";
            LorroDorModifyDishesStatusRequestModel model = new PeltaLin.HostExtension.Objects.LorroDorModifyDishesStatusRequestModel();
            model.DishesStatus = status;
            var modifyDishessStatusModels = new List<PeltaLin.HostExtension.Objects.ModifyDishesStatusRequestModel>();


            foreach (PendingOrderItem orderItem in selectedItems)
            {
                if (orderItem.LorroDorInfos == null || orderItem.LorroDorInfos.Count() == 0)
                {
                    continue;
                }
                // Example: line X maps to (order1,row11) and (order2,row21), and line Y maps to
                // (order1,row12). The result is two models: order1 with [11,12] and order2 with
                // [21].
                foreach (var lorroDorInfo in orderItem.LorroDorInfos)
                {
                    //一笔PendingOrder，对应的待修改行
                    var pendingOrder = allPendingOrderExtends.FirstOrDefault(T => T.Order.Uid == lorroDorInfo.PendingOrderUid).Order;

                    if (pendingOrder != null)
                    {
                        //因为都在循环中，所以上一个已经存在，下一个就直接存储就行了
                        var existModel = modifyDishessStatusModels.FirstOrDefault(T => T.PendingOrderUid == pendingOrder.Uid);
                        if (existModel == null)
                        {
                            // The first row seen for an order creates its model, taking the
                            // order's RowVersion and TableStatusUid from that order.
                            existModel = new ModifyDishesStatusRequestModel()
                            {
                                DishesStatus = status,
                                PendingOrderUid = pendingOrder.Uid,
                                PendingOrderRowVersion = pendingOrder.RowVersion,
                                PendingOrderItemUids = new List<long>() { lorroDorInfo.PendingOrderItemUid },
                                TableStatusUid = pendingOrder.TableStatusUid

                            };

                            modifyDishessStatusModels.Add(existModel);
                        }
                        else
                        {
                            // Later rows of the same order replace the uid list with a new list
                            // holding the earlier uids plus this one.
                            List<long> existPendingOrderItemUids = new List<long>();
                            if (existModel.PendingOrderItemUids != null)
                            {
                                existPendingOrderItemUids.AddRange(existModel.PendingOrderItemUids);
                            }
                            existPendingOrderItemUids.Add(lorroDorInfo.PendingOrderItemUid);

                            existModel.PendingOrderItemUids = existPendingOrderItemUids;
                        }
                    }
                }
            }


            model.Models = modifyDishessStatusModels;

            // On success, Refresh reloads the view and true is returned. On failure, the tip is
            // shown and false is returned.
            if (BaseClientAction.Send((int)ClientActionType.ModifyDishessStatus, model, out tip))
            {
                this.Refresh();
                return true;
            }
            else
            {
                AppMessageBox.Show(tip, FormStartPosition.CenterScreen);
                return false;
            }
        }

        /// <summary>
        /// After cashier authentication, sets IsEditTable and closes the window with DialogResult
        /// true. If the window reference is null, nothing visible happens even after authentication
        /// succeeds.
        /// </summary>
        public IViewCommand EditLorroDorCommand
        {
            get
            {
                return new ActionCommand(obj =>
                    {
                        if (!Authenticator.CashierAuthentication(true, ChineseFoodTableActionAuthHelper.CreateLorroDorVerify()))
                        {
                            return;
                        }
                        if (AllTableOrderDetailWindow != null)
                        {
                            IsEditTable = true;
                            AllTableOrderDetailWindow.DialogResult = true;
                            AllTableOrderDetailWindow.Close();
                        }
                    }
                    );
            }
        }

        /// <summary>
        /// Set only by EditLorroDorCommand. It lets whoever opened the window tell an edit request
        /// apart from the other successful closes, which all set DialogResult true.
        /// </summary>
        public bool IsEditTable { get; set; }

        /// <summary>
        /// With a markNo, checks the statuses stored for that group, falling back to the loaded
        /// allTableStatuses when the repository returns null. Without a markNo, it checks the
        /// loaded list directly.
        /// </summary>
        private bool CheckLorroDorHasToBeClearedTableStatusForEdit()
        {
            IEnumerable<TableStatus> lorroDorTableStatus = allTableStatuses;

            if (!string.IsNullOrEmpty(markNo))
            {
                lorroDorTableStatus = ObjectsContainer.GetObject<ITableStatusRepository>().GetTableStatusByMarkNo(markNo) ?? allTableStatuses;
            }

            return LorroDorToBeClearedAppendHelper.HasToBeClearedTableStatus(lorroDorTableStatus);
        }

        //作废联台单子
        private void DeletePendingOrder()
        {
            //【权限检查】 非法操作：作废该订单 的验证
            if (!Authenticator.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.DELETEHANGORDER, false, 1L)))
            {
                return ;
            }


            //作废联台单子
            if (DialogResult.OK != AppMessageBox.Show("确定要作废订单？".Localize(), "中餐".Localize(), "确定".Localize(), "取消".Localize()))
            {
                return;
            }
            frmRemarkForTakeOrder fRemark = new frmRemarkForTakeOrder();
            string remark = "";
            string reason = "";
            fRemark.userOperationReasonType = UserOperationReasonType.CancelOrder;
            if (DialogResult.OK != fRemark.ShowDialog())
            {
                return;
            }
            remark = fRemark.ResultText;
            reason = fRemark.ReasonText;
            
                // Same reason-and-remark text as in the refund path, used both in the log and in
                // each delete model.
                string remarkinfo = "";
                
                if (!string.IsNullOrEmpty(reason))
                {
                    remarkinfo += string.Format("作废原因：{0}；".Localize(), reason);
                }
                if (!string.IsNullOrEmpty(remark))
                {
                    remarkinfo += string.Format("备注：{0}；".Localize(), remark);
                }

  
                BatchClientContextData batchContextData = new BatchClientContextData();
                batchContextData.ClientContextDatas = new List<ClientContextData>();

                LorroDorDeletePendingOrderRequestModel model = new LorroDorDeletePendingOrderRequestModel();

                model.Models = new List<DeletePendingOrderRequestModel>();
                // For each member order, adds a print and log context listing all its items under
                // the delete flag, and a delete model with its uid, row version and table status.
                foreach (var orderExtend in allPendingOrderExtends)
                {
                    var tableStatus = allTableStatuses.FirstOrDefault(T => T.Uid == orderExtend.Order.TableStatusUid);
                    string strTableInfo = "";
                    var table = allTables.FirstOrDefault(T => T.UId == tableStatus.TableUid);
                    var region = allAreas.FirstOrDefault(T => T.UId == tableStatus.RegionUid);
                    if (region != null && table != null)
                    {
                        strTableInfo = region.Name + " " + table.Name;
                    }
                    //作废的时候联台传值
                    batchContextData.ClientContextDatas.Add(new ClientContextData
                    {
                        LogSensitiveData = new LogSensitiveData(tableStatus, orderExtend) { Remark = remarkinfo },
                        ChineseFoodOrderPrintData =
                              new ChineseFoodOrderPrintData(orderExtend, tableStatus, CurrentCustomer, ChineseFoodOrderPrintManager.KitchenPrintFlag.Delete, KitchenOrderState.Delete,
                              strTableInfo, table)
                              {
                                  PrintOrderItems = orderExtend.Items.ToList()
                              }
                    });
                    //联台明细情况作废联台单子

                    model.Models.Add(new DeletePendingOrderRequestModel()
                    {
                        Remark = remarkinfo,
                        PendingOrderUid = orderExtend.Order.Uid,
                        PendingOrderRowVersion = orderExtend.Order.RowVersion,
                        TableStatusUid = orderExtend.Order.TableStatusUid,
                        IsUseInventoryLock = PosClientContext.IsUseInventoryLock

                    });
                }

                var actionRequestCallbackData = new PeltaLin.HostExtension.Communication.Entity.ActionRequestCallbackData()
                {
                    ContextData = batchContextData
                };

                //发送作废的交互到Host
                string tip ="";
                // On success the window closes with DialogResult true; otherwise the tip is shown
                // and the window stays open.
                if (BaseClientAction.Send((int)ClientActionType.DeleteLorroDorPendingOrder, model, out tip, actionRequestCallbackData))
                {

                    AppMessageBox.Show("整单作废成功！".Localize(), FormStartPosition.CenterScreen);

                    if (AllTableOrderDetailWindow != null)
                    {
                        AllTableOrderDetailWindow.DialogResult = true;
                        AllTableOrderDetailWindow.Close();
                    }
                }
                else
                {
                    AppMessageBox.Show(tip, FormStartPosition.CenterScreen);
                }
        }

    }
}
