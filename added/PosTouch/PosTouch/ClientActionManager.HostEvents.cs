using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Objects.RequestDatas;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.ViewModels.SystemSettings.HostSettings;
using PosTouch.Views.ChildViews.SytemSettings.HostSettings;
using PendingOrderService = PeltaLin.HostExtension.PendingOrderService;

namespace PosTouch
{
    /// <summary>
    /// The host events the restaurant floor (ChineseFoodSpaceManageViewModel) passes on: the host
    /// settings buttons (setting tool, data sync, routes, abnormal held orders and coupon consumes)
    /// and the host's notices (a held order's payment state, a deposit refund, a table restore).
    /// </summary>
    public static partial class ClientActionManager
    {
        /// <summary>The host's code for a table's held orders and status, synced to this till.</summary>
        private const int SyncTableDataActionCode = 6001;

        /// <summary>
        /// Opens the host setting tool: the host service's exe beside the till (HostClientContext's
        /// PeltaLin.HostService.exe), which runs as the tool in the user's session; the user is told
        /// only when it is not there.
        /// </summary>
        public static void TryOpenHostSettingTool()
        {
            string tool = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PeltaLin.HostService.exe");
            if (System.IO.File.Exists(tool))
            {
                System.Diagnostics.Process.Start(tool);
                return;
            }
            LoggerFactory.GetLogger().Info("打开主机配置工具：未安装");
            AppMessageBox.Show(LocalizeExtensions.Localize("未找到主机配置工具！"), FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// Syncs every table's held orders and status from the host (the host's table sync, one
        /// request per table), and tells the user how it went.
        /// </summary>
        public static void SyncHostData(HostClientEventArgs args)
        {
            if (SecurityContext.Account == null || string.IsNullOrEmpty(SecurityContext.Account.UserId))
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("用户未登录，请重新登录！"), FormStartPosition.CenterScreen);
                return;
            }
            var tables = ObjectsContainer.GetObject<IRestaurantTableRepository>().GetRanges() ?? Enumerable.Empty<RestaurantTable>();
            bool result = true;
            foreach (RestaurantTable table in tables)
            {
                result &= SyncTableData(table.UId);
            }
            AppMessageBox.Show(result
                ? LocalizeExtensions.Localize("同步桌台数据成功！")
                : LocalizeExtensions.Localize("同步桌台数据失败，请检查主机服务配置和网络环境是否正常！"), FormStartPosition.CenterScreen);
        }

        /// <summary>The host's held orders and status of one table, stored on this till by the host client.</summary>
        private static bool SyncTableData(long tableUid)
        {
            var request = new SyncHostDataRequestModel
            {
                tableUid = tableUid,
                userId = Convert.ToInt32(SecurityContext.Account.UserId),
            };
            string msg;
            return BaseClientAction.Send(SyncTableDataActionCode, request, out msg);
        }

        /// <summary>The host's connection routes, in the route window where one is chosen.</summary>
        public static void OpenHostRouteManage(HostClientEventArgs args)
        {
            IEnumerable<ServerRoute> routes;
            string msg;
            if (!BaseClientAction.GetRoutes(out routes, out msg))
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? LocalizeExtensions.Localize("获取主机连接失败！") : msg, FormStartPosition.CenterScreen);
                return;
            }
            var window = new RouteManageWindow(new RouteManageViewModel(routes));
            window.SetOwner(args);
            window.ShowDialog();
        }

        /// <summary>
        /// The host saved a payment of a held order (args.Snapshot names the order): the order's
        /// table is synced from the host, so this till holds the order with its payments.
        /// </summary>
        public static void SavePaymentStatus(HostClientEventArgs args)
        {
            if (args?.Snapshot == null || args.Snapshot.OrderUid <= 0 || SecurityContext.Account == null)
            {
                return;
            }
            var order = ObjectsContainer.GetObject<IPendingOrderRepository>().GetPendinOrderByUid(args.Snapshot.OrderUid);
            if (order?.Order == null)
            {
                return;
            }
            if (!SyncTableData(order.Order.TableUid))
            {
                LoggerFactory.GetLogger().Info("同步挂单支付状态失败：" + args.Snapshot.OrderUid);
            }
        }

        /// <summary>
        /// Refunds the deposit args.RefundDepositUid: its ticket is read from the deposit service and
        /// its balance refunded through the deposit module.
        /// </summary>
        public static void RefundDeposit(HostClientEventArgs args)
        {
            if (args == null || args.RefundDepositUid <= 0)
            {
                return;
            }
            string msg;
            DepositPage depositPage = ObjectsContainer.GetObject<IDepositServices>().SearchDepositDetail(args.RefundDepositUid, out msg);
            if (depositPage == null)
            {
                AppMessageBox.Show(string.IsNullOrEmpty(msg) ? LocalizeExtensions.Localize("退订金失败！") : msg, FormStartPosition.CenterScreen);
                return;
            }
            var depositArgs = new DepositModuleEventArgs(DepositOperateEnum.RefundDeposit)
            {
                OwnerHandle = args.OwnerHandle,
                DepositPage = depositPage,
                RefundAmount = depositPage.balance
            };
            DepositModuleEvent.Current.RaiseEvent(depositArgs);
            if (!depositArgs.IsSuccessed)
            {
                AppMessageBox.Show(LocalizeExtensions.Localize("退订金失败！"), FormStartPosition.CenterScreen);
            }
        }

        /// <summary>
        /// Clears the abnormal held orders of this till: those left with no table status (the
        /// abnormal held-order query), each deleted through the held-order service.
        /// </summary>
        public static void ClearAbnormalPendingOrder(HostClientEventArgs args)
        {
            var uids = new List<long>();
            using (var connection = DBConnectionFactory.Create(Databases.POS))
            {
                DataTable table = connection.GetDataTable(PendingOrderSqlBuilder.BuildAbnormalPendingOrderListSql());
                foreach (DataRow row in table.Rows)
                {
                    uids.Add(Convert.ToInt64(row["uid"]));
                }
            }
            int userId = SecurityContext.Account?.UserIdInt ?? 0;
            var service = new PendingOrderService();
            int cleared = 0;
            foreach (long uid in uids)
            {
                var order = service.GetOrderByPendingOrderUid(userId, uid);
                if (order?.Order != null && service.DeletePendingOrder(new PeltaLin.HostExtension.Objects.PendingOrder
                {
                    Uid = order.Order.Uid,
                    UserId = order.Order.UserId,
                    TableStatusUid = order.Order.TableStatusUid
                }))
                {
                    cleared++;
                }
            }
            LoggerFactory.GetLogger().Info(string.Format("清理异常挂单：{0}/{1}", cleared, uids.Count));
            AppMessageBox.Show(string.Format(LocalizeExtensions.Localize("已清理异常挂单{0}笔"), cleared), FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// The coupon consumes of this till left unfinished (consumed coupons whose order was not
        /// hung): the user is told how many wait for recovery.
        /// </summary>
        public static void HandleAbnormalCouponConsume(HostClientEventArgs args)
        {
            var records = ObjectsContainer.GetObject<ICouponConsumeRecoveryRepository>().GetUnfinished(PosClientContext.DeviceId)?.ToList()
                ?? new List<CouponConsumeRecovery>();
            AppMessageBox.Show(records.Count == 0
                ? LocalizeExtensions.Localize("没有异常券核销记录")
                : string.Format(LocalizeExtensions.Localize("有{0}笔异常券核销待处理"), records.Count), FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// Restores the tables of a cashed ticket group (复台) through the host (args.GroupUid), and
        /// answers on args: IsHandled once the host was asked, Result and Message its reply.
        /// </summary>
        public static void FuTai(HostClientEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            string msg;
            args.Result = BaseClientAction.SendAndCheckResponse(ActionCodes.FuTai, new { GroupUid = args.GroupUid }, out msg);
            args.Message = msg;
            args.IsHandled = true;
        }
    }
}
