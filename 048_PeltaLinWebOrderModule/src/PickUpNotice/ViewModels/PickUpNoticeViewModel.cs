/*
 * Drives the pick-up notice window. A single shared instance lists the orders that need a pick-up
 * notice for a date range and search key, ten per page, keeps the user's selection across pages,
 * and sends notices for the selected orders. InitData must run first: it resets the search fields,
 * selection and paging, then loads page one together with the id and number of every matching
 * order. LoadPage fills Orders for the current page and re-marks rows already in SelectedOrders.
 * SelectOrder and AllCheckCommand maintain SelectedOrders and SelectCount, and NotifyPickUp sends
 * the selection, logs it and reloads.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.PickUpNotice.Views;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace PeltaLin.WebOrderModule.PickUpNotice.ViewModels
{
    public class PickUpNoticeViewModel : Bindable
    {
        private const int PageSize = 10;

        /// <summary>
        /// Set by the window; CloseCommand closes it, and the message boxes use it to find their
        /// owner window.
        /// </summary>
        public WindowEx PickUpNoticeWindow;

        static PickUpNoticeViewModel current;
        public static PickUpNoticeViewModel Current
        {
            get
            {
                if (current == null)
                {
                    // Created on first read and reused afterwards, so the search fields and
                    // selection persist between openings until InitData resets them.
                    current = new PickUpNoticeViewModel();
                }
                return current;
            }
        }

        /// <summary>
        /// Stays false while InitData sets the date range, so the setters' Search calls leave the
        /// page number alone during initialisation.
        /// </summary>
        private bool IsLoad { get; set; }

        public void InitData()
        {
            this.InputKey = string.Empty;
            this.Orders = new ObservableCollection<PickUpNoticeOrderViewModel>();
            // SelectedOrders must exist before LoadPage runs, because LoadPage reads it to
            // pre-select rows.
            this.SelectedOrders = new List<OrderInfo>();
            this.currentPageNum = 1;
            var now = DateTime.Now;
            // The default range covers all of today, from 00:00:00 to 23:59:59.
            this.BeginTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            this.EndTime = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
            this.IsLoad = false;
            // isInit is true here so that AllOrders is filled for select-all.
            this.LoadPage(true);
            this.SelectCount = 0;
            this.IsSelectAll = false;
            this.IsLoad = true;
        }

        string inputKey;
        public string InputKey
        {
            get { return inputKey; }
            set
            {
                inputKey = value;
                // The name raised here is the property name, so bindings to InputKey receive
                // this change notification.
                RaiseNotifyPropertyChanged("InputKey");
            }
        }

        DateTime beginTime;
        public DateTime BeginTime
        {
            get { return beginTime; }
            set
            {
                beginTime = value;
                RaiseNotifyPropertyChanged("BeginTime");
                this.Search();
            }
        }

        DateTime endTime;
        public DateTime EndTime
        {
            get { return endTime; }
            set
            {
                endTime = value;
                RaiseNotifyPropertyChanged("EndTime");
                this.Search();
            }
        }

        public void Search()
        {
            // Only resets the page number, and only after InitData has finished; it runs no query
            // itself.
            if (this.IsLoad)
            {
                this.CurrentPageNum = 1;
            }
        }

        bool isSelectAll;
        public bool IsSelectAll
        {
            get { return isSelectAll; }
            set
            {
                isSelectAll = value;
                RaiseNotifyPropertyChanged("IsSelectAll");
            }
        }


        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(p =>
                {
                    // Restarts at page 1 and reloads with isInit true, so AllOrders is rebuilt for
                    // the new key and dates.
                    this.CurrentPageNum = 1;
                    LoadPage(true);
                });
            }
        }

        /// <summary>
        /// 分页查询并且刷新页面数据
        /// </summary>
        public IViewCommand RefrehCommand
        {
            get
            {
                return new ActionCommand(p =>
                {
                    // The parameter is the page number to show; a value that does not parse as an
                    // int is ignored, and AllOrders is not rebuilt.
                    int pageNum = 1;
                    if (int.TryParse(p.ToString(), out pageNum))
                    {
                        this.CurrentPageNum = pageNum;
                        LoadPage(false);
                    }
                });
            }
        }


        private void LoadPage(bool isInit)
        {
            // The Business database connection for this thread is held for the whole load,
            // covering the page query, the per-order item queries and the id list query.
            using (Domain.Objects.DBThreadConnection.GetThreadConnection(Domain.Objects.Databases.Business))
            {
                var repository = ObjectsContainer.GetObject<Domain.Repositories.IProductOrderRepository>();
                List<PickUpNoticeOrderViewModel> items = new List<PickUpNoticeOrderViewModel>();
                IEnumerable<Domain.Objects.SocketOrder> socketOrders = null;
                var totalCount = 0;
                // LockForWPF shows the waiting text while the query runs; the branch runs when it
                // reports true, which the lambda returns only for a non-empty page, so an empty
                // page leaves Orders empty.
                if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("查询网单信息，请稍等。。。"), () =>
               {
                   socketOrders = repository.GetNeedPickUpNoticeOrders(this.InputKey, this.BeginTime, this.EndTime, this.CurrentPageNum, PageSize, out totalCount);
                   return socketOrders != null && socketOrders.Count() > 0;
               }))
                {
                    foreach (var item in socketOrders)
                    {
                        // Each order's items are fetched with a separate query, one per order on
                        // the page.
                        item.orderItems = repository.GetSocketOrderItemsByOrderId(item.Id)?.ToList();
                        var pitem = new PickUpNoticeOrderViewModel(item);
                        // Rows selected on earlier pages or loads keep their check mark, matched
                        // by OrderId.
                        if (this.SelectedOrders.Any(T => T.OrderId == pitem.OrderId))
                        {
                            pitem.IsSelected = true;
                        }
                        items.Add(pitem);
                    }
                    this.SelectCount = this.SelectedOrders.Count();
                }
                // AllCount comes from the query's out value even when the page is empty, and it
                // also drives PageTotalCount.
                this.AllCount = totalCount;
                this.Orders = new ObservableCollection<PickUpNoticeOrderViewModel>(items);

                if (isInit)
                {
                    List<OrderInfo> orderInfos = new List<OrderInfo>();
                    var counts = repository.GetNeedPickUpNoticeOrdersCount(this.InputKey, this.BeginTime, this.EndTime);
                    // Each row holds the order id in slot 0, converted to long, and the order
                    // number in slot 1; this list covers all matching orders, not just the current
                    // page.
                    foreach (object[] item in (List<object[]>)counts)
                    {
                        orderInfos.Add(new OrderInfo(Convert.ToInt64(item[0]), item[1].ToString()));
                    }
                    this.AllOrders = orderInfos;
                }
            }
        }

        private ObservableCollection<PickUpNoticeOrderViewModel> orders;

        public ObservableCollection<PickUpNoticeOrderViewModel> Orders
        {
            get { return orders; }
            set { orders = value; RaiseNotifyPropertyChanged("Orders"); }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(p =>
                {
                    if (PickUpNoticeWindow != null)
                    {
                        PickUpNoticeWindow.DialogResult = false;
                        PickUpNoticeWindow.Close();
                    }
                });
            }
        }

        /// <summary>
        /// 函数调用
        /// </summary>
        public IViewCommand NotifyPickUpCommand
        {
            get { return new ActionCommand(NotifyPickUp); }
        }

        private int currentPageNum;
        public int CurrentPageNum
        {
            get { return currentPageNum; }
            set
            {
                currentPageNum = value;
                RaiseNotifyPropertyChanged("CurrentPageNum");
            }
        }
        public decimal PageTotalCount
        {
            get
            {
                // Rounds up: AllCount 23 gives 23/10 = 2.3, so 3 pages, and AllCount 0 gives 0
                // pages.
                return Math.Ceiling((decimal)this.AllCount / PageSize);
            }
        }

        private int allCount;
        /// <summary>
        /// 总数据数
        /// </summary>
        public int AllCount
        {
            get { return allCount; }
            set
            {
                allCount = value;
                RaiseNotifyPropertyChanged("AllCount");
                // PageTotalCount is derived from AllCount, so its change is raised here too.
                RaiseNotifyPropertyChanged("PageTotalCount");
            }
        }

        int selectCount;
        public int SelectCount
        {
            get { return selectCount; }
            set
            {
                selectCount = value;
                RaiseNotifyPropertyChanged("SelectCount");
            }
        }

        /// <summary>
        /// 所有的内网格订单
        /// </summary>
        List<OrderInfo> AllOrders { get; set; }
        /// <summary>
        /// 所有选择的内网格订单
        /// </summary>
        List<OrderInfo> SelectedOrders { get; set; }

        /// <summary>
        /// 选择/取消选择执行命令
        /// </summary>
        /// <param name="isSelect"></param>
        public void SelectOrder(bool isSelect, OrderInfo orderInfo)
        {
            // Adding skips an OrderId that is already present, removing drops every entry with
            // that OrderId, and SelectCount is recounted afterwards.
            if (SelectedOrders == null)
            {
                SelectedOrders = new List<OrderInfo>();
            }
            if (isSelect)
            {
                if (!(SelectedOrders.Any(T => T.OrderId == orderInfo.OrderId)))
                {
                    SelectedOrders.Add(orderInfo);
                }
            }
            else if (SelectedOrders.Any(T => T.OrderId == orderInfo.OrderId))
            {
                SelectedOrders.RemoveAll(T => T.OrderId == orderInfo.OrderId);
            }
            this.SelectCount = this.SelectedOrders.Count();
        }

        public void AllCheckCommand(bool isChecked)
        {
            // Checks or unchecks the rows on the current page, then replaces the selection with a
            // copy of AllOrders (every matching order from the last load with isInit) or with an
            // empty list.
            foreach (var item in this.Orders)
            {
                item.IsSelected = isChecked;
            }
            if (isChecked)
            {
                SelectedOrders = new List<OrderInfo>(this.AllOrders);
                this.SelectCount = SelectedOrders.Count;
            }
            else
            {
                SelectedOrders = new List<OrderInfo>();
                this.SelectCount = 0;
            }
        }

        void NotifyPickUp(object obj)
        {
            // An empty selection only shows a message, and nothing is sent.
            if (SelectedOrders == null || SelectedOrders.Count == 0)
            {
                MessageBox.Show(System.Windows.Window.GetWindow(PickUpNoticeWindow), LocalizeExtensions.Localize("网单取货通知列表为空，请确认！"), LocalizeExtensions.Localize("系统消息"), MessageBoxButton.OK);
                return;
            }
            var productOrderServices = ObjectsContainer.GetObject<Domain.Services.IProductOrderServices>();
           string msg = "";
            if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在推送取货通知，请稍等。。。"), () =>
              {

                  // The ids of all selected orders go out in one call; msg is used below as the
                  // failure reason.
                  return productOrderServices.NotifyPickUp(SelectedOrders.Select(T => T.OrderId).ToList(), out msg);
              }))
            {
                // On success the order numbers are logged before the selection is cleared, because
                // the log call reads SelectedOrders.
                MessageBox.Show(System.Windows.Window.GetWindow(PickUpNoticeWindow), LocalizeExtensions.Localize("取货通知成功！"), LocalizeExtensions.Localize("系统消息"), MessageBoxButton.OK);
                //添加取货通知到日志
                ObjectsContainer.GetObject<Domain.Repositories.IProductOrderRepository>().NotifyPickUp(SelectedOrders.Select(T => T.OrderNo).ToList());

                this.SelectedOrders.Clear();
                this.SelectCount = 0;
                // Reloads with isInit true so that AllOrders is rebuilt along with the page.
                LoadPage(true);
            }
            else
            {
                // Without a message the generic failure text is shown; otherwise the reason is
                // inserted into the failure template.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = LocalizeExtensions.Localize("取货通知失败！");
                }
                else
                {
                    msg = string.Format(LocalizeExtensions.Localize("取货通知失败，失败原因：{0}"), msg);
                }
                MessageBox.Show(System.Windows.Window.GetWindow(PickUpNoticeWindow), msg, LocalizeExtensions.Localize("系统消息"), MessageBoxButton.OK);
            }
        }
    }
}
