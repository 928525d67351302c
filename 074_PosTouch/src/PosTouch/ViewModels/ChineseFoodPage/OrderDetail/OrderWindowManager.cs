/*
 * Opens the order-detail dialog for one table status record. It loads the status, its pending
 * order, table and area from repositories, resets the shared ChineseFoodOrderViewModel instance
 * and closes any dialog that instance still holds. It then builds a new OrderDetailWindow bound to
 * that same shared instance. Extra order data is loaded once the window raises Loaded. After the
 * dialog call returns, the space-management view model drops its reference and is asked to refresh
 * its tables.
 */
using PosTouch.Views.ChildViews.ChineseFoodPage;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Core.Platform;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using System;

namespace PosTouch.ViewModels.ChineseFoodPage.OrderDetail
{
    public class OrderWindowManager
    {
        public void ShowOrderDetailWindow(long tableStatusUid, bool isCouponInput = false)
        {
            LoggerFactory.GetLogger().InfoFormat("{0} 准备打开取单界面".Localize(), tableStatusUid);
            var tableStatusRepository = InstanceFactory.Current.GetInstance<ITableStatusRepository>();
            // status is dereferenced straight away, so the uid must match an existing record.
            var status = tableStatusRepository.GetTableStatusByUid(tableStatusUid);
            var pendingOrderRepository = InstanceFactory.Current.GetInstance<IPendingOrderRepository>();
            var pendingOrder = pendingOrderRepository.GetPendinOrderByTableStatusUid(status.Uid);

            var resttableRepository = InstanceFactory.Current.GetInstance<IRestaurantTableRepository>();
            var resArearepo = InstanceFactory.Current.GetInstance<IRestaurantAreaRepsoitory>();
            var restTable = resttableRepository.GetRestaurantTableByUId(status.TableUid);
            var restArea = resArearepo.GetByUid(status.RegionUid);

            // Clear runs before InitData so the shared view model carries nothing over from the
            // previous table.
            ChineseFoodOrderViewModel.Current.Clear();
            if (ChineseFoodOrderViewModel.Current.OrderDetailWindow != null)
            {
                if (ChineseFoodOrderViewModel.Current.OrderDetailWindow.IsClosed)
                {
                    LoggerFactory.GetLogger().InfoFormat("{0} 取单界面未正确关闭".Localize(), tableStatusUid);
                }
                else
                {
                    LoggerFactory.GetLogger().InfoFormat("{0} 取单界面未关闭".Localize(), tableStatusUid);
                }

                // If Close throws, the old reference is not nulled here; it is overwritten with
                // the new window below, and the failure is only logged.
                try
                {
                    ChineseFoodOrderViewModel.Current.OrderDetailWindow.Close();
                    ChineseFoodOrderViewModel.Current.OrderDetailWindow = null;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().Info("取单界面关闭失败".Localize(), ex);
                }
            }
            ChineseFoodOrderViewModel.Current.InitData(status, pendingOrder, restTable, restArea);

            var orderInfoWindow = new OrderDetailWindow(status, ChineseFoodSpaceManageViewModel.Current.WindowState);
            orderInfoWindow.DataContext = ChineseFoodOrderViewModel.Current;
            ChineseFoodOrderViewModel.Current.OrderDetailWindow = orderInfoWindow;
            // AsyncData is deferred until the window raises Loaded rather than running during
            // construction, and it uses the same pendingOrder and status read above.
            orderInfoWindow.Loaded += (s, e) =>
            {
                ChineseFoodOrderViewModel.Current.AsyncData(pendingOrder, status);
            };
            var handle = ChineseFoodSpaceManageViewModel.Current.WindowHandle;
            orderInfoWindow.SetOwner(ChineseFoodSpaceManageViewModel.Current.WindowHandle);
            LoggerFactory.GetLogger().InfoFormat("{0} 数据构建完成".Localize(), tableStatusUid);
            // Coupon items are added after InitData and before the dialog is shown.
            if (isCouponInput)
            {
                ChineseFoodOrderViewModel.Current.AddOrderItemsByThirdCoupon(true);
            }

            LoggerFactory.GetLogger().InfoFormat("{0} 开始打开取单界面".Localize(), tableStatusUid);
            // The reference is set only around ShowDialogEx and is cleared after that call
            // returns.
            ChineseFoodSpaceManageViewModel.Current.ChineseFoodOrderViewModel = ChineseFoodOrderViewModel.Current;
            orderInfoWindow.ShowDialogEx();
            ChineseFoodSpaceManageViewModel.Current.ChineseFoodOrderViewModel = null;
            LoggerFactory.GetLogger().InfoFormat("{0} 关闭取单界面".Localize(), tableStatusUid);
            ChineseFoodSpaceManageViewModel orderWindowManager;
            // TryGetCurrent is used instead of Current, so the refresh is skipped when it yields
            // false.
            if (ChineseFoodSpaceManageViewModel.TryGetCurrent(out orderWindowManager))
            {
                orderWindowManager.RequestTableRefresh("取单窗口关闭");
            }
        }
    }
}
