using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    /// <summary>
    /// One deposit order in the order list (and in a customer's take-out list): its number,
    /// customer, table, the lines still in the cabinet (BeverageDepositOrderItemViewModel), its
    /// operate history, and the actions on it (take out, renew, edit, defer, back to stock), which
    /// go to the view controller and refresh the list they came from. Held in no part; written from
    /// its callers (OrderListViewModel, ConsumerTakeOutOrderListViewModel).
    /// </summary>
    public class BeverageDepositOrderViewModel : Bindable
    {
        private readonly ViewController viewController;
        private int showItemByOperateType;

        /// <summary>
        /// The list the order was found in; it is searched again after an action on the order.
        /// </summary>
        public SearchOrderListViewModel searchOrderListViewModel;

        public BeverageDepositOrderViewModel(ViewController viewController, BeverageDepositOrder order, Product[] products)
        {
            this.viewController = viewController;
            Order = order;
            products = products ?? new Product[0];
            OrderNO = order.orderNo;
            CustomerName = order.customerName;
            CustomerTel = order.customerTel;
            TableNo = order.tableNo;
            AreaNumber = order.areaNumber;
            Remark = order.remark;
            CreatedTime = order.createDateTime;
            var logs = order.operateLogs ?? new BeverageDepositOrderOperatelog[0];
            var last = logs.OrderByDescending(o => o.operateDateTime).FirstOrDefault();
            OperateType = last?.operateType ?? (int)Models.OperateType.Add;
            LastOperateTime = last?.operateDateTime ?? order.updateDateTime;
            AllItems = (order.orderItems ?? new BeverageDepositOrderItem[0])
                .Select(o => new BeverageDepositOrderItemViewModel(o, products.FirstOrDefault(p => p.uId == o.productUid)))
                .ToList();
            Items = (order.orderItems ?? new BeverageDepositOrderItem[0])
                .Where(o => o.status == (int)OrderItemStatus.InProgress)
                .Select(o => new BeverageDepositOrderItemViewModel(o, products.FirstOrDefault(p => p.uId == o.productUid)))
                .ToList();
            ExpiredDateTime = Items.Where(o => o.ExpiredDateTime.HasValue).Select(o => o.ExpiredDateTime).DefaultIfEmpty(null).Min();
            var orderItems = (order.orderItems ?? new BeverageDepositOrderItem[0]).ToList();
            histories = new Lazy<List<OperateHistoryViewModel>>(() => logs.OrderByDescending(o => o.operateDateTime).Select(o => new OperateHistoryViewModel(o, orderItems)).ToList());

            TakeOutCommand = new ActionCommand(() => Run(() => viewController.OnCheck(Order)));
            RenewCommand = new ActionCommand(() => Run(() => viewController.OnRenewOrder(Order)));
            EditCommand = new ActionCommand(() => Run(() => viewController.OnEditOrder(Order)));
            DefermentCommand = new ActionCommand(() => Run(() => viewController.OnDeferment(Order)));
            BackToInventoryCommand = new ActionCommand(() => Run(() => viewController.OnBackToInventory(Order)));
        }

        private readonly Lazy<List<OperateHistoryViewModel>> histories;

        public BeverageDepositOrder Order { get; private set; }

        public string OrderNO { get; private set; }

        public string CustomerName { get; private set; }

        public string CustomerTel { get; private set; }

        public string TableNo { get; private set; }

        public string AreaNumber { get; private set; }

        public string Remark { get; private set; }

        public DateTime CreatedTime { get; private set; }

        public DateTime LastOperateTime { get; private set; }

        /// <summary>
        /// The kind of the last action on the order (1 deposit, 2 renew, 3 take out, ...); the list
        /// shows orders acted on later first.
        /// </summary>
        public int OperateType { get; private set; }

        /// <summary>
        /// The earliest expiry of the lines still in the cabinet.
        /// </summary>
        public DateTime? ExpiredDateTime { get; private set; }

        /// <summary>
        /// The lines still in the cabinet.
        /// </summary>
        public List<BeverageDepositOrderItemViewModel> Items { get; private set; }

        /// <summary>
        /// All the order's lines, taken out ones included.
        /// </summary>
        public List<BeverageDepositOrderItemViewModel> AllItems { get; private set; }

        public decimal RemainQuantity
        {
            get { return Items.Sum(o => o.RemainQuantity); }
        }

        public List<OperateHistoryViewModel> Histories
        {
            get { return histories.Value; }
        }

        /// <summary>
        /// Which actions the row offers: 0 all of them, 3 only the take-out (a customer's take-out
        /// list).
        /// </summary>
        public int ShowItemByOperateType
        {
            get { return showItemByOperateType; }
            set
            {
                showItemByOperateType = value;
                RaiseNotifyPropertyChanged(nameof(ShowItemByOperateType));
                RaiseNotifyPropertyChanged(nameof(IsTakeOutOnly));
            }
        }

        public bool IsTakeOutOnly
        {
            get { return showItemByOperateType == (int)Models.OperateType.TackOut; }
        }

        public IViewCommand TakeOutCommand { get; private set; }
        public IViewCommand RenewCommand { get; private set; }
        public IViewCommand EditCommand { get; private set; }
        public IViewCommand DefermentCommand { get; private set; }
        public IViewCommand BackToInventoryCommand { get; private set; }

        private void Run(Action action)
        {
            if (viewController == null)
            {
                return;
            }
            action();
            searchOrderListViewModel?.RefreshAllModes();
        }

        private void Run(Func<bool> action)
        {
            if (viewController == null)
            {
                return;
            }
            if (action())
            {
                searchOrderListViewModel?.RefreshAllModes();
            }
        }
    }
}
