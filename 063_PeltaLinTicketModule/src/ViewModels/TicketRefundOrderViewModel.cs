/*
 * Refunds a whole ticket. The operation is offered only for normal tickets, and only when the
 * direct-sale refund setting is on or the order came from pre-sale. CanExecuteOperation runs the
 * base checks, then the payment checks, then a precheck by the refund service. ExecuteCore counts
 * the action and raises a cashier-manager authorization event, then validates the refund under a
 * loading window. It then collects a refund remark and the kitchen-print choice on a confirmation
 * page, and runs the refund process with that remark. The kitchen-print checkbox writes its state
 * back to system settings, so it becomes the default next time.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.TicketModule.Models;
using PeltaLin.TicketModule.ViewModels.Impl;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.TicketModule.ViewModels
{
    class TicketRefundOrderViewModel : TicketOperationViewModel
    {
        /// <summary>
        /// Supplies the current ticket type, which decides whether this operation is shown at all.
        /// </summary>
        private TicketSelectorViewModel ticketSelector;
        private TicketOrderRefundService _ticketOrderRefundService = new TicketOrderRefundService();
        public TicketRefundOrderViewModel(TicketSelectorViewModel ticketSelector)
        {
            this.ticketSelector = ticketSelector;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, so message carries the reason
        /// from whichever check failed.
        /// </summary>
        protected override bool CanExecuteOperation(TicketViewModel3 ticket, out string message)
        {
            if (!base.CanExecuteOperation(ticket, out message))
            {
                return false;
            }

            if (!CanOperateWithTicketPayments(ticket, out message))
            {
                return false;
            }

            //预检验是否可以退,是否尾数单据
            TicketRefundServiceRequestModel requestModel = new TicketRefundServiceRequestModel
            {
                Mode = TicketRefundServiceMode.Order,
                TicketSource = TicketViewModel.Ticket,
                TicketItemsSource = TicketViewModel.TicketItems,
                TicketPaymentsSource = TicketViewModel.TicketPayments
            };

            if (!_ticketOrderRefundService.PrecheckRefund(requestModel, out message))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hidden for any ticket type other than NormalTicket, whatever the refund configuration
        /// says.
        /// </summary>
        protected override bool CanVisibleOperation(TicketViewModel3 ticket)
        {
            if (!base.CanVisibleOperation(ticket))
            {
                return false;
            }

            if (ticketSelector.TicketType != TicketType.NormalTicket)
            {
                return false;
            }

            return IsRefundMode() || IsPreSaleWebOrder(ticket);
        }

        private bool IsRefundMode()
        {
            // Refund mode is on only when the user config value is exactly "1".
            return ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.产品是否开启直营退货模式, "1");
        }

        /// <summary>
        /// 预售厅订单
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        private bool IsPreSaleWebOrder(TicketViewModel3 ticket)
        {
            // A null view model or ticket counts as having no order source, so the result is
            // false.
            var orderSource = ticket == null || ticket.Ticket == null ? string.Empty : ticket.Ticket.orderSource;
            // The comparison ignores case by upper-casing the source first.
            return !string.IsNullOrEmpty(orderSource) && orderSource.ToUpper() == "ZIYING_YUSHOU";
        }

        protected override bool ExecuteCore()
        {
            //执行 + 1
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.小票菜单_退货, 1);

            //发送验证通知，并等待回调后执行后续
            RequestCashierManagerEventArgs eventArgs = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = new CashierAuthVerify(CashierAuthKey.整单退, false),
                EnableUseCashierManagerAuth = true
            };

            // Handlers of this event set IsSuccessed, and the refund continues only after
            // authorization succeeds.
            new RequestCashierManagerEvent().RaiseEvent(eventArgs);

            if (eventArgs.IsSuccessed)
            {
                var message = string.Empty;
                //整单退验证
                var ticketProcess = new OrderRefundTicketProcess(TicketViewModel.Ticket, TicketViewModel.TicketItems, TicketViewModel.TicketPayments);
                // A null result from the loading window is treated as failure, and message gets
                // the reason through the closure.
                bool succeed = (MessageController.LoadingWindow(LocalizeExtensions.Localize("正在验证整单退条件……"), () => ticketProcess.CanExecute(out message)) ?? false);
                if (!succeed)
                {
                    MessageController.Alert(message);
                    WriteInfoLog("校验失败：" + message ?? string.Empty);
                    return false;
                }

                //组装厨打设置点
                var ticketRefundRemarkViewModel = GetTicketRefundRemarkViewModel(TicketPayments);
                // A null Controller makes this comparison fail, so the refund is cancelled as if
                // the page were dismissed.
                if (Controller?.ShowTicketRefundRemarkPage(ticketRefundRemarkViewModel) != MessageBoxResult.OK)
                {
                    WriteInfoLog("取消整单退");
                    return false;
                }

                WriteInfoLog("开始整单退");
                // The remark must be set before Execute runs so that the process can use it.
                ticketProcess.Remark = ticketRefundRemarkViewModel.RemarkMessage; //设置备注
                succeed = (MessageController.LoadingWindow(LocalizeExtensions.Localize("整单退中..."), () => ticketProcess.Execute(out message)) ?? false);
                if (!succeed)
                {
                    // A default failure text is used when the process gives no message.
                    if (string.IsNullOrEmpty(message))
                    {
                        message = LocalizeExtensions.Localize("整单退失败！");
                    }

                    MessageController.Alert(message);
                }
                else
                {
                    MessageController.Alert(LocalizeExtensions.Localize("整单退成功！"));
                    return true;
                }
            }

            // Failed authorization and a failed refund both end here with false.
            return false;
        }

        /// <summary>
        /// Builds the settings for the confirmation page. The kitchen-print checkbox starts checked
        /// when the setting is "1" or missing, and it is shown only for catering and cafe.
        /// </summary>
        private TicketRefundRemarkViewModel GetTicketRefundRemarkViewModel(IEnumerable<TicketPayment> ticketPaymentsSource)
        {
            if (ticketPaymentsSource == null)
            {
                ticketPaymentsSource = new List<TicketPayment>();
            }

            var repository = ObjectsContainer.GetObject<ISystemSettingRepository>();

            return new TicketRefundRemarkViewModel(new RemarkDetail()
            {
                CheckBoxText = LocalizeExtensions.Localize("打印退货厨打"),
                FormType = 1,
                ConfirmText = LocalizeExtensions.Localize("退货"),
                IsChecked = repository.GetValue(SystemSettingKey.默认退货厨打, "1") == "1",
                IsShowCheckBox = PosClientContext.IndustryVersion == IndustryVersion.Catering || PosClientContext.IndustryVersion == IndustryVersion.Cafe,
                RemarkTitle = LocalizeExtensions.Localize("确认操作退货，退货金额将原路退回给顾客！"),
                CheckAction = EditIsKitchenPrint
            });
        }

        /// <summary>
        /// 设置是否打印退货厨打
        /// </summary>
        /// <param name="isPrint"></param>
        private void EditIsKitchenPrint(bool isPrint)
        {
            // Stores "1" or "0", and GetTicketRefundRemarkViewModel reads this to decide the
            // checkbox default.
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.默认退货厨打, isPrint ? "1" : "0");
        }

        /// <summary>
        /// Skips empty messages, and tags each entry with the ticket serial number and a
        /// whole-order refund description tag.
        /// </summary>
        protected override void WriteInfoLog(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            Logger.Info(LogBuilder
                .Create(Ticket?.Sn)
                .AddDescriptionTag("整单退")
                .AddMessage(message ?? string.Empty));
        }
    }
}
