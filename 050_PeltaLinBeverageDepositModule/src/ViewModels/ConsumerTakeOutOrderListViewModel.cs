/*
 * Builds the order list for one consumer. It fetches the products for all orders in one repository
 * call. Each order's view model is given only the products its own items reference, and every
 * order row is marked with ShowItemByOperateType 3.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.BeverageDepositModule.ViewModels;

public class ConsumerTakeOutOrderListViewModel : OrderListViewModel
{
    public ConsumerTakeOutOrderListViewModel(ViewController viewController,
        IEnumerable<BeverageDepositOrder> orders, Consumer consumer) : base(viewController)
    {
        Consumer = consumer;
        // This override replaces Orders wholesale whatever the clearOrders flag or the search view
        // argument.
        InitOrders(orders, true);
    }

    public Consumer Consumer { get; private set; }

    protected override void InitOrders(IEnumerable<BeverageDepositOrder> datas, bool clearOrders,
        SearchOrderListViewModel searchOrderListView = null)
    {
        // Null input leaves Orders as it was.
        if (datas == null) return;
        // Distinct uids mean the repository is queried once, with each product appearing once
        // across all orders.
        var productUids = datas.SelectMany(o => o.orderItems.Select(p => p.productUid)).Distinct();
        var products = InstanceFactory.Current.GetInstance<IProductRepository>().GetPoductListByUids(productUids);
        var orders = new List<BeverageDepositOrderViewModel>();
        foreach (var order in datas)
        {
            // Narrows the shared product set to those matching any item of this order.
            var orderProduct = products.Where(o => order.orderItems.Any(p => p.productUid == o.uId)).ToArray();
            orders.Add(new BeverageDepositOrderViewModel(viewController, order, orderProduct)
                {ShowItemByOperateType = 3});
        }

        this.Orders = orders;
    }
}
