/*
 * Implements the reverse-checkout ticket operation, bound to Ctrl+Z. It is shown only on catering
 * and to-go ticket lists. Whether it can run depends on the base checks, the payment-state checks
 * and a service precheck, in that order. Execution first requests cashier authorization and
 * rechecks through ReverseTicketProcess behind a loading window. It then shows a remark page whose
 * OK result runs a direct reverse and whose Cancel result runs a void-and-reuse reverse in
 * Recharge mode. The List industry version requires an extra authorization on both paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using PeltaLin.TicketModule.Models;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Events;

namespace PeltaLin.TicketModule.ViewModels
{
    internal class TicketReverseViewModel : TicketOperationViewModel
    {
        /// <summary>
        /// Supplies the currently selected ticket list type, which decides whether the operation is
        /// visible.
        /// </summary>
        private TicketSelectorViewModel ticketSelector;

        /// <summary>
        /// A single service instance is created per view model and reused on every
        /// CanExecuteOperation call.
        /// </summary>
        private TicketReverseService _ticketReverseService = new TicketReverseService();

        public TicketReverseViewModel(TicketSelectorViewModel ticketSelector)
        {
            this.ticketSelector = ticketSelector;
            this.ShortcutKey = new ShortcutKey(Key.Z, ModifierKeys.Control) { DisplayString = "Ctrl+Z" };
            this.ShortcutKeyDescription = LocalizeExtensions.Localize("反结账");
        }

        /// <summary>
        /// 判断是否可操作
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        protected override bool CanExecuteOperation(TicketViewModel3 ticket, out string message)
        {
            // Checks run in order and stop at the first failure. The failing check leaves its
            // reason in message.
            if (!base.CanExecuteOperation(ticket, out message))
            {
                return false;
            }
            // 判断单据支付状态
            if (!CanOperateWithTicketPayments(ticket, out message))
            {
                return false;
            }
            // The precheck reads the view model's current ticket, items and payments, not the
            // ticket argument.
            var operationModel = new TicketReverseServiceRequestModel()
            {
                TicketSource = this.TicketViewModel.Ticket,
                TicketItemsSource = this.TicketViewModel.TicketItems,
                TicketPaymentsSource = this.TicketViewModel.TicketPayments,
            };

            if (!_ticketReverseService.PrecheckReverse(operationModel, out message))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 能否显示此操作
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        protected override bool CanVisibleOperation(TicketViewModel3 ticket)
        {
            // The operation is visible only when base visibility passes and the selector is on the
            // catering or to-go list. Any other list type hides it.
            if (!base.CanVisibleOperation(ticket))
            {
                return false;
            }
            //添加项是销售和取餐，其他单据方式都不显示
            if (this.ticketSelector.TicketType != TicketViewSelectType.CateringTicket && this.ticketSelector.TicketType != TicketViewSelectType.ToGoTicket)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override bool ExecuteCore()
        {
            //埋点
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.反结账, 1);

            // First gate: the Reversed permission, where a cashier manager's authorization may
            // stand in. If it fails, only a log entry is written and false is returned.
            var eventArgs = new RequestCashierManagerEventArgs();
            eventArgs.CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.Reversed);
            eventArgs.EnableUseCashierManagerAuth = true;

            new RequestCashierManagerEvent().RaiseEvent(eventArgs);
            if (eventArgs.IsSuccessed)
            {
                string message = string.Empty;
                // One process object is reused for both the precheck and the later Execute call.
                // Remark, NeedKitchenPrint and Mode set on it in between therefore carry into
                // execution.
                ReverseTicketProcess reverseTicketProcess = new ReverseTicketProcess(this.TicketViewModel.Ticket, this.TicketViewModel.TicketItems, this.TicketViewModel.TicketPayments);
                // LoadingWindow runs the check while showing a wait message. Any result other than
                // true counts as failure and shows the message from the check.
                var result = MessageController.LoadingWindow(LocalizeExtensions.Localize("正在验证反结账条件……"), () => reverseTicketProcess.CanExecute(out message));
                if (result != true)
                {
                    MessageController.Alert(message);
                    this.WriteInfoLog("校验失败：" + message ?? string.Empty);
                    return false;
                }

                // The remark page collects the reason text and the kitchen-print choice, and its
                // result selects the path: OK for a direct reverse, Cancel for void-and-reuse. Any
                // other result, including null when Controller is null, falls through to return
                // false.
                var remarkDetailViewModel = this.GetTicketRefundRemarkViewModel(this.TicketPayments);
                var show = this.Controller?.ShowTicketRefundRemarkPage(remarkDetailViewModel);

                // 反结账
                if (show == MessageBoxResult.OK)
                {
                    this.WriteInfoLog("开始反结账");
                    // The List industry version needs a second authorization, DirectReversed,
                    // before a direct reverse executes.
                    if (PosClientContext.IndustryVersion == IndustryVersion.List)
                    {
                        eventArgs = new RequestCashierManagerEventArgs();
                        eventArgs.CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.DirectReversed);
                        eventArgs.EnableUseCashierManagerAuth = true;

                        new RequestCashierManagerEvent().RaiseEvent(eventArgs);
                        if (!eventArgs.IsSuccessed)
                        {
                            this.WriteInfoLog("鉴权失败：DirectReversed");
                            return false;
                        }
                    }

                    // The remark and kitchen-print flag are copied onto the process only after the
                    // page closes, so they reflect what the user entered.
                    reverseTicketProcess.Remark = remarkDetailViewModel.RemarkMessage;
                    reverseTicketProcess.NeedKitchenPrint = remarkDetailViewModel.IsChecked;
                    result = MessageController.LoadingWindow(LocalizeExtensions.Localize("反结账中..."), () => reverseTicketProcess.Execute(out message));
                    if (result != true)
                    {
                        // An empty failure message is replaced by a generic localized failure text
                        // before the alert is shown.
                        if (string.IsNullOrEmpty(message))
                        {
                            message = LocalizeExtensions.Localize("反结账失败！");
                        }
                        MessageController.Alert(message);
                        return false;
                    }
                    else
                    {
                        MessageController.Alert(LocalizeExtensions.Localize("反结账成功！"));
                        return true;
                    }
                }
                else if (show == MessageBoxResult.Cancel)
                {
                    this.WriteInfoLog("开始作废并复用");
                    // The List industry version requires ReversedAndReuse authorization here. For
                    // a ticket tied to a table, it also refuses to continue when that table has a
                    // status record.
                    if (PosClientContext.IndustryVersion == IndustryVersion.List)
                    {
                        eventArgs = new RequestCashierManagerEventArgs();
                        eventArgs.CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.ReversedAndReuse);
                        eventArgs.EnableUseCashierManagerAuth = true;

                        new RequestCashierManagerEvent().RaiseEvent(eventArgs);
                        if (!eventArgs.IsSuccessed)
                        {
                            this.WriteInfoLog("鉴权失败：DirectReversed");
                            return false;
                        }

                        //service.i_tableStatus_status=5代表 正在餐台操作中，但尚未清台。在此状态下单据拆出来时不能复用
                        var ticketINfo = this.Ticket;
                        // A TableUId of 0 or less means the ticket has no table, so the table
                        // checks are skipped.
                        if (ticketINfo.TableUId > 0)
                        {
                            ITableStatusRepository repository = ObjectsContainer.GetObject<ITableStatusRepository>();
                            var tableStatus = repository.GetTableStatusByTableUid(ticketINfo.TableUId);
                            // Any existing status blocks reuse. ToBeCleared asks the user to clear
                            // the table first, and every other status is reported as the table
                            // already being open. Only a missing status lets execution continue.
                            if (tableStatus != null)
                            {
                                //正在餐台操作中，但尚未清台
                                if (tableStatus.Status == TableInStatus.ToBeCleared)//5
                                {
                                    MessageController.Alert(LocalizeExtensions.Localize("该单据对应桌台待清台，请先操作清台！"));
                                    return false;
                                }

                                //当前所属台的最新已开台状态的单据已经存在。系统应该保证单个台的最新已开台状态的单据在同一时刻只会存在一个
                                MessageController.Alert("该单据对应桌台已开台，请确认！");
                                return false;
                            }
                        }

                        // On this path the kitchen-print flag is copied only inside the List
                        // branch, whereas the direct path always copies it.
                        reverseTicketProcess.NeedKitchenPrint = remarkDetailViewModel.IsChecked;
                    }
                    // Mode is set to Recharge on every void-and-reuse run, whatever the industry
                    // version.
                    reverseTicketProcess.Mode = (int)ReverseMode.Recharge;
                    reverseTicketProcess.Remark = remarkDetailViewModel.RemarkMessage;
                    result = MessageController.LoadingWindow(LocalizeExtensions.Localize("反结账中..."), () => reverseTicketProcess.Execute(out message));
                    if (result != true)
                    {
                        MessageController.Alert(message);
                        return false;
                    }
                    else
                    {
                        MessageController.Alert(LocalizeExtensions.Localize("反结账成功！"));
                        // On success the historical ticket page is closed, which the direct path
                        // does not do.
                        this.Controller?.CloseHistoricalTicketPage();
                        return true;
                    }
                }
            }
            else
            {
                this.WriteInfoLog("鉴权失败：Reversed");
            }

            // Reached when the first authorization fails, or when the remark page returns neither
            // OK nor Cancel.
            return false;
        }

        /// <summary>
        /// 获取理由页面所需设置
        /// </summary>
        /// <param name="ticketPaymentsSource"></param>
        /// <returns></returns>
        private TicketRefundRemarkViewModel GetTicketRefundRemarkViewModel(IEnumerable<TicketPayment> ticketPaymentsSource)
        {
            // A null payment list is treated as empty. No third-party payment is then found, and
            // the generic remark title is used.
            if (ticketPaymentsSource == null)
            {
                ticketPaymentsSource = new List<TicketPayment>();
            }

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
            // 第三方种类
            var thirdPayMethods = paymentRepository.GetThirdPayments(true, true, false);
            // A payment counts as third-party when its method name matches a third-party method
            // after ToLower, so "ABC" matches "abc", or when its method code matches. The == true
            // comparison turns a null method list into no match.
            var thirdPayments = ticketPaymentsSource?.Where(o => thirdPayMethods?.Any(p => p.PayMethod.ToLower() == o.PayMethod?.ToLower() || o.PayMethodCode == p.PayMethodCode) == true)?.ToList();
            return new TicketRefundRemarkViewModel(new RemarkDetail()
            {
                CheckBoxText = LocalizeExtensions.Localize("打印反结账厨打"),
                FormType = 2,
                ConfirmText = LocalizeExtensions.Localize("直接反结账"),
                RetryText = LocalizeExtensions.Localize("作废并复用"),
                IsChecked = systemSettingRepository.GetValue(SystemSettingKey.AlertWhenTheKitchenTicketIsEdited, "1") == "1",
                IsShowCheckBox = PosClientContext.IndustryVersion == IndustryVersion.Retail || PosClientContext.IndustryVersion == IndustryVersion.List,
                RemarkTitle = (thirdPayments?.Count > 0 ? LocalizeExtensions.Localize("反结账后需确认顾客是否收到退款") : LocalizeExtensions.Localize("确认要反结账该单据吗？如果反结账请说明原因！")),
                CheckAction = this.EditIsKitchenPrint,
            });
        }

        /// <summary>
        /// 设置反结账不打厨打时编辑纸币弹框不弹出
        /// </summary>
        /// <param name="isPrint">提示厨打是否已被编辑</param>
        private void EditIsKitchenPrint(bool isPrint)
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Stores "1" or "0", the same values IsChecked compares against, so the user's choice
            // becomes the default next time.
            systemSettingRepository.Set(SystemSettingKey.AlertWhenTheKitchenTicketIsEdited, isPrint ? "1" : "0", string.Empty);
        }

        protected override void WriteInfoLog(string message)
        {
            // Empty messages are skipped. Other messages are tagged with the ticket's Sn, or null
            // when there is no ticket, and with a reverse-checkout description.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }
            Logger.Info(LogBuilder.Create(Ticket?.Sn).AddDescriptionTag("反结账").AddMessage(message ?? string.Empty));
        }
    }
}
