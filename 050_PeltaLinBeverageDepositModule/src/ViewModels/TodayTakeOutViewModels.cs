/*
 * Loads the latest take-out deposit orders on a background task, groups them by customer, and
 * exposes one TodayTakeOutItem per group through Datas. Each item keeps the uids of its orders and
 * can fetch their full details through the deposit order service. A check is routed either to a
 * single order or to a customer order picker. Load failures are logged rather than thrown, and an
 * unsuccessful or null result leaves Datas unchanged.
 */
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    public class TodayTakeOutListViewModel : Bindable
    {
        private readonly ViewController viewController;

        public TodayTakeOutListViewModel(ViewController viewController)
        {
            this.viewController = viewController;
        }

        private IEnumerable<TodayTakeOutItem> datas;
        /// <summary>
        /// Runs the load on a thread-pool task, so Datas is assigned and PropertyChanged raised
        /// from that thread. The returned task completes normally even when the load fails, because
        /// errors are caught inside.
        /// </summary>
        internal Task Reload()
        {
            return Task.Factory.StartNew(GetTodayTakeOutListResult);
        }

        private void GetTodayTakeOutListResult()
        {
            try
            {
                IBeverageDepositOrderService service = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
                IEnumerable<LatestTakeDepositOrderResponseItem> items;
                string msg;
                if (!service.QueryLatestTakeDepositOrder(10, out items, out msg))
                    return;
                if (items == null)
                    return;

                // Groups by a new Consumer built from each row, so rows share a group only if
                // Consumer treats equal field values as equal; groups come out in order of first
                // appearance.
                var itemList = items.GroupBy(o => new Consumer()
                {
                    CustomerUid = o.customerUid,
                    Name = o.customerName,
                    Tel = o.customerTel,
                    TableNo = o.areaNumber,
                });

                List<TodayTakeOutItem> datas = new List<TodayTakeOutItem>();
                foreach (var item in itemList)
                {
                    Consumer consumer = item.Key;
                    IEnumerable<LatestTakeDepositOrderResponseItem> itemOrders = item;
                    TodayTakeOutItem dataItem = new TodayTakeOutItem(viewController, consumer, itemOrders);
                    datas.Add(dataItem);
                }
                // Replaces the whole list at once, so bindings see a single change.
                Datas = datas;
            }
            catch (Exception ex)
            {
                InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("获取今日最新的取酒单失败！".Localize(), ex);
            }
        }

        public IEnumerable<TodayTakeOutItem> Datas
        {
            get { return datas; }
            set { datas = value; RaiseNotifyPropertyChanged("Datas"); }
        }

    }

    public class TodayTakeOutItem : Bindable
    {

        private readonly ViewController viewController;

        private long[] orderUids;

        readonly Consumer consumer;
        private IEnumerable<LatestTakeDepositOrderResponseItem> orders;

        private string imgSource = "pack://application:,,,/PeltaLin.Resources;component/Images/UserDefaultAvatar.png";

        public string ImgSource
        {
            get { return imgSource; }
            set { imgSource = value; RaiseNotifyPropertyChanged("ImgSource"); }
        }

        string consumerName;
        public string ConsumerName
        {
            get { return consumerName; }
            set { consumerName = value; RaiseNotifyPropertyChanged("ConsumerName"); }
        }

        string consumer4Tel;
        public string Consumer4Tel
        {
            get { return consumer4Tel; }
            set { consumer4Tel = value; RaiseNotifyPropertyChanged("Consumer4Tel"); }
        }

        string siteInfo;
        public string SiteInfo
        {
            get { return siteInfo; }
            set { siteInfo = value; RaiseNotifyPropertyChanged("SiteInfo"); }
        }

        /// <summary>
        /// The uids are taken into an array here, while orders is kept as the sequence that was
        /// passed in.
        /// </summary>
        public TodayTakeOutItem(ViewController viewController, Consumer consumer, IEnumerable<LatestTakeDepositOrderResponseItem> orders)
        {
            this.orderUids = orders.Select(o => o.uid).ToArray();
            this.orders = orders;
            this.viewController = viewController;
            this.consumer = consumer;
            InitConsumer(consumer);
        }

        private void InitConsumer(Consumer consumer)
        {
            ConsumerName = consumer.Name;
            Consumer4Tel = consumer.Get4Tel();
            SiteInfo = consumer.TableNo;
        }

        /// <summary>
        /// Yields the first order even when there are several, but returns true only for exactly
        /// one. Null input and an empty sequence both give false with a null order.
        /// </summary>
        private bool IsSingleOrder(IEnumerable<BeverageDepositOrder> orders, out BeverageDepositOrder order)
        {
            if (orders == null)
            {
                order = null;
                return false;
            }

            order = orders.FirstOrDefault();
            return orders.Count() == 1;
        }

        /// <summary>
        /// A single order goes straight to OnCheck; any other case, including null or empty input,
        /// goes to the customer order picker with this item's consumer.
        /// </summary>
        internal void OnCheck(IEnumerable<BeverageDepositOrder> orders)
        {
            BeverageDepositOrder order;
            if (IsSingleOrder(orders, out order))
            {
                viewController.OnCheck(order);
                return;
            }

            viewController.OnSelectCustomerOrder(orders, consumer);
        }

        /// <summary>
        /// Fails with a local message when no uids are held; otherwise it passes the uids to the
        /// service. A null result also returns false, leaving msg as the service set it.
        /// </summary>
        internal bool QueryOrderDetails(out string msg, out IEnumerable<BeverageDepositOrder> orders)
        {
            if (orderUids == null || !orderUids.Any())
            {
                msg = "订单尚未初始化！".Localize();
                orders = null;
                return false;
            }
            IBeverageDepositOrderService service = InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>();
            if (!service.QueryBeverageDepositOrderDetailByUids(orderUids, out orders, out msg))
                return false;
            if (orders == null)
                return false;
            return true;
        }
    }
}
