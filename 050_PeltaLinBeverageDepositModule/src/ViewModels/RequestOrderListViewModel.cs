/*
 * Loads beverage deposit request orders page by page for one status filter and shows them in an
 * observable Orders collection. A search version counter guarded by a lock ties each query to the
 * list state: page 0 searches and status changes bump it, and later pages reuse it. Results queued
 * for the UI are dropped if the version has moved on meanwhile. Before view models are built,
 * missing requester cashier names are filled from the cashier repository. RequestOrderStatusOption
 * pairs a display name with a status code, where null means no status filter.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    public class RequestOrderListViewModel : Bindable
    {
        private readonly ViewController viewController;
        private int pageIndex;
        /// <summary>
        /// Default page size; Search uses its pageSize argument rather than this value.
        /// </summary>
        private int pageSize = 40;
        private readonly object searchVersionLock = new object();
        /// <summary>
        /// Incremented for each new first-page search or clear, and compared in InitOrders to
        /// discard stale results.
        /// </summary>
        private int searchVersion;
        private RequestOrderStatusOption selectedStatus;
        private IEnumerable<BeverageDepositRequestOrderViewModel> orders;

        public RequestOrderListViewModel(ViewController viewController)
        {
            this.viewController = viewController;

            // The first option has a null status, so every status is queried; the others use the
            // policy's display names.
            this.StatusOptions = new List<RequestOrderStatusOption>
            {
                new RequestOrderStatusOption("全部", null),
                new RequestOrderStatusOption(BeverageDepositRequestOrderPolicy.GetStatusName(BeverageDepositRequestOrderStatus.Submitted), (int)BeverageDepositRequestOrderStatus.Submitted),
                new RequestOrderStatusOption(BeverageDepositRequestOrderPolicy.GetStatusName(BeverageDepositRequestOrderStatus.Completed), (int)BeverageDepositRequestOrderStatus.Completed),
                new RequestOrderStatusOption(BeverageDepositRequestOrderPolicy.GetStatusName(BeverageDepositRequestOrderStatus.Closed), (int)BeverageDepositRequestOrderStatus.Closed)
            };

            // Assigning through the property runs Clear, so the list starts empty at version 1.
            this.SelectedStatus = this.StatusOptions[0];
        }

        public IEnumerable<BeverageDepositRequestOrderViewModel> Orders
        {
            get => this.orders;
            private set
            {
                this.orders = value;
                this.RaiseNotifyPropertyChanged(nameof(this.Orders));
            }
        }

        public IList<RequestOrderStatusOption> StatusOptions { get; private set; }

        public RequestOrderStatusOption SelectedStatus
        {
            get => this.selectedStatus;
            set
            {
                // Reselecting the same option keeps the list; a different one clears it, so the
                // next search starts from page 0.
                if (this.selectedStatus == value)
                {
                    return;
                }
                this.selectedStatus = value;
                this.RaiseNotifyPropertyChanged(nameof(this.SelectedStatus));

                this.Clear();
            }
        }

        public int PageSize
        {
            get => this.pageSize;
            set
            {
                this.pageSize = value;
                this.RaiseNotifyPropertyChanged(nameof(this.PageSize));
            }
        }

        public int PageIndex
        {
            get => this.pageIndex;
            set
            {
                this.pageIndex = value;
                this.RaiseNotifyPropertyChanged(nameof(this.PageIndex));
            }
        }

        internal string LastKeyword { get; private set; }

        public void Clear()
        {
            // Bumping the version first makes pending results of earlier searches drop out. For
            // example, a page 0 query at version 1 whose result arrives after Clear set version 2
            // is ignored.
            this.ResetSearchVersion();
            this.Orders = null;
            this.PageIndex = 0;
        }

        /// <summary>
        /// Runs the query synchronously. Failed or null results leave the list unchanged, and
        /// exceptions are logged with the keyword rather than thrown.
        /// </summary>
        public void Search(string keyword, int pageSize, int pageindex, DateTime startTime, DateTime endTime)
        {
            try
            {
                IBeverageDepositOrderService orderService = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
                IEnumerable<BeverageDepositRequestOrderDto> datas;
                string error;
                int? status = this.SelectedStatus?.Status;
                bool isFirstPage = pageindex == 0;
                // Page 0 starts a new version. Later pages join the current one and are discarded
                // if a reset happens before they arrive.
                int currentSearchVersion = isFirstPage ? this.ResetSearchVersion() : this.GetSearchVersion();
                if (!orderService.QueryBeverageDepositRequestOrders(pageindex, pageSize, keyword, startTime, endTime, status, out datas, out error) || datas == null)
                {
                    return;
                }
                if (isFirstPage)
                {
                    // Only first pages record the keyword, so LastKeyword reflects the search that
                    // started the current list.
                    this.LastKeyword = keyword;
                }
                this.InitOrders(datas, isFirstPage, currentSearchVersion);
            }
            catch (Exception ex)
            {
                ILogger logger = InstanceFactory.Current.GetInstance<ILogger>();
                logger.ErrorAsync("查询酒水申请单失败！Keyword:" + keyword, ex);
            }
        }

        /// <summary>
        /// Returns the new value so the caller can tag its result with it.
        /// </summary>
        private int ResetSearchVersion()
        {
            lock (this.searchVersionLock)
            {
                return ++this.searchVersion;
            }
        }

        private int GetSearchVersion()
        {
            lock (this.searchVersionLock)
            {
                return this.searchVersion;
            }
        }

        private bool IsCurrentSearch(int expectedSearchVersion)
        {
            lock (this.searchVersionLock)
            {
                return this.searchVersion == expectedSearchVersion;
            }
        }

        /// <summary>
        /// Names are filled and view models built on the calling thread; only the list update runs
        /// in the queued action.
        /// </summary>
        private void InitOrders(IEnumerable<BeverageDepositRequestOrderDto> datas, bool clearOrders, int currentSearchVersion)
        {
            List<BeverageDepositRequestOrderDto> requestOrders = datas.ToList();
            this.FillRequesterCashierNames(requestOrders);
            List<BeverageDepositRequestOrderViewModel> items = requestOrders.Select(order => new BeverageDepositRequestOrderViewModel(this.viewController, order)).ToList();

            PeltalinApplication.BeginInvoke(() =>
            {
                // Checked inside the queued action, because a Clear or a new first-page search may
                // run between queueing and execution.
                if (!this.IsCurrentSearch(currentSearchVersion))
                {
                    return;
                }

                ObservableCollection<BeverageDepositRequestOrderViewModel> orders = this.Orders as ObservableCollection<BeverageDepositRequestOrderViewModel>;
                // The first page replaces the collection; later pages append to it, skipping
                // request numbers already shown.
                if (orders == null || clearOrders)
                {
                    this.Orders = orders = new ObservableCollection<BeverageDepositRequestOrderViewModel>();
                }
                foreach (var item in items)
                {
                    if (!orders.Any(o => o.RequestOrderNo == item.RequestOrderNo))
                    {
                        orders.Add(item);
                    }
                }
            });
        }

        /// <summary>
        /// Only orders with an empty name and a positive cashier uid are looked up, once per
        /// distinct uid in a single GetCashiers call. Names are written into the order objects
        /// themselves, which the list in InitOrders also references. Any exception is logged and
        /// the orders keep their empty names.
        /// </summary>
        private void FillRequesterCashierNames(IEnumerable<BeverageDepositRequestOrderDto> requestOrders)
        {
            List<BeverageDepositRequestOrderDto> orders = requestOrders == null ? new List<BeverageDepositRequestOrderDto>() : requestOrders.ToList();
            List<long> cashierUids = orders
                .Where(o => o != null && string.IsNullOrEmpty(o.requesterCashierName) && o.requesterCashierUid > 0)
                .Select(o => o.requesterCashierUid)
                .Distinct()
                .ToList();
            if (!cashierUids.Any())
            {
                return;
            }

            try
            {
                ICashierRepository cashierRepository = ObjectsContainer.GetObject<ICashierRepository>(false);
                // A missing repository or a null result gives an empty map, so no names are set.
                // ToDictionary throws on a duplicate UId, which lands in the catch.
                Dictionary<long, string> cashierNames = cashierRepository?.GetCashiers(cashierUids)?.ToDictionary(o => o.UId, o => o.Name) ?? new Dictionary<long, string>();

                foreach (BeverageDepositRequestOrderDto order in orders)
                {
                    if (order != null && string.IsNullOrEmpty(order.requesterCashierName)
                        && cashierNames.TryGetValue(order.requesterCashierUid, out string cashierName))
                    {
                        order.requesterCashierName = cashierName;
                    }
                }
            }
            catch (Exception ex)
            {
                ILogger logger = InstanceFactory.Current.GetInstance<ILogger>();
                logger?.ErrorAsync("获取酒水寄存申请单申请人失败！", ex);
            }
        }
    }

    /// <summary>
    /// Status filter entry shown in StatusOptions; a null Status means no filter.
    /// </summary>
    public class RequestOrderStatusOption
    {
        public RequestOrderStatusOption(string name, int? status)
        {
            this.Name = name;
            this.Status = status;
        }

        public string Name { get; private set; }

        public int? Status { get; private set; }
    }
}
