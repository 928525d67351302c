/*
 * Turns print failures into user notifications and keeps the message center menu's print-error
 * flag current. Subscribe hooks two events on the shared event aggregator, one for ticket print
 * failures and one for KDS failures, and then sets the flag from stored print history. Each
 * callback sets the flag to true, builds a multi-line body from the failure details, and publishes
 * a priority-10 warning popup with spoken text. The body always starts with client version and
 * print time, then an optional reason, a blank line, and optional device, area, operator and
 * product lines.
 */
using System;
using System.Text;
using PeltaLin.Common.Extensions;
using PeltaLin.Core;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MessageCenterModule.ViewModels.PrintHistory
{
    class PrintFailedNotice
    {
        public void Subscribe()
        {
            //通知打印失败
            var eventAggregator = EventAggregatorFactory.GetInstance();
            // The lambda unpacks the event arguments so the callback receives the message, task
            // and adapter as separate parameters.
            eventAggregator.GetEvent<PubSubEvent<PrintErrorEventArgs>>().Subscribe(args => PrintKitchenTicketFailedCallBack(args.Message, args.PrintTask, args.PrintAdapter));
            eventAggregator.GetEvent<PubSubEvent<KDSPrintErrorEventArgs>>().Subscribe(args => KDSPrintKitchenFailedCallBack(args.History));
            // Seeds the flag from the repository once at subscription, so failures recorded before
            // this call are already reflected.
            RefreshPrintErrorState();
        }

        /// <summary>
        /// The callbacks can only set the flag to true. This method can also clear it, when the
        /// repository reports no failed history.
        /// </summary>
        internal static void RefreshPrintErrorState()
        {
            var printHistoryRepository = ObjectsContainer.GetObject<IPrintHistoryRepository>();
            var isExistPrintError = printHistoryRepository.IsExistFailedPrintHistory();
            MenuRegisterManager.SetMenuProperty(MenuIds.MessageCenter, "PrintError", isExistPrintError);
        }

        private void KDSPrintKitchenFailedCallBack(KdsHistory history)
        {
            // With a null history or no notification service registered, the method returns before
            // the flag is set.
            if (history == null) return;
            var notificationService = InstanceFactory.Current.GetInstance<INotificationService>();
            if (notificationService == null) return;

            // The flag is raised before the body is built, so the menu marks the failure even if
            // building or publishing fails later.
            MenuRegisterManager.SetMenuProperty(MenuIds.MessageCenter, "PrintError", true);
            var bodyStringBuild = new StringBuilder();
            //添加客户端
            bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("客户端版本： {0}"), PosClientContext.ApplicationVersion));
            //添加打印时间
            bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("打印时间： {0}"),
                                                  history.CreateTime.ToString("yyyy/MM/dd HH:mm:ss")));
            //添加失败原因
            var failureMessage = history.ErrorMessage;
            // The reason line is written only for a non-empty error message. The blank line that
            // follows separates these header lines from the detail lines.
            if (!string.IsNullOrEmpty(failureMessage))
                bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("失败原因： {0}"), failureMessage));
            bodyStringBuild.AppendLine();
            // Each detail line is added only when its value is non-empty, so with no details the
            // body ends after the blank line.
            if (!string.IsNullOrEmpty(history.DeviceName))
                bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("设备名称： {0}"), history.DeviceName));
            if (!string.IsNullOrEmpty(history.TableInfo))
                bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("区域： {0}"), history.TableInfo));
            if (!string.IsNullOrEmpty(history.CashierInfo))
                bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("操作员： {0}"), history.CashierInfo));
            if (!string.IsNullOrEmpty(history.ProductInfo))
                bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("具体商品： {0}"), history.ProductInfo));

            //发出通知
            var message = new Message
            {
                Id = Guid.NewGuid(),
                Type = "PrintMessage",
                SubType = "PrintFailedMessage",
                Title = LocalizeExtensions.Localize("KDS通知异常"),
                Body = bodyStringBuild.ToString(),
                TtsText = LocalizeExtensions.Localize("您有订单厨房通知（KDS）失败，请及时处理！"),
                Priority = 10,
                CreatedAt = DateTimeOffset.Now
            };
            // Shows a popup and plays the TTS text with no toast, using a warning view style and a
            // warning icon.
            var options = new PublishOptions
            {
                ShowPopup = true,
                ShowToast = false,
                PlayTts = true,
                NotificationViewStyleName = "Theme.NotificationView.Warning.Style1",
                NotificationIcon = IconFont.Warning.ToString()
            };
            // Unlike the ticket-failure message, this one carries no BusinessKey.
            notificationService.Publish(message, options);
        }

        /// <summary>
        /// 厨房联单打印失败回调
        /// </summary>
        private void PrintKitchenTicketFailedCallBack(string msg,PrintTask task, IPrintAdapter printAdapter)
        {
            // A null task is ignored, and only tasks whose PrintAction is Ticket go on. Other
            // actions return before the flag is touched.
            if (task == null) return;
            //必須是小票打印
            if (task.PrintAction != PrintAction.Ticket) return;
            var notificationService = InstanceFactory.Current.GetInstance<INotificationService>();
            if (notificationService == null) return;

            // Set before the body is built, the same as in the KDS callback.
            MenuRegisterManager.SetMenuProperty(MenuIds.MessageCenter, "PrintError", true);
            var bodyStringBuild = new StringBuilder();
            //添加客户端
            bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("客户端版本： {0}"), PosClientContext.ApplicationVersion));
            //添加打印时间
            bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("打印时间： {0}"),
                                                  task.AddQueueTime.ToString("yyyy/MM/dd HH:mm:ss")));
            //添加失败原因
            var failureMessage = msg;
            // The reason comes from the event's message text. The print time shown above is the
            // task's AddQueueTime, formatted as yyyy/MM/dd HH:mm:ss.
            if (!string.IsNullOrEmpty(failureMessage))
                bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("失败原因： {0}"), failureMessage));
            bodyStringBuild.AppendLine();
            // When the document or its CommonProperty is null, the body holds only the header
            // lines and the blank line.
            var document = task.GetPrintDocument();
            //补充
            if (document != null && document.CommonProperty != null)
            {
                //添加设备名称
                if (!string.IsNullOrEmpty(document.CommonProperty.DeviceName))
                    bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("设备名称： {0}"), document.CommonProperty.DeviceName));
                //添加区域
                if (!string.IsNullOrEmpty(document.CommonProperty.TableInfo))
                    bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("区域： {0}"), document.CommonProperty.TableInfo));
                //添加操作者
                if (!string.IsNullOrEmpty(document.CommonProperty.CashierInfo))
                    bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("操作员： {0}"), document.CommonProperty.CashierInfo));
                //添加商品
                if (!string.IsNullOrEmpty(document.CommonProperty.ProductInfo))
                    bodyStringBuild.AppendLine(String.Format(LocalizeExtensions.Localize("具体商品： {0}"), document.CommonProperty.ProductInfo));
            }

            //发出通知
            var message = new Message
            {
                Id = Guid.NewGuid(),
                Type = "PrintMessage",
                SubType = "PrintFailedMessage",
                Title = LocalizeExtensions.Localize("打印异常"),
                Body = bodyStringBuild.ToString(),
                TtsText = LocalizeExtensions.Localize("您有订单厨打失败，请及时处理！"),
                Priority = 10,
                BusinessKey = "PrintFailedKitchenTicket",
                CreatedAt = DateTimeOffset.Now
            };
            // Same options as the KDS notice: a popup plus TTS, no toast, and the warning style
            // and icon.
            var options = new PublishOptions
            {
                ShowPopup = true,
                ShowToast = false,
                PlayTts = true,
                NotificationViewStyleName = "Theme.NotificationView.Warning.Style1",
                NotificationIcon = IconFont.Warning.ToString()
            };
            // The message's BusinessKey is PrintFailedKitchenTicket, while the KDS message has
            // none.
            notificationService.Publish(message, options);
        }
    }
}
