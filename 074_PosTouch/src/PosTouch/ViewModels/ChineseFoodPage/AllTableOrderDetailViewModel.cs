/*
 * Loads and displays the combined order details for every table that shares one mark number, and
 * lets the user change the customer or sales guider for all of those tables at once. InitData
 * triggers Refresh, which reads table statuses, tables, areas and pending orders under a PosDb
 * thread connection. Refresh then merges their remarks, applies manual discounts where a table is
 * configured for them, and folds everything into one ticket whose totals drive the amount
 * properties. The customer and guider commands rewrite the table statuses cached by Refresh and
 * push them all in a single LorroDorOrder client action. RefreshCustomer and RefreshGuider do
 * nothing until a Refresh has loaded at least one table status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using PeltaLin;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch._Model;
using PosTouch.ViewModels.Auth;
using PosTouch.ViewModels;
using PosTouch.ViewModels.ChineseFoodPage.TableAction;
using PosTouch.ViewModels.ChineseFoodPage.TableAction.LorroDor;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PeltaLin.HostExtension.Services;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class AllTableOrderDetailViewModel : Bindable
    {
        /// <summary>
        /// A null markNoInfo leaves the view model empty; the caller can load it later through
        /// InitData.
        /// </summary>
        public AllTableOrderDetailViewModel(MarkNoInfo markNoInfo)
        {
            if (markNoInfo != null)
            {
                markNo = markNoInfo.MarkNo;
                // The caption is a localized prefix followed by the mark's own caption.
                MarkNoCaption = LocalizeExtensions.Localize("联") + markNoInfo.Caption;
                Deposit = markNoInfo.Deposit;
                InitData(markNo);
            }

            // The shopping cart instance is chosen by the industry and second-industry versions in
            // the client context and fetched from InstanceFactory under that key.
            var key = ShoppingcartInstance.GetShoppingcartInstanceKey(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion);
            shoppingcartInstance = InstanceFactory.GetObject<ShoppingcartInstance>(key);
        }
        private string markNo { get; set; }
        public string MarkNoCaption { get; set; }
        public decimal? Deposit { get; set; }
        /// <summary>
        /// A null deposit is shown as a zero amount.
        /// </summary>
        public string DepositInfo
        {
            get { return AppConvert.ToMoney(Deposit ?? 0); }
        }
        /// <summary>
        /// Holds every status for the mark, paid ones included, and is never null after Refresh.
        /// RefreshCustomer and RefreshGuider edit these objects in place before sending them.
        /// </summary>
        private IEnumerable<TableStatus> allTableStatuses { get; set; }
        /// <summary>
        /// Holds the orders after the manual discount step; RefreshCustomer looks up each table's
        /// order here by PendingOrderUid.
        /// </summary>
        private List<PendingOrderExtend> allPendingOrderExtends { get; set; }
        public IEnumerable<string> AllTableTitles { get; set; }

        public List<LorroDorTableInfo> LorroDorTableInfos { get; set; }

        private V_Ticket currentTicket { get; set; }

        private List<RestaurantTable> allTables { get; set; }

        private IList<RestaurantArea> allAreas { get; set; }
        /// <summary>
        /// An empty or null mark number is ignored, so the previous data stays on screen. Otherwise
        /// the product input is reset to a new ChineseFoodProductInput before the reload.
        /// </summary>
        public void InitData(string currentMarkNo)
        {
            if (string.IsNullOrEmpty(currentMarkNo))
                return;
            markNo = currentMarkNo;

            CategoryProductSelectorViewModel.Current.ProductInput = new ChineseFoodProductInput();
            IsShowOprateButton = true;
            IsEditTable = false;
            Refresh();
        }
        /// <summary>
        /// Runs under a waiting lock while the customer is queried. The lambda returns false when
        /// no customer with a nonzero UId is found. If the attached-info query fails, it still
        /// returns true and keeps the bare customer without refreshing its attached info, pass
        /// products or promotion limits.
        /// </summary>
        private void InitCustomer(long customerUid)
        {
            WaitingWorkerThread.Lock(LocalizeExtensions.Localize("系统消息"), LocalizeExtensions.Localize("系统正在查询会员，请稍后..."), () =>
            {
                var customerService = ObjectsContainer.GetObject<ICustomerServices>();
                CurrentCustomer = customerService.QueryCustomerByUid(customerUid, 0)?.data;

                if (CurrentCustomer == null || CurrentCustomer.UId == 0)
                    return false;

                var errorMessage = "";
                CustomerAttachedInfo attachedInfo = null;
                if (CustomerManagerEx.QueryAttachedInfo(CurrentCustomer.UId, out attachedInfo, out errorMessage))
                {
                    CurrentCustomer.AttachedInfoResult = attachedInfo;

                    var service = ObjectsContainer.GetObject<ICustomerServices>();
                    service.RefreshAttachedInfo(CurrentCustomer);
                    service.RefreshValidateCustomerPassProducts(CurrentCustomer);
                    // Reloads the cached pass products for this customer from the attached info
                    // that was just queried.
                    CustomerPassProductManager.ReloadCustomerPassProduct(CurrentCustomer.UId, attachedInfo.customerPassProducts);
                    service.RefreshCustomerPromotionLimits(CurrentCustomer);
                }

                return true;
            });

        }
        /// <summary>
        /// Each read of this property builds a new command. The customer is replaced only when the
        /// search returns one with a nonzero UId, and only then is the change pushed to the tables.
        /// </summary>
        public IViewCommand SelectCustomerCommand
        {
            get
            {
                return new ActionCommand(obj =>
                       {
                           var e = new RequestCustomerEvent();
                           var args = new RequestCustomerArgs()
                           {
                               SelectorStyle = CustomerOperationType.Search,
                               OwnerHandle = MenuRegisterManager.GetOwnerHandle()
                           };
                           e.RaiseEvent(args);
                           if (args.Customer != null
                            && args.Customer.UId != 0)
                           {
                               CurrentCustomer = args.Customer;
                               RefreshCustomer();
                           }
                       });
            }
        }

        /// <summary>
        /// Writes the current customer's UId, or 0 when there is none, onto every table status and
        /// onto its pending order. The order is then re-run through ExecuteDiscount so that
        /// customer pricing is applied before sending. A table with no matching order is still
        /// sent, but its Order and OrderItems stay unset.
        /// </summary>
        private void RefreshCustomer()
        {
            if (allTableStatuses == null || allTableStatuses.Count() == 0)
                return;

            LorroDorOrderRequestModel request = new LorroDorOrderRequestModel();
            request.Models = new List<AddPendingOrderRequestModel>();
            foreach (var tableStatus in allTableStatuses)
            {
                AddPendingOrderRequestModel model = new AddPendingOrderRequestModel();
                var currentPendingOrderExtend = allPendingOrderExtends.FirstOrDefault(T => T.Order.Uid == tableStatus.PendingOrderUid);
                if (currentPendingOrderExtend != null)
                {
                    currentPendingOrderExtend.Order.CustomerUid = CurrentCustomer?.UId ?? 0;
                    var newOrderExtend = ExecuteDiscount(currentPendingOrderExtend);
                    model.Order = newOrderExtend.Order.ToHostRecord();
                    model.OrderItems = newOrderExtend.Items.ToHostRecords();
                }
                tableStatus.CustomerUid = CurrentCustomer?.UId ?? 0;
                tableStatus.CustomerCategoryUid = CurrentCustomer?.CustomerCategoryUId ?? 0;
                model.TableStatus = tableStatus;
                request.Models.Add(model);
            }

            string msg;
            // All tables go in one LorroDorOrder request. On success the window closes with
            // DialogResult true, so the caller can reload. On failure only the message is shown
            // and the changed objects are not rolled back.
            if (BaseClientAction.Send((int)ClientActionType.LorroDorOrder, request, out msg))
            {
                if (AllTableOrderDetailWindow != null)
                {
                    AllTableOrderDetailWindow.DialogResult = true;
                    AllTableOrderDetailWindow.Close();
                }
            }
            else
            {
                AppMessageBox.Show(msg);
            }
        }

        /// <summary>
        /// The customer is replaced with a new, empty Customer rather than null. That value then
        /// goes through the same push to every table as a selected customer.
        /// </summary>
        public IViewCommand ClearCustomerCommand
        {
            get
            {
                return new ActionCommand(obj =>
                           {
                               CurrentCustomer = new Customer();
                               RefreshCustomer();
                           });
            }
        }
        /// <summary>
        /// Statuses that are not yet paid drive the display. If every table is already paid, all
        /// non-null statuses are shown instead, so a fully paid group still lists its tables.
        /// </summary>
        private void Refresh()
        {
            using (var thread_conn = DBThreadConnection.GetThreadConnection(Databases.PosDb))
            {
                var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>();
                allTableStatuses = tableStatusRepository.GetTableStatusByMarkNo(markNo) ?? new List<TableStatus>();
                // Titles and the table count come from the main statuses only. The rows and the
                // ticket use the filtered list instead.
                var mainAll = LorroDorToBeClearedAppendHelper.GetMainTableStatuses(allTableStatuses);
                var tableStatuses = allTableStatuses.Where(T => T != null && T.Status != TableInStatus.Paid).ToList();
                if (tableStatuses.Count == 0)
                {
                    tableStatuses = allTableStatuses.Where(T => T != null).ToList();
                }

                // IsShowPaidTicketButton is computed from allTableStatuses and has no setter, so
                // it must be signalled by hand after the reload.
                RaiseNotifyPropertyChanged("IsShowPaidTicketButton");

                // The displayed guiders come from the unpaid statuses only. GuiderInfo, by
                // contrast, reads all statuses.
                SaleGuiders = LorroDorGuiderDisplayHelper.ResolveUnifiedGuiders(tableStatuses.Select(T => T.Guiders));
                allTables = RestaurantTableManager.GetRestaurantTableByTableUIds(allTableStatuses.Select(T => T.TableUid)) ?? new List<RestaurantTable>();
                allAreas = RestaurantAreaManager.GetAllRestaurantAreas(0) ?? new List<RestaurantArea>();
                AllTableTitles = BuildTableTitles(mainAll);
                TableCountInfo = string.Format(LocalizeExtensions.Localize("共{0}台 "), AllTableTitles.Count());
                LorroDorTableInfos = new List<LorroDorTableInfo>();
                // A second set of LorroDorTableInfo objects is built for PretreatOrderForLorroDor,
                // separate from the bound list. Both sets still point at the same area, table and
                // status objects.
                List<LorroDorTableInfo> runtimeLorroDorTableInfos = new List<LorroDorTableInfo>();
                foreach (var tableStatus in tableStatuses)
                {
                    LorroDorTableInfos.Add(new LorroDorTableInfo(allAreas.FirstOrDefault(T => T.UId == tableStatus.RegionUid), allTables.FirstOrDefault(T => T.UId == tableStatus.TableUid), tableStatus));
                    runtimeLorroDorTableInfos.Add(new LorroDorTableInfo(allAreas.FirstOrDefault(T => T.UId == tableStatus.RegionUid), allTables.FirstOrDefault(T => T.UId == tableStatus.TableUid), tableStatus) { });
                }
                var pendingOrderRepository = ObjectsContainer.GetObject<IPendingOrderRepository>();
                var pendingOrderExtends = pendingOrderRepository.GetPendinOrdersBymarkNo(markNo) ?? new List<PendingOrderExtend>();
                // Orders on tables waiting to be cleared are removed before IsExistOrder and the
                // ticket are computed.
                pendingOrderExtends = LorroDorToBeClearedAppendHelper.GetPendingOrderExtendsExceptToBeClearedTables(pendingOrderExtends, allTableStatuses);
                IsExistOrder = pendingOrderExtends.Count > 0;

                if (allTableStatuses.Count() > 0)
                {
                    // The customer comes from the first status that carries a positive
                    // CustomerUid. If none does, CurrentCustomer keeps its previous value.
                    var currentTableStatus = allTableStatuses.FirstOrDefault(T => T.CustomerUid > 0);
                    if (currentTableStatus != null)
                        InitCustomer(currentTableStatus.CustomerUid);
                }


                var serviceFeeRepository = ObjectsContainer.GetObject<IServiceFeeRepository>();
                allPendingOrderExtends = new List<PendingOrderExtend>();
                // Orders with a null Order are dropped. Non-empty remarks are joined with commas,
                // so remarks "A", "" and "B" give "A,B". Remark is not cleared first, so the new
                // text is appended to whatever Remark already holds.
                foreach (var pendingOrder in pendingOrderExtends)
                {
                    if (pendingOrder.Order != null)
                    {
                        if (!string.IsNullOrEmpty(pendingOrder.Order.Remark))
                        {
                            if (string.IsNullOrEmpty(Remark))
                            {
                                Remark = pendingOrder.Order.Remark;
                            }
                            else
                            {
                                Remark = Remark + "," + pendingOrder.Order.Remark;
                            }
                        }

                        var userServiceFeeConfigs = serviceFeeRepository.GetUserServiceFeeConfigsByTableUid(pendingOrder.Order.TableUid);
                        if (userServiceFeeConfigs != null)
                        {
                            // If the table has a manual-discount service fee configured, the
                            // discounted copy from ExecuteDiscount is stored in place of the
                            // loaded order.
                            if (userServiceFeeConfigs.Any(T => T.FeeType == (int)ServiceFeeType.ManualDiscount))
                            {
                                var newPendingOrder = ExecuteDiscount(pendingOrder);
                                allPendingOrderExtends.Add(newPendingOrder);
                                continue;
                            }
                        }
                        allPendingOrderExtends.Add(pendingOrder);
                    }
                }

                // When no order carries a remark, a localized placeholder is shown instead of a
                // blank.
                if (string.IsNullOrEmpty(Remark))
                    Remark = LocalizeExtensions.Localize("无");

                // All orders and table infos are merged into one ticket. BuildOrderItems fills the
                // item list from it, and every amount property reads from it.
                currentTicket = ChineseFoodOrderDataTransfer.PretreatOrderForLorroDor(allPendingOrderExtends, runtimeLorroDorTableInfos, true);
                BuildOrderItems(currentTicket);
                InitOrderInfo();
            }
        }
        /// <summary>
        /// Null-safe: null statuses and tables whose name comes back empty are skipped. The result
        /// is materialised so that Count in Refresh does not re-run GetTableName.
        /// </summary>
        private IEnumerable<string> BuildTableTitles(IEnumerable<TableStatus> tableStatuses)
        {
            return (tableStatuses ?? Enumerable.Empty<TableStatus>()).Where(T => T != null).Select(GetTableName).Where(T => !String.IsNullOrEmpty(T)).ToList();
        }
        private int peopleCount;
        /// <summary>
        /// The setter also signals PeopleCountInfo, which is derived from this value.
        /// </summary>
        public int PeopleCount
        {
            set
            {
                peopleCount = value;
                RaiseNotifyPropertyChanged("PeopleCount");
                RaiseNotifyPropertyChanged("PeopleCountInfo");
            }
            get { return peopleCount; }
        }
        public string PeopleCountInfo
        {
            // The count is followed by a localized unit suffix.
            get { return PeopleCount + LocalizeExtensions.Localize("人"); }
        }
        private string tableCountInfo;
        public string TableCountInfo
        {
            set
            {
                tableCountInfo = value;
                RaiseNotifyPropertyChanged("TableCountInfo");
            }
            get { return tableCountInfo; }
        }
        public string Remark { get; set; }

        private Customer currentCustomer;
        /// <summary>
        /// The setter signals IsExistCustomer and CustomerInfo because both are computed from this
        /// value.
        /// </summary>
        public Customer CurrentCustomer
        {
            set
            {
                currentCustomer = value;
                RaiseNotifyPropertyChanged("CurrentCustomer");
                RaiseNotifyPropertyChanged("IsExistCustomer");
                RaiseNotifyPropertyChanged("CustomerInfo");
            }
            get { return currentCustomer; }
        }

        public bool IsExistCustomer
        {
            // A customer object whose UId is 0, such as the one set by ClearCustomerCommand,
            // counts as no customer.
            get { return CurrentCustomer != null && CurrentCustomer.UId > 0; }
        }
        public string CustomerInfo
        {
            get
            {
                if (IsExistCustomer)
                {
                    // The name and phone number are separated by two spaces; without a customer a
                    // localized prompt is shown.
                    return CurrentCustomer.Name + "  " + CurrentCustomer.Tel;
                }
                return LocalizeExtensions.Localize("点击选择");
            }
        }
        private List<SaleGuider> saleGuiders;
        /// <summary>
        /// The setter signals GuiderInfo, although GuiderInfo reads the table statuses rather than
        /// this list.
        /// </summary>
        public List<SaleGuider> SaleGuiders
        {
            get { return saleGuiders; }
            set
            {
                saleGuiders = value;
                RaiseNotifyPropertyChanged("SaleGuiders");
                RaiseNotifyPropertyChanged("GuiderInfo");
            }
        }

        public string GuiderInfo
        {
            get
            {
                // Reads every status, paid ones included, so it can differ from SaleGuiders, which
                // Refresh builds from unpaid statuses only.
                return LorroDorGuiderDisplayHelper.Resolve(allTableStatuses?.Select(T => T.Guiders));
            }
        }
        public IViewCommand SelectedGuiderCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The command does nothing unless the cashier passes the set-table-guider
                    // authentication. The selector opens with the current guiders preselected and
                    // allows only one choice.
                    if (!Authenticator.CashierAuthentication(true, ChineseFoodTableActionAuthHelper.CreateSetTableGuiderVerify()))
                        return;
                    var eargs = new SelectGuiderEventArgs();
                    eargs.SelectedGuiders = BuildGuider(SaleGuiders);
                    eargs.IsMultiSelectEnabled = false;
                    SelectGuiderEvent.Current.RaiseEvent(eargs);
                    if (eargs.IsSuccess)
                    {
                        SaleGuiders = BuildGuider(eargs.SelectedGuiders?.ToList());
                        RefreshGuider();
                    }
                });
            }
        }
        /// <summary>
        /// Serialises the chosen guiders to JSON, or an empty string when none are chosen, and
        /// writes the same text onto every table status. Each model carries only a TableStatus, so
        /// no orders are resent.
        /// </summary>
        private void RefreshGuider()
        {
            if (allTableStatuses == null || !allTableStatuses.Any())
                return;

            // ToDictionary throws if two statuses share a Uid. The map keeps each status's
            // previous guider text for the rollback below.
            var originMap = allTableStatuses.ToDictionary(T => T.Uid, T => T.Guiders);

            List<SaleGuider> localSaleGuiders = SaleGuiders ?? new List<SaleGuider>();
            var json = localSaleGuiders.Any() ? JsonConvert.SerializeObject(localSaleGuiders) : string.Empty;
            var request = new LorroDorOrderRequestModel();
            request.Models = new List<AddPendingOrderRequestModel>();
            foreach (var tableStatus in allTableStatuses)
            {
                tableStatus.Guiders = json;
                request.Models.Add(new AddPendingOrderRequestModel { TableStatus = tableStatus });
            }

            string msg;
            if (BaseClientAction.Send((int)ClientActionType.LorroDorOrder, request, out msg))
            {
                SaleGuiders = LorroDorGuiderDisplayHelper.ResolveUnifiedGuiders(allTableStatuses.Select(T => T.Guiders));
                RaiseNotifyPropertyChanged("GuiderInfo");
            }
            else
            {
                AppMessageBox.Show(msg);
                foreach (var tableStatus in allTableStatuses)
                {
                    if (originMap.ContainsKey(tableStatus.Uid))
                        tableStatus.Guiders = originMap[tableStatus.Uid];
                }
                SaleGuiders = LorroDorGuiderDisplayHelper.ResolveUnifiedGuiders(allTableStatuses.Select(T => T.Guiders));
                RaiseNotifyPropertyChanged("GuiderInfo");
            }
        }
        /// <summary>
        /// A guider counts as designated only when its type is DESIGNATED.
        /// </summary>
        private List<Guider> BuildGuider(List<SaleGuider> saleGuiders)
        {
            List<Guider> list = new List<Guider>();
            if (saleGuiders == null)
                return list;

            foreach (var t in saleGuiders)
            {
                list.Add(new Guider
                {
                    JobNumber = t.GuiderJobNumber,
                    UId = t.GuiderUid,
                    Name = t.GuiderName,
                    IsDesignated = t.GuiderType == SaleGuiderType.DESIGNATED
                });
            }

            return list;
        }

        /// <summary>
        /// The reverse mapping knows only two types, so any non-designated guider comes back as
        /// RANDOM.
        /// </summary>
        private List<SaleGuider> BuildGuider(List<Guider> guiders)
        {
            List<SaleGuider> returnGuider = new List<SaleGuider>();
            if (guiders == null)
                return returnGuider;

            foreach (var t in guiders)
            {
                returnGuider.Add(new SaleGuider
                {
                    GuiderJobNumber = t.JobNumber,
                    GuiderUid = t.UId,
                    GuiderName = t.Name,
                    GuiderType = t.IsDesignated ? SaleGuiderType.DESIGNATED : SaleGuiderType.RANDOM
                });
            }

            return returnGuider;
        }


        /// <summary>
        /// Shows the ticket total without service and addition fees; a total of 120 with 15 in such
        /// fees gives 105.
        /// </summary>
        public string ProductsTotalAmount => AppConvert.ToMoney((currentTicket?.TotalAmount ?? 0) - GetAdditionFee());

        public string AdditionFee => AppConvert.ToMoney(GetAdditionFee());

        /// <summary>
        /// Adds up the subtotals of ticket items whose product is the special Service or
        /// LorroDorAdditionFee product. Without a ticket or its items the result is 0.
        /// </summary>
        private decimal GetAdditionFee()
        {
            decimal amount = 0;
            if (currentTicket != null && currentTicket.Items != null)
            {
                amount = currentTicket?.Items?.Where(T => T.ProductUId == (long)TicketParams.SpecialTicketProduct.Service || T.ProductUId == (long)TicketParams.SpecialTicketProduct.LorroDorAdditionFee).Sum(T => T.Subtotal) ?? 0;
            };

            return amount;
        }
        public bool IsShowAdditionFee => GetAdditionFee() > 0;

        /// <summary>
        /// A null, zero or negative deposit hides the deposit row.
        /// </summary>
        public bool IsShowDeposit => Deposit != null && Deposit > 0;

        /// <summary>
        /// 消费金额
        /// </summary>
        public string TotalAmount => AppConvert.ToMoney((currentTicket?.TotalAmount ?? 0) - (Deposit ?? 0));

        public bool IsExistOrder
        {
            get { return isExistOrder; }
            set
            {
                isExistOrder = value;
                RaiseNotifyPropertyChanged("IsExistOrder");
            }
        }

        /// <summary>
        /// True when any table is Paid or PartialPaid. It is false before Refresh runs.
        /// </summary>
        public bool IsShowPaidTicketButton
        {
            get
            {
                if (allTableStatuses != null)
                    return allTableStatuses.Any(T => T != null && (T.Status == TableInStatus.Paid || T.Status == TableInStatus.PartialPaid));
                return false;
            }
        }
        private bool isExistOrder;
        private ObservableCollection<ChineseFoodOrderItemViewModel> orderItems;
        public ObservableCollection<ChineseFoodOrderItemViewModel> OrderItems
        {
            get { return orderItems; }
            set
            {
                orderItems = value;
                RaiseNotifyPropertyChanged("OrderItems");
            }
        }

        /// <summary>
        /// Resolved in the constructor after InitData has run.
        /// </summary>
        public ShoppingcartInstance shoppingcartInstance;

        private bool isShowOpratePop;

        /// <summary>
        /// Sums PeopleCount over the non-null statuses, so tables of 4 and 6 give 10. With no table
        /// infos the previous count is kept.
        /// </summary>
        private void InitOrderInfo()
        {
            if (LorroDorTableInfos != null && LorroDorTableInfos.Any())
            {
                PeopleCount = LorroDorTableInfos.Where(T => T != null && T.TableStatus != null).Sum(T => T.TableStatus.PeopleCount);
            }
        }

        private bool isShowOprateButton;

        private bool isShowTables;

        /// <summary>
        /// Set by the caller that opens the window. RefreshCustomer closes it with DialogResult
        /// true after a successful send, and only when this is set.
        /// </summary>
        public WindowEx AllTableOrderDetailWindow { get; set; }
    }
}
