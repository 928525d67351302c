/*
 * Base class for beverage deposit order lists. It loads the products of in-progress items in one
 * repository call, wraps matching orders in BeverageDepositOrderViewModel, sorts them, and appends
 * them to an observable Orders collection through PeltalinApplication.BeginInvoke. Setting Orders
 * raises the OnOrdersChanged hook for subclasses.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    public class OrderListViewModel : Bindable
    {
        protected readonly ViewController viewController;
        private IEnumerable<BeverageDepositOrderViewModel> orders;

        protected OrderListViewModel(ViewController viewController)
        {
            this.viewController = viewController;
        }

        public IEnumerable<BeverageDepositOrderViewModel> Orders
        {
            get => this.orders;
            set
            {
                this.orders = value;
                this.RaiseNotifyPropertyChanged(nameof(this.Orders));
                this.OnOrdersChanged();
            }
        }

        /// <summary>
        /// Called after every Orders assignment, including the reset inside InitOrders.
        /// </summary>
        protected virtual void OnOrdersChanged()
        {
        }

        /// <summary>
        /// Null data changes nothing. Orders without any in-progress item are dropped, and each
        /// kept order receives only the products of its in-progress items.
        /// </summary>
        protected virtual void InitOrders(IEnumerable<BeverageDepositOrder> datas, bool clearOrders,SearchOrderListViewModel searchOrderListView=null)
        {
            if (datas == null)
            {
                return;
            }
            var productuids = datas.Where(o => o.orderItems != null)
                .SelectMany(o => o.orderItems.Where(p => p.status == (int)OrderItemStatus.InProgress).Select(p => p.productUid)).Distinct();
            var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            var products = productRepository.GetPoductListByUids(productuids);

            ObservableCollection<BeverageDepositOrderViewModel> orders = this.Orders as ObservableCollection<BeverageDepositOrderViewModel>;
            // The reset happens right away on the calling thread, while the additions are queued
            // below.
            if (orders == null || clearOrders)
            {
                this.Orders = orders = new ObservableCollection<BeverageDepositOrderViewModel>();
            }
            var items = datas.Where(o => o.orderItems != null && o.orderItems.Any(p => p.status == (int)OrderItemStatus.InProgress)).Select(order =>
            {
                Product[] orderProducts = products.Where(o => order.orderItems.Any(p => p.productUid == o.uId && p.status == (int)OrderItemStatus.InProgress)).ToArray();
                return new BeverageDepositOrderViewModel(this.viewController, order, orderProducts)
                { 
                    searchOrderListViewModel = searchOrderListView
                };
            }).ToList();
            //20221129 按App逻辑排序
            items = items.OrderByDescending(o => o.Items.Any(p => p.RemainQuantity > 0)).ThenByDescending(o => o.OperateType).ThenByDescending(o => o.CreatedTime).ToList();

            // Items were sorted with true before false: orders still holding remaining quantity
            // come first, then higher OperateType, then newest CreatedTime. Orders whose OrderNO
            // is already listed are skipped, so appending again doesn't duplicate entries.
            PeltalinApplication.BeginInvoke(() =>
            {
                foreach (var item in items)
                {
                    if (!orders.Any(o => o.OrderNO == item.OrderNO))
                    {
                        orders.Add(item);
                    }
                }
            });
        }
    }
}
