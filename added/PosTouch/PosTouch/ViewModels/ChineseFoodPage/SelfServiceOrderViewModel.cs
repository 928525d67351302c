using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects.SelfService;
using PosTouch.Views;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// One self-service order waiting on the restaurant floor (the self-order list of SelfOrderFilterViewModel,
    /// SelfServiceOrderDetailView/-Page): its number, table, guest, guests' count, remark and amounts, and its dishes
    /// grouped by package (<see cref="SelfServiceOrderItemViewModel.DgvGroupInfo"/>).
    /// </summary>
    public class SelfServiceOrderViewModel : BaseWinFormViewModel<SelfServiceOrderViewModel>
    {
        public SelfServiceOrderViewModel(SelfServiceOrder order, ChineseFoodSpaceManageViewModel spaceManageViewModel)
        {
            Order = order;
            SpaceManageViewModel = spaceManageViewModel;
            var items = order?.orderItems ?? new List<SelfServiceOrderItem>();
            SelfServiceOrderItemViewModels = new ObservableCollection<SelfServiceOrderItemViewModel>(items.Select(o => new SelfServiceOrderItemViewModel(o)));
        }

        public SelfServiceOrder Order { get; private set; }

        /// <summary>The floor the order is shown on.</summary>
        public ChineseFoodSpaceManageViewModel SpaceManageViewModel { get; private set; }

        public ObservableCollection<SelfServiceOrderItemViewModel> SelfServiceOrderItemViewModels { get; private set; }

        public string OrderNo
        {
            get { return Order?.orderNo; }
        }

        /// <summary>Area and table the guest ordered at ("area table").</summary>
        public string TableName
        {
            get { return string.Join(" ", new[] { Order?.restaurantAreaName, Order?.restaurantTableName }.Where(o => !string.IsNullOrEmpty(o))); }
        }

        public string CustomerName
        {
            get { return Order?.customerName; }
        }

        public string CustomerTel
        {
            get { return Order?.customerTel; }
        }

        public int PeopleCount
        {
            get { return Order?.peopleNum ?? 0; }
        }

        public string Comment
        {
            get { return Order?.comment; }
        }

        public DateTime CreateTime
        {
            get { return Order?.createTime ?? DateTime.MinValue; }
        }

        public decimal TotalAmount
        {
            get { return Order?.totalAmount ?? 0m; }
        }

        /// <summary>Seating and service fees of the order.</summary>
        public decimal FeeAmount
        {
            get { return (Order?.seatingFee ?? 0m) + (Order?.serviceFee ?? 0m); }
        }

        /// <summary>Number of dishes (sum of quantities).</summary>
        public decimal ItemQuantity
        {
            get { return SelfServiceOrderItemViewModels.Sum(o => o.Quantity); }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                    }
                });
            }
        }
    }

    /// <summary>
    /// One dish of a self-service order.
    /// </summary>
    public class SelfServiceOrderItemViewModel : Bindable
    {
        public SelfServiceOrderItemViewModel(SelfServiceOrderItem item)
        {
            Item = item;
        }

        public SelfServiceOrderItem Item { get; private set; }

        public string Name
        {
            get { return Item.productName; }
        }

        public decimal Quantity
        {
            get { return Item.productQuantity; }
        }

        public string Unit
        {
            get { return Item.unit; }
        }

        public string Comment
        {
            get { return Item.comment; }
        }

        public decimal Amount
        {
            get { return Item.totalAmount ?? 0m; }
        }

        /// <summary>The group the dish is listed under: its package, or the single dishes.</summary>
        public string DgvGroupInfo
        {
            get
            {
                if (Item.packageUid != 0 || !string.IsNullOrEmpty(Item.packageNo))
                {
                    return string.Format("{0} {1}", "套餐".Localize(), Item.packageNo);
                }
                return "单品".Localize();
            }
        }
    }
}
