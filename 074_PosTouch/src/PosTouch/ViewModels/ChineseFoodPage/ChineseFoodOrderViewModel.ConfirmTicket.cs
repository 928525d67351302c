/*
 * Runs checkout for a pending (hung) restaurant order and hands the result to the shopping cart's
 * order-placing flow. ConfirmTicket first applies a chain of gates: an empty order, a missing
 * weight, a failed quality check, a missing table status, the host pay lock, an already settled
 * table, the minimum fee and the online payment lock. Any gate can end the run. It then builds a
 * V_Ticket for either one table or a group of joined tables, enriches it with appointment, guider,
 * coupon and prepayment data, and places the order. Coupon, prepayment, remark, table and customer
 * values come from fields shared across this partial class. The two small helpers read the
 * multiple-pay-before-checkout setting and stamp it onto the ticket with the table status it
 * belongs to.
 */
using CommonServiceLocator;
using Newtonsoft.Json.Serialization;
using PeltaLin.ApplicationServices;
using PeltaLin.Core;
using PeltaLin.Core.Platform;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.UIKit.Controls;
using FenreLor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;


using PeltaLin;
using PeltaLin.ApplicationServices;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using FenreLor;
using PosTouch.Views;
using PosTouch._Model;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.ApplicationServices;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.POSExternalDeviceServiceFramework;
using FenreLor;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class ChineseFoodOrderViewModel : BaseChineseFoodViewModel
    {
        /// <summary>
        /// Gates that fail before LockPay return without unlocking anything. Once LockPay succeeds,
        /// every exit, including the early returns inside the try, passes through the finally
        /// block, which releases the host pay lock and the client lock.
        /// </summary>
        private void ConfirmTicket(PendingOrderExtend lockPendingOrderExtend)
        {
            // Holds the ticks spent between entry and the end of data preparation, which is
            // reported as a metric once the preparation lock succeeds.
            ulong ErpOrderCom = 0;
            var FormerTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            // A missing order or an empty item list only logs and returns, with no message to the
            // user.
            if (lockPendingOrderExtend == null || lockPendingOrderExtend.Order == null || lockPendingOrderExtend.Items == null || !lockPendingOrderExtend.Items.Any())
            {
                LoggerFactory.GetLogger().Info("挂单不存在，取消取单收银操作".Localize());
                return;
            }

            // Items whose ProductUid equals either of these two fixed values do not count as
            // products, so an order holding only such items is refused.
            if (!lockPendingOrderExtend.Items.Where(T => T.ProductUid != 999912388869479999 && T.ProductUid != 88881238886947888).Any())
            {
                AppMessageBox.Show("请先添加商品，再进行收银操作！".Localize(), FormStartPosition.CenterScreen, null);
                return;
            }

            var userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            // The weighing check is skipped only when AllowQueryAccurateWeightValue is exactly
            // "1". Otherwise any item with IsWaitWeigh == 1 and a blank StandardPackage blocks
            // checkout.
            if (!userConfigRepository.EqualsValue(UserConfigKeys.AllowQueryAccurateWeightValue, "1"))
            {
                //存在待称重商品
                if (lockPendingOrderExtend.Items.Any(o => (o.IsWaitWeigh == 1) && string.IsNullOrWhiteSpace(o.StandardPackage)))
                {
                    AppMessageBox.Show("订单中有待称重的商品，无法收银！".Localize(), FormStartPosition.CenterScreen, null);
                    return;
                }
            }

            #region 收银质检模块
            // When AI quality checking is enabled, items of products flagged for reminders must
            // not be Unqualified or NotCheck.
            if (userConfigRepository.EqualsValue(UserConfigKeys.EnableAIQualityProductQueryCheck, "1"))
            {
                // 1. 获取当前订单所有商品的质检提醒状态
                var productQualityReminders = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductAIQualityControlReminders(
                    lockPendingOrderExtend.Items.Select(o => o.ProductUid)
                );

                // 2. 收集未质检或质检未通过的商品名称
                var uncheckedOrFailedProductNames = new List<string>();
                foreach (var orderItem in lockPendingOrderExtend.Items)
                {
                    // A product with no entry in a standard dictionary leaves the out value at 0,
                    // so that item is not checked.
                    productQualityReminders.TryGetValue(orderItem.ProductUid, out int quickQualityReminder);
                    if (quickQualityReminder == 1)
                    {
                        if (orderItem.QualityCheckStatus == QualityCheckStatus.Unqualified ||
                            orderItem.QualityCheckStatus == QualityCheckStatus.NotCheck)
                        {
                            // Names are collected per item line, so a product ordered on two lines
                            // appears twice in the joined message.
                            uncheckedOrFailedProductNames.Add($"{orderItem.ProductName}");
                        }
                    }
                }

                // 3. 生成提示信息
                if (uncheckedOrFailedProductNames.Any())
                {
                    AppMessageBox.Show(
                        string.Format("本次收银单据存在不合格/未质检的菜品：{0}，请确认。".Localize(), string.Join("、", uncheckedOrFailedProductNames)),
                        FormStartPosition.CenterScreen,
                        owner: null
                    );
                    return;
                }

            }
            #endregion

            var tableStatusRepository = ObjectsContainer.GetObject<ITableStatusRepository>(false);
            // The table status is looked up by the order's TableStatusUid. Without it, neither the
            // pay lock nor the table state checks can run.
            var lockTableStatus = tableStatusRepository.GetTableStatusByUid(lockPendingOrderExtend.Order.TableStatusUid);
            if (lockTableStatus == null)
            {
                AppMessageBox.Show("桌台数据异常！".Localize(), FormStartPosition.CenterScreen, null);
                LoggerFactory.GetLogger().Info("桌台数据异常！".Localize());
                return;
            }

            LoggerFactory.GetLogger().Info("开始添加主机收银锁".Localize());
            IHangOrderService hangOrderService = ObjectsContainer.GetObject<IHangOrderService>(false);
            // LockPay returning false means another device holds the payment lock. This return
            // sits before the try, so the finally unlock does not run for a lock this call never
            // took.
            var editLockResult = OrderEditLockService.LockPay(lockTableStatus);
            if (!editLockResult)
            {
                LoggerFactory.GetLogger().Info("主机收银锁检测失败，已有其它分机设备操作收银".Localize());
                return;
            }
            LoggerFactory.GetLogger().Info("主机收银锁检测完成".Localize());
            // The uid is captured here because lockPendingOrderExtend is set to null after a
            // successful payment, and the finally block still needs the uid to release the client
            // lock.
            var orderUid = lockPendingOrderExtend.Order.Uid;
            try
            {
                // All database work below shares one thread connection to PosDb, which is disposed
                // when the using block ends.
                using (DBThreadConnection.GetThreadConnection(Databases.PosDb))
                {
                    LoggerFactory.GetLogger().Info("桌台信息正确性校验".Localize());
                    // A partially paid or in-use table with nothing left unpaid is treated as
                    // settled unless multiple payments before checkout are allowed. In that case
                    // the view is cleared and closed instead of opening checkout.
                    if (lockTableStatus.Status == TableInStatus.PartialPaid || lockTableStatus.Status == TableInStatus.InUsePendingOrder)
                    {
                        if (CouponUnpaidAmount == decimal.Zero && !GetAllowMultiplePayBeforeCheckout())
                        {
                            AppMessageBox.Show("该挂单单据已结清！".Localize(), FormStartPosition.CenterScreen, null);
                            this.Clear();
                            this.SafeCloseOrderDetailWindow(true);
                            return;
                        }
                    }

                    // 验证低消金额
                    if (!ChineseFoodMinimumFeeOrderHelper.TryValidate(Table.seatingMinFeeLimit, lockPendingOrderExtend.Order.TotalAmount, "收银".Localize(), "继续收银".Localize()))
                        return;

                    LoggerFactory.GetLogger().Info("桌台信息正确性校验完成".Localize());
                    // The delegate returns false only when some hang order temp of this group has
                    // a miniAppLockTime and the user picks OK. Any other dialog result, such as
                    // the force-pay button, lets checkout continue.
                    if (!WaitingWorkerThreadEx.LockForWPF("检测是否存在其他设备操作收银", () =>
                    {
                        LoggerFactory.GetLogger().Info("检测并添加线上收银锁".Localize());
                        var queryHangOrderTempByGroupUid = hangOrderService.QueryHangOrderTempByGroupUid(lockPendingOrderExtend.Order.Uid);
                        // If the query returns null, the null-conditional yields null and checkout
                        // proceeds as if no online lock existed.
                        var hangOrderTemp = queryHangOrderTempByGroupUid?.FirstOrDefault(T => T.miniAppLockTime != null);
                        if (hangOrderTemp != null)
                        {
                            if (AppMessageBox.Show("该单据正在操作线上收银，请确认！".Localize(), "确认".Localize(), "强制支付".Localize()) == DialogResult.OK)
                            {
                                LoggerFactory.GetLogger().Info("线上已发起支付，取消收银操作".Localize());
                                return false;
                            }
                        }
                        LoggerFactory.GetLogger().Info("检测并添加线上收银锁完成".Localize());
                        return true;
                    }))
                        return;

                    //准备联台/追加商品合并数据
                    var pendingOrders = new List<PendingOrder>();
                    // This placeholder ticket is replaced in every preparation branch below.
                    var currentTicket = new V_Ticket();

                    // The tags are captured inside the preparation delegate and copied onto the
                    // ticket only after the lock returns true.
                    List<AppointmentTag> appointmentTags = null;
                    // Data preparation runs under a waiting lock with a close button. The rest of
                    // checkout runs only when Lock returns true.
                    if (WaitingWorkerThread.Lock("挂单收银".Localize(), "正在挂单收银，请稍后...".Localize(), () =>
                    {
                        LoggerFactory.GetLogger().Info("准备收银数据".Localize());
                        // A non-empty MarkNo selects the joined-table path, which gathers every
                        // table status sharing that mark except those in Meal status.
                        if (!string.IsNullOrEmpty(lockTableStatus.MarkNo))
                        {
                            LoggerFactory.GetLogger().Info("准备联台收银数据".Localize());
                            //获取联台桌台信息
                            var currentAllTableInfos = tableStatusRepository.GetTableStatusByMarkNo(lockTableStatus.MarkNo)?.Where(T => T.Status != TableInStatus.Meal)
                            ??
                            new List<TableStatus>();

                            // Null results from the area and table managers become empty lists, so
                            // the joined-table conversion always receives collections.
                            var areas = RestaurantAreaManager.GetAllRestaurantAreas(0) ?? new List<RestaurantArea>();
                            var dishTables = RestaurantTableManager.GetRestaurantTableByTableUIds(currentAllTableInfos.Select(T => T.TableUid)) ?? new List<RestaurantTable>();
                            //获取联台桌台对应订单
                            var pendingOrderExtends = ObjectsContainer
                                .GetObject<IPendingOrderRepository>(false)
                                .GetPendinOrderExtendByTableStatusUids(currentAllTableInfos.Select(T => T.Uid).ToList());
                            //准备联台普通收银信息
                            currentTicket = ChineseFoodOrderDataTransfer.PretreatOrderForLorroDor(pendingOrderExtends, GetLorroDorTableInfos(areas, dishTables, currentAllTableInfos), isExistMultiPersons: false);
                            // The joined-table line-up is computed from the same areas, tables and
                            // statuses that were used to build the ticket.
                            currentTicket.LineUp_LorroDor = GetLineUp(areas, dishTables, currentAllTableInfos);
                            // Every joined table's order is recorded so its uid later goes into
                            // hangOrderTempUids and the global take-order list.
                            pendingOrders.AddRange(pendingOrderExtends?.Select(T => T.Order));

                            LoggerFactory.GetLogger().Info("联台收银数据准备完成".Localize());
                        }
                        else
                        {
                            LoggerFactory.GetLogger().Info("准备单台收银数据".Localize());
                            // A non-empty result means the group holds several cashier-ready
                            // orders, such as appended items, which PretreatOrder merges into one
                            // ticket. Otherwise only the locked order is converted.
                            var pendingOrderExtends = GetCashierableGroupOrderExtends(lockTableStatus)?.ToList();
                            if (pendingOrderExtends != null && pendingOrderExtends.Count > 0)
                            {
                                LoggerFactory.GetLogger().Info("追加商品合并 单台收银数据转换开始".Localize());
                                currentTicket = ChineseFoodOrderDataTransfer.PretreatOrder(pendingOrderExtends);
                                pendingOrders.AddRange(pendingOrderExtends.Select(T => T.Order));
                                LoggerFactory.GetLogger().Info("追加商品合并 单台收银数据转换完成".Localize());
                            }
                            else
                            {
                                LoggerFactory.GetLogger().Info("单台收银数据转换开始".Localize());
                                currentTicket = ChineseFoodOrderDataTransfer.ConvertPendingOrderExtendToVTicket(lockPendingOrderExtend, Table);
                                pendingOrders.Add(lockPendingOrderExtend.Order);
                                LoggerFactory.GetLogger().Info("单台收银数据转换完成".Localize());
                            }
                            LoggerFactory.GetLogger().Info("单台收银数据准备完成".Localize());
                        }

                        // For a table that came from an appointment with a positive SourceUid, the
                        // appointment uid is stamped on the ticket and its detail is fetched.
                        if (lockTableStatus.SourceType == PendingOrderSourceType.Appointment && lockTableStatus.SourceUid > 0)//被订转台
                        {
                            var appointmentUid = lockTableStatus.SourceUid;
                            currentTicket.AppointmentUid = appointmentUid;
                            LoggerFactory.GetLogger().Info("获取预约详情数据");
                            var appointmentService = ObjectsContainer.GetObject<IAppointmentServices>(false);
                            AppointmentModel appointment = appointmentService.QueryAppointmentDetail(appointmentUid);
                            if (appointment != null)
                            {
                                //处理预约详情的标签数据
                                if (appointment.appointmentTags != null)
                                {
                                    appointmentTags = appointment.appointmentTags;
                                }

                                //保存预约详情的付款明细数据到本地表
                                if (appointment.payments != null && appointment.payments.Count > 0)
                                {
                                    var appointmentPaymentRepository = ObjectsContainer.GetObject<IAppointmentPaymentRepository>(false);
                                    var localPayments = appointmentPaymentRepository.GetAppointmentPaymentByAppointmentUid(appointmentUid);
                                    // Appointment payments are saved locally only when none are
                                    // stored yet, so repeating the checkout does not add them
                                    // twice.
                                    if (localPayments == null || localPayments.Count == 0)
                                    {
                                        appointmentPaymentRepository.AddAppointmentPayments(appointment.payments);
                                    }
                                }
                            }

                            LoggerFactory.GetLogger().Info("获取预约详情数据获取完成");
                        }

                        return true;
                    }
                        , isShowCloseBtn: true))
                    {
                        // Elapsed time is the current tick count minus FormerTick. For example,
                        // 1000 at entry and 1350 now gives 350 reported.
                        ErpOrderCom = (ulong)DataReportServicesFactory.DataReportService.SafeGetTickCount() - FormerTick;
                        PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportValue(
                          PeltaLin.Domain.Objects.DataReportKey.PosTouch_WindowFrmShoppingObj_SetGroupInfosToAddTicket_PrepareDatas,
                          ErpOrderCom.ToString());
                        LoggerFactory.GetLogger().Info("准备打开收银界面".Localize());

                        // The last guider in the list becomes the global current guider. It is
                        // flagged designated when its GuiderType is DESIGNATED.
                        if (currentTicket.saleGuiderList != null && currentTicket.saleGuiderList.Count > 0)
                        {
                            var lastSaleGuider = currentTicket.saleGuiderList.LastOrDefault();
                            GlobalProperty.CURRENTGUIDER = GuiderManager.GetGuiderByUId(lastSaleGuider.GuiderUid);
                            GlobalProperty.CURRENTGUIDER.IsDesignated = lastSaleGuider.GuiderType == SaleGuiderType.DESIGNATED;
                        }

                        // The global take-order list and the ticket receive the same uids of every
                        // pending order gathered above.
                        GlobalProperty.CURRENTTAKEORDERMARKNOS = pendingOrders.Select(T => T.Uid).ToList();
                        currentTicket.hangOrderTempUids = pendingOrders.Select(T => T.Uid).ToList();
                        currentTicket.Remark = Remark;

                        //餐饮中cookingorder中是电子点餐菜单过来的订单
                        var cookingOrder = pendingOrders.FirstOrDefault(T => T.SourceType == PendingOrderSourceType.SelfServiceOrder && T.SourceUid > 0);
                        if (cookingOrder != null)
                        {
                            currentTicket.SelfServiceOrderId = cookingOrder.SourceUid;
                        }

                        currentTicket.IsPrintPreOrderEnabled = true;
                        var iIntelligentPromotionRecommendRuleRepository = ObjectsContainer.GetObject<IIntelligentPromotionRecommendRuleRepository>(false);
                        // The flag is true only when a rule exists and its ruleEnable equals 1. A
                        // null rule gives false.
                        currentTicket.IsDiscountRecommended = iIntelligentPromotionRecommendRuleRepository.GetIntelligentPromotionRecommendRule()?.ruleEnable == 1;
                        if (appointmentTags != null)
                        {
                            currentTicket.AppointmentTags = appointmentTags;
                        }

                        // The first pending order with a non-empty TicketReferFrom supplies the
                        // JSON that is deserialized onto the ticket.
                        var mealModePendingOrder = pendingOrders.FirstOrDefault(o => !string.IsNullOrEmpty(o.TicketReferFrom));
                        if (mealModePendingOrder != null)
                        {
                            currentTicket.ticketReferFrom = JsonHelper.ToObject<TicketReferFrom>(
                                mealModePendingOrder.TicketReferFrom);
                        }

                        currentTicket.depositUid = lockTableStatus.DepositUid;
                        // Prepaid orders and the third-party and peltalin coupon data come from
                        // fields of this partial class, not from the preparation above.
                        currentTicket.paidPendingOrderExtends = prePayOrderExtends;
                        currentTicket.orderThirdCouponInfos = thirdCouponInfos;
                        currentTicket.peltalinCouponInfos = peltalinCouponInfos;
                        // Multiple-pay mode is applied only on the single-table path. Joined
                        // tables never get it set here.
                        if (string.IsNullOrEmpty(lockTableStatus.MarkNo))
                        {
                            SetAllowMultiplePayBeforeCheckoutMode(currentTicket);
                        }

                        // The cart instance is resolved by a key built from the primary and
                        // secondary industry versions. It is initialised with the ticket and the
                        // current customer before any order attempt.
                        var shoppingcartModel = InstanceFactory.GetObject<ShoppingcartInstance>(ShoppingcartInstance.GetShoppingcartInstanceKey(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion));
                        shoppingcartModel.MessageController.SetOwner(ChineseFoodSpaceManageViewModel.Current.WindowHandle);
                        shoppingcartModel.Init(currentTicket, CurrentCustomer);
                        // The payment snapshot is taken after the cart is initialised and before
                        // any order attempt.
                        this.SetPaymentSnapshot(currentTicket, lockPendingOrderExtend);

                        string failedReason = "";
                        LoggerFactory.GetLogger().Info("触发收银界面弹窗".Localize());
                        // TryPlaceOrder is a precheck. On failure its reason is shown and the
                        // method returns, with the finally block still releasing both locks.
                        if (!shoppingcartModel.TryPlaceOrder(false, out failedReason))
                        {
                            AppMessageBox.Show(failedReason, FormStartPosition.CenterScreen, null);
                            return;
                        }

                        PeltaLin.Domain.Objects.Ticket receiptTicket = null;
                        ShoppingcartExternalInfo shoppingcartExternalInfo = new ShoppingcartExternalInfo()
                        {
                            CURRENTTICKET = currentTicket,
                            CURRENTCUSTOMER = CurrentCustomer
                        };
                        // On success the cart is cleared, local order state is dropped and the
                        // window closes. On failure or cancel the cart is cleared and the page
                        // data is reloaded instead.
                        if (shoppingcartModel.PlaceOrder(new BaseWindowOwner(OrderDetailWindow.Handle), string.Empty, shoppingcartExternalInfo, out receiptTicket, out failedReason))
                        {
                            LoggerFactory.GetLogger().Info("成功收银触发清空缓存".Localize());
                            ShoppingcartViewModel.Current.ClearTicket(false, false, true);
                            // Assigning null changes only the local parameter, which is why
                            // orderUid was captured before the try.
                            lockPendingOrderExtend = null;
                            OrderBatchItems?.Clear();
                            this.CloseCommand.Execute(null);
                        }
                        else
                        {
                            LoggerFactory.GetLogger().Info("取消收银刷新界面".Localize());
                            ShoppingcartViewModel.Current.ClearTicket(false, false, true);
                            InitData(null, null, true);
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                // Any exception in checkout is only logged asynchronously. No message is shown,
                // and the finally block still releases the locks.
                LoggerFactory.GetLogger().ErrorAsync("挂单收银失败！".Localize(), ex);
                return;
            }
            finally
            {
                // The host pay lock is released synchronously. The client lock is released on a
                // background task, so this method does not wait for it.
                OrderEditLockService.UnLockPay(lockTableStatus);
                Task.Factory.StartNew(() =>
                {
                    hangOrderService.ReleasePosClientLock(orderUid);
                });
            }
        }

        /// <summary>
        /// Copies the multiple-pay setting onto the ticket. A null ticket returns immediately, and
        /// MainTableStatusUid is set only when the setting is on and TableStatus is not null.
        /// </summary>
        private void SetAllowMultiplePayBeforeCheckoutMode(V_Ticket ticket)
        {
            if (ticket == null) return;

            var allowMultiplePayBeforeCheckout = GetAllowMultiplePayBeforeCheckout();
            ticket.AllowMultiplePayBeforeCheckout = allowMultiplePayBeforeCheckout;

            if (allowMultiplePayBeforeCheckout && TableStatus != null)
            {
                //备餐区桌台需要用主餐区的桌台UID备餐区桌台只用于扫码点餐可能会有未知逻辑
                if (TableStatus.Status == TableInStatus.Meal)
                {
                    var mainArea = ObjectsContainer.GetObject<ITableStatusRepository>(false).GetTableStatusByGroupUid(TableStatus.GroupUid)?.FirstOrDefault(T => T.Status == TableInStatus.Ordered);
                    if (mainArea != null)
                    {
                        ticket.MainTableStatusUid = mainArea.Uid;
                    }
                    else
                    {
                        ticket.MainTableStatusUid = TableStatus.Uid;
                    }
                }
                else
                {
                    ticket.MainTableStatusUid = TableStatus.Uid;
                }
            }
        }
        /// <summary>
        /// Returns true only when AllowMultiplePayBeforeCheckout equals "1". ConfirmTicket's
        /// settled-table check and the ticket stamping both read it through this method.
        /// </summary>
        private bool GetAllowMultiplePayBeforeCheckout()
        {
            return ObjectsContainer.GetObject<IUserConfigRepository>(false)
                .EqualsValue(UserConfigKeys.AllowMultiplePayBeforeCheckout, "1");
        }
    }
}
