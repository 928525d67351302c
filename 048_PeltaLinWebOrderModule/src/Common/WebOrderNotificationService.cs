/*
 * Turns web-order events into notification messages and publishes them through a shared
 * notification service. DoNotify is the dispatcher: it re-reads the reservation voice repeat count
 * from system settings, then routes each order in the request to one of the public Notify*
 * builders according to the notice type and, for delivery problems, the delivery action. Each
 * builder fills a WebOrderPublishMessageRequest with a title, body and speech text and hands it to
 * PublishMessage. PublishMessage maps the request onto a Message plus PublishOptions, attaching
 * the order number as JSON. The repeat count is static state written only by RefreshOptions, so
 * builders called outside DoNotify use whatever value the last DoNotify loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.WebOrderModule.Objects;
using Message = PeltaLin.MsgFramework.Core.Models.Message;

namespace PeltaLin.WebOrderModule.Common
{
    /// <summary>
    /// Carries everything PublishMessage needs for one notification; unset members fall back to the
    /// defaults below.
    /// </summary>
    public class WebOrderPublishMessageRequest
    {
        public MessageNoticeSubType SubType { get; set; }
        public string Title { get; set; } = "网单提醒".Localize();

        public string Body { get; set; }
        public string TtsText { get; set; }

        public WebOrderBusinessContent BusinessContent { get; set; }

        /// <summary>
        /// Builders use 10 for ordinary alerts and 11 for error notices.
        /// </summary>
        public int Priority { get; set; } = 10;
        /// <summary>
        /// By default a notice pops up and is spoken but shows no toast.
        /// </summary>
        public bool ShowPopup { get; set; } = true;
        public bool PlayTts { get; set; } = true;
        public bool ShowToast { get; set; } = false;
        /// <summary>
        /// Null leaves the repeat count of the speech to the notification service; only reservation
        /// alerts set it.
        /// </summary>
        public int? TtsPlayTimes { get; set; } = null;
    }

    public static class WebOrderNotificationService
    {
        private const string MessageType = "WebOrder";
        /// <summary>
        /// Resolved on first use and then reused for every publish; if resolution yields null,
        /// every publish is silently dropped.
        /// </summary>
        private static readonly Lazy<INotificationService> _notificationService = new(() => InstanceFactory.Current.GetInstance<INotificationService>(null, true));

        /// <summary>
        /// Publishing is best effort: a null request or a missing service returns without error, so
        /// callers get no signal that nothing was sent.
        /// </summary>
        private static void PublishMessage(WebOrderPublishMessageRequest request)
        {
            if (request is null) return;

            var notificationService = _notificationService.Value;
            if (notificationService is null) return;

            // Each call gets a new Guid. BusinessKey is the JSON of the business content, such as
            // the order number and handle action, or the literal "webOrder" when there is none,
            // which is the case for common and error notices without an order.
            var message = new Message
            {
                Id = Guid.NewGuid(),
                Type = MessageType,
                SubType = request.SubType.ToString(),
                Title = request.Title,
                Body = request.Body,
                TtsText = request.TtsText,
                Priority = request.Priority,
                CreatedAt = DateTimeOffset.Now,
                DelayUntil = null,
                BusinessKey = request.BusinessContent is null ? "webOrder" : Newtonsoft.Json.JsonConvert.SerializeObject(request.BusinessContent)
            };

            // The display and speech switches are copied one to one from the request.
            var options = new PublishOptions
            {
                ShowToast = request.ShowToast,
                ShowPopup = request.ShowPopup,
                TtsPlayTimes = request.TtsPlayTimes,
                PlayTts = request.PlayTts
            };

            notificationService.Publish(message, options);
        }

        /// <summary>
        /// Publishes one message per order, so a batch of three orders yields three separate popups
        /// and spoken alerts.
        /// </summary>
        public static void NotifyOrderReceived(IEnumerable<SocketOrder> noticeOrders)
        {
            // The sequence is enumerated once by Any and again by the loop, so a lazily built
            // sequence runs twice.
            if (noticeOrders == null || !noticeOrders.Any()) return;
            foreach (var order in noticeOrders)
            {
                var message = "您有新的外卖订单，请及时处理！".Localize();
                // The source codes are distinct, so at most one of the checks below replaces the
                // generic text; an unlisted source keeps it. Only the first two sources also
                // switch to a manual-accept wording when the order is flagged as low income.
                var platformSource = order.GetOrderSource();
                if (platformSource == "ELEME_WAIMAI")
                {
                    message = order.IsLowIncomeOrder ? "您有饿了么外卖低收入订单，需手动接单。".Localize() : "您有新的饿了么外卖订单，请及时处理！".Localize();
                }
                if (platformSource == "MEITUAN_WAIMAI")
                {
                    message = order.IsLowIncomeOrder ? "您有美团外卖低收入订单，需手动接单。".Localize() : "您有新的美团外卖订单，请及时处理！".Localize();
                }
                if (platformSource == "KOUBEI_WAIMAI")
                {
                    message = "您有新的口碑外卖订单，请及时处理！".Localize();
                }
                if (platformSource == "OBBEVAN_WAIMAI")
                {
                    message = "您有新的抖音外卖（随心团）订单，请及时处理！".Localize();
                } 
                if (platformSource == "JDDJ_MIAOSONG")
                {
                    message = "您有新的京东秒送订单，请及时处理！".Localize();
                }
                if (platformSource == "OBBEVAN_HOUR")
                {
                    message = "您有新的抖音小时达订单，请及时处理！".Localize();
                }
                // Body and speech start equal; for a reserved order only the speech is replaced by
                // the generic reservation text, so the popup still names the platform.
                var ttsMessage = message;
                int? tsstimes = null;
                // Either a delivery time or a reservation time marks the order as reserved, and
                // its speech is repeated appointmentVoicePlayNum times. That count is set only by
                // RefreshOptions, so a direct call before any DoNotify passes the int default 0.
                if (order.DeliveryTime != null || order.ReservationTime != null)
                {
                    ttsMessage = "您有新的外卖预订单，请及时处理！".Localize();
                    tsstimes = appointmentVoicePlayNum;
                }
                var orderBusiness = new WebOrderBusinessContent { OrderNo = order.OrderNO }; // 网单通知业务的
                var request = new WebOrderPublishMessageRequest
                {
                    Title = "接单提醒",
                    SubType = MessageNoticeSubType.NetworkOrder,
                    Body = message,
                    TtsText = ttsMessage,
                    Priority = 10,
                    BusinessContent = orderBusiness,
                    TtsPlayTimes = tsstimes
                };
                PublishMessage(request);
            }
        }

        public static void NotifyOrderCancelled(string orderNo, string notifyMessage)
        {
            NotifyOrderCancelled(orderNo, notifyMessage, WebOrderNotificationHandleAction.Default);
        }
        /// <summary>
        /// A null, empty or whitespace-only message gets the default cancellation text. The handle
        /// action travels in the business content, so the message consumer can read it from the
        /// JSON key.
        /// </summary>
        public static void NotifyOrderCancelled(string orderNo, string notifyMessage, WebOrderNotificationHandleAction handleAction)
        {
            var message = notifyMessage;
            if (string.IsNullOrWhiteSpace(notifyMessage))
            {
                message = "顾客取消外卖订单，请及时处理！".Localize();
            }
            var orderBusiness = new WebOrderBusinessContent { OrderNo = orderNo, HandleAction = handleAction }; // 网单通知业务的
            var request = new WebOrderPublishMessageRequest
            {
                Title = "取消订单提醒",
                SubType = MessageNoticeSubType.CancelNetworkOrder,
                Body = message,
                TtsText = message,
                Priority = 10,
                BusinessContent = orderBusiness
            };
            PublishMessage(request);
        }

        /// <summary>
        /// This and the five delivery builders after it share the subtype, title, priority and
        /// business content; only the spoken and displayed text differs.
        /// </summary>
        public static void NotifyDeliveryCancelled(string orderNo)
        {
            var message = "您有订单取消配送，请及时需要处理！".Localize();

            var orderBusiness = new WebOrderBusinessContent { OrderNo = orderNo }; // 网单通知业务的
            var request = new WebOrderPublishMessageRequest
            {
                Title = "配送提醒",
                SubType = MessageNoticeSubType.NetworkOrderCancelDelivery,
                Body = message,
                TtsText = message,
                Priority = 10,
                BusinessContent = orderBusiness
            };
            PublishMessage(request);
        }

        public static void NotifyDeliveryRiderCancelled(string orderNo)
        {
            var message = "您有一笔网单已被骑手取消配送，请及时需要处理！".Localize();

            var orderBusiness = new WebOrderBusinessContent { OrderNo = orderNo }; // 网单通知业务的
            var request = new WebOrderPublishMessageRequest
            {
                Title = "配送提醒",
                SubType = MessageNoticeSubType.NetworkOrderCancelDelivery,
                Body = message,
                TtsText = message,
                Priority = 10,
                BusinessContent = orderBusiness
            };
            PublishMessage(request);
        }

        public static void NotifyBeyondDistributionScope(string orderNo)
        {
            var message = "您有订单地址超出配送范围，请及时需要处理！".Localize();

            var orderBusiness = new WebOrderBusinessContent { OrderNo = orderNo }; // 网单通知业务的
            var request = new WebOrderPublishMessageRequest
            {
                Title = "配送提醒",
                SubType = MessageNoticeSubType.NetworkOrderCancelDelivery,
                Body = message,
                TtsText = message,
                Priority = 10,
                BusinessContent = orderBusiness
            };
            PublishMessage(request);
        }
        /// <summary>
        /// The platform is only a text fragment in the message. DoNotify calls this without one, so
        /// the dispatched path always uses the generic wording.
        /// </summary>
        public static void NotifyDeliveryRejected(string orderNo, string platform = null)
        {
            var sourceText = string.IsNullOrEmpty(platform) ? "" : $"{platform}";
            // Example: platform "X" produces the sentence with "X" inserted before the word for
            // order; null or "" produces the version without it.
            var message = string.IsNullOrEmpty(sourceText) ? "您有一笔订单平台拒绝配送，请及时查看处理！".Localize() : $"您有一笔{sourceText}订单平台拒绝配送，请及时查看处理！".Localize();

            var orderBusiness = new WebOrderBusinessContent { OrderNo = orderNo }; // 网单通知业务的
            var request = new WebOrderPublishMessageRequest
            {
                Title = "配送提醒",
                SubType = MessageNoticeSubType.NetworkOrderCancelDelivery,
                Body = message,
                TtsText = message,
                Priority = 10,
                BusinessContent = orderBusiness
            };
            PublishMessage(request);
        }

        public static void NotifyDeliveryTimeOut(string orderNo)
        {
            var message = "您有待配送订单超时无骑手接单，请及时处理！".Localize();
            var orderBusiness = new WebOrderBusinessContent { OrderNo = orderNo }; // 网单通知业务的
            var request = new WebOrderPublishMessageRequest
            {
                Title = "配送提醒",
                SubType = MessageNoticeSubType.NetworkOrderCancelDelivery,
                Body = message,
                TtsText = message,
                Priority = 10,
                BusinessContent = orderBusiness
            };
            PublishMessage(request);
        }

        /// <summary>
        /// Uses the same subtype as the other delivery alerts, but the body always names one fixed
        /// platform, whatever the order's source.
        /// </summary>
        public static void NotifyOrderDeliveryDowngrade(string orderNo)
        {
            var message = "您有一笔饿了么订单平台拒绝配送，请及时查看处理！".Localize();
            var orderBusiness = new WebOrderBusinessContent { OrderNo = orderNo }; // 网单通知业务的
            var request = new WebOrderPublishMessageRequest
            {
                Title = "配送提醒",
                SubType = MessageNoticeSubType.NetworkOrderCancelDelivery,
                Body = message,
                TtsText = message,
                Priority = 10,
                BusinessContent = orderBusiness
            };
            PublishMessage(request);
        }

        /// <summary>
        /// The body depends on the action, and only Notice repeats its speech
        /// appointmentVoicePlayNum times, the same count used for reserved orders in
        /// NotifyOrderReceived.
        /// </summary>
        public static void NotifyAppointment(string orderNo, WebOrderAppointmentAction appintmentAction)
        {
            var orderBusiness = new WebOrderBusinessContent { OrderNo = orderNo }; // 网单通知业务的
            // An action with no case below leaves both body and speech as the empty string, and
            // the message is still published.
            var message = "";
            switch (appintmentAction)
            {
                case WebOrderAppointmentAction.Approaching:
                    message = "您有一笔预订单已接近预约时间，请确认！".Localize();
                    break;
                case WebOrderAppointmentAction.OutOfDate:
                    message = "您有一笔预订单已超时，请确认！".Localize();
                    break;
                case WebOrderAppointmentAction.Notice:
                    message = "您有新的外卖预订单，请及时处理！".Localize();
                    break;
            }
            var request = new WebOrderPublishMessageRequest
            {
                Title = "预订单提醒",
                SubType = MessageNoticeSubType.ProductOrderAppointmentNotice,
                Body = message,
                TtsText = message,
                Priority = 10,
                BusinessContent = orderBusiness
            };
            if (appintmentAction == WebOrderAppointmentAction.Notice)
            {
                request.TtsPlayTimes = appointmentVoicePlayNum;
            }
            PublishMessage(request);
        }

        /// <summary>
        /// Shared by every caller; written only by RefreshOptions and read by NotifyOrderReceived
        /// and NotifyAppointment.
        /// </summary>
        private static int appointmentVoicePlayNum { get; set; }

        /// <summary>
        /// Reads the repeat count from system settings on every call, so a changed setting takes
        /// effect on the next DoNotify without a restart.
        /// </summary>
        private static void RefreshOptions()
        {
            var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>(null, false);

            // A missing setting falls back to the text "1".
            var numValue = systemSettingRepository.GetValue(SystemSettingKey.AppointmentVoicePlayNum, "1");

            var numValueInt = 1;
            // Example: "3" gives 3 and "abc" gives 1. Any integer that parses, including 0 or a
            // negative number, is stored unchanged.
            if (int.TryParse(numValue, out numValueInt))
            {
                appointmentVoicePlayNum = numValueInt;
            }
            else
            {
                appointmentVoicePlayNum = 1;
            }
        }
        /// <summary>
        /// 提醒
        /// </summary>
        /// <param name="notificationRequest"></param>
        internal static void DoNotify(WebOrderNotificationRequest notificationRequest)
        {
            // A null request publishes nothing and also skips the settings refresh.
            if (notificationRequest is null)
            {
                return;
            }
            // Must run before dispatch so that reservation alerts built below use the current
            // count.
            RefreshOptions();
            // With orders, each order gets its own notice of the requested type; any type without
            // a case here is ignored.
            if (notificationRequest.WebOrders != null && notificationRequest.WebOrders.Count() > 0)
            {
                foreach (var order in notificationRequest.WebOrders)
                {
                    switch (notificationRequest.NoticeType)
                    {
                        case MessageNoticeSubType.NetworkOrder:
                            NotifyOrderReceived(new[] { order });
                            break;
                        case MessageNoticeSubType.CancelNetworkOrder:
                            NotifyOrderCancelled(order.OrderNO, notificationRequest.Message, notificationRequest.HandleAction);
                            break;
                        case MessageNoticeSubType.NetworkOrderCancelDelivery:
                            // A delivery notice without an action, or with an action that has no
                            // case, publishes nothing. Rejected is passed no platform, so its text
                            // is generic.
                            if (notificationRequest.DeliveryAction.HasValue)
                            {
                                switch (notificationRequest.DeliveryAction.Value)
                                {
                                    case WebOrderDeliveryAction.Cancelled:
                                        NotifyDeliveryCancelled(order.OrderNO);
                                        break;
                                    case WebOrderDeliveryAction.RiderCancelled:
                                        NotifyDeliveryRiderCancelled(order.OrderNO);
                                        break;
                                    case WebOrderDeliveryAction.BeyondScope:
                                        NotifyBeyondDistributionScope(order.OrderNO);
                                        break;
                                    case WebOrderDeliveryAction.Rejected:
                                        NotifyDeliveryRejected(order.OrderNO);
                                        break;
                                    case WebOrderDeliveryAction.TimeOut:
                                        NotifyDeliveryTimeOut(order.OrderNO);
                                        break;
                                    case WebOrderDeliveryAction.OrderDeliveryDowngrade:
                                        NotifyOrderDeliveryDowngrade(order.OrderNO);
                                        break;
                                }
                            }
                            break;
                        case MessageNoticeSubType.ProductOrderAppointmentNotice:
                            // A missing appointment action falls back to the enum's zero value.
                            NotifyAppointment(order.OrderNO, notificationRequest.AppointmentAction.GetValueOrDefault());
                            break;
                        case MessageNoticeSubType.Miscellaneous_Common:
                            NotifyCommonNotice(order, notificationRequest.Title, notificationRequest.Message, notificationRequest.PlayTts, notificationRequest.TtsText);
                            break;
                        case MessageNoticeSubType.Miscellaneous_Error:
                            NotifyErrorNotice(order, notificationRequest.Title, notificationRequest.Message);
                            break;
                    }

                }
            }
            else
            {
                // Without orders, only common and error notices can still be sent, and they carry
                // no order number.
                switch (notificationRequest.NoticeType)
                {
                    case MessageNoticeSubType.Miscellaneous_Common:
                        NotifyCommonNotice(null, notificationRequest.Title, notificationRequest.Message, notificationRequest.PlayTts, notificationRequest.TtsText);
                        break;
                    case MessageNoticeSubType.Miscellaneous_Error:
                        NotifyErrorNotice(null, notificationRequest.Title, notificationRequest.Message);
                        break;
                }
            }
        }

        /// <summary>
        /// Speech plays only when it is requested and there is text to speak: playTts true with
        /// ttsText null or "" still publishes silently. Popup stays on by the request default.
        /// </summary>
        public static void NotifyCommonNotice(SocketOrder order, string title, string message, bool playTts = false, string ttsText = null)
        {
            var request = new WebOrderPublishMessageRequest
            {
                SubType = MessageNoticeSubType.Miscellaneous_Common,
                Title = title,
                Body = message,
                TtsText = ttsText,
                PlayTts = playTts && !string.IsNullOrEmpty(ttsText),
                Priority = 10
            };
            if (order != null)
            {
                request.BusinessContent = new WebOrderBusinessContent { OrderNo = order.OrderNO }; // 网单通知业务的
            }
            PublishMessage(request);
        }

        /// <summary>
        /// Error notices never speak and use priority 11, one above every other notice built here.
        /// </summary>
        public static void NotifyErrorNotice(SocketOrder order, string title, string message)
        {
            var request = new WebOrderPublishMessageRequest
            {
                SubType = MessageNoticeSubType.Miscellaneous_Error,
                Title = title,
                Body = message,
                PlayTts = false,
                Priority = 11
            };
            if (order != null)
            {
                request.BusinessContent = new WebOrderBusinessContent { OrderNo = order.OrderNO }; // 网单通知业务的
            }
            PublishMessage(request);
        }
    }
}
