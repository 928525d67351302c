/*
 * Announces baking pre-order events over a speaker and pushes matching notices to the new baking
 * KDS. Each of the three appointment entry points (new, canceled, modified) acts only in the
 * baking industry version. On the calling thread it builds the spoken text and, when the new KDS
 * config is on, a notice request. It then queues both sends on the thread pool, so the caller
 * never waits on the speaker or the network. TryPushSocketOrderBakingKdsNotice does the same for
 * web orders without an appointment, sending one notice per distinct target store. Every failure
 * is logged and none is thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    internal static class PreOrderVoiceBroadcastHelper
    {
        /// <summary>
        /// Speech needs an account context with non-blank Account and Password and a time from
        /// TryGetBroadcastTime. A missing account or time only drops the speech; the KDS notice is
        /// still built and sent.
        /// </summary>
        internal static void TryBroadcastNewPreOrder(AppointmentModel appointment)
        {
            if (!IsBakingAppointment(appointment))
            {
                return;
            }

            string broadcastText = null;
            var owner = SecurityContext.Account;
            if (owner == null || string.IsNullOrWhiteSpace(owner.Account) || string.IsNullOrWhiteSpace(owner.Password))
            {
                LoggerFactory.GetLogger().ErrorAsync("烘焙预订单语音播报失败：账号上下文缺失".Localize());
            }
            else if (TryGetBroadcastTime(appointment, out string timeLabel, out DateTime arrivalTime))
            {
                // owner.Company supplies the store name; BuildBroadcastText swaps in the
                // current-store text when it is blank.
                broadcastText = BuildBroadcastText(timeLabel, arrivalTime, owner.Company);
            }
            else
            {
                LoggerFactory.GetLogger().ErrorAsync("烘焙预订单语音播报失败：未获取到有效时间".Localize());
            }

            // Built before queueing, so config, account and appointment fields are read on the
            // calling thread. Returns null when the new KDS is off or no store id resolves.
            BakingKdsNoticeRequestModel noticeRequest = BuildCreateNoticeRequest(appointment);
            // With neither speech nor notice there is nothing to do, so no work item is queued.
            if (string.IsNullOrWhiteSpace(broadcastText) && noticeRequest == null)
            {
                return;
            }

            // The closure captures broadcastText and noticeRequest. The speech goes out before the
            // notice, one after the other on the same pool thread.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (!string.IsNullOrWhiteSpace(broadcastText))
                {
                    SendBroadcast(broadcastText);
                }

                if (noticeRequest != null)
                {
                    SendBakingKdsNotice(noticeRequest, "新增");
                }
            });
        }

        /// <summary>
        /// Unlike the new-order path, speech here needs an order number (appointmentNo, else
        /// sysAppointmentNo) and names the store instead of a time.
        /// </summary>
        internal static void TryBroadcastCanceledPreOrder(AppointmentModel appointment)
        {
            if (!IsBakingAppointment(appointment))
            {
                return;
            }

            string broadcastText = null;
            string orderNo = GetOrderNo(appointment);
            if (!string.IsNullOrWhiteSpace(orderNo))
            {
                var owner = SecurityContext.Account;
                if (owner == null || string.IsNullOrWhiteSpace(owner.Account) || string.IsNullOrWhiteSpace(owner.Password))
                {
                    LoggerFactory.GetLogger().ErrorAsync("烘焙预订单语音播报失败：账号上下文缺失".Localize());
                }
                else
                {
                    string storeName = GetStoreName(owner.Company);
                    // GetStoreName never returns null and orderNo is non-blank on this branch, so
                    // neither Trim call sees null.
                    broadcastText = string.Format("您有一条订单编号为：{0}的订单已被门店：{1}作废".Localize(), orderNo.Trim(), storeName.Trim());
                }
            }
            else
            {
                LoggerFactory.GetLogger().ErrorAsync("烘焙预订单语音播报失败：未获取到有效订单号".Localize());
            }

            BakingKdsNoticeRequestModel noticeRequest = BuildCancelNoticeRequest(appointment);
            if (string.IsNullOrWhiteSpace(broadcastText) && noticeRequest == null)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (!string.IsNullOrWhiteSpace(broadcastText))
                {
                    SendBroadcast(broadcastText);
                }

                if (noticeRequest != null)
                {
                    SendBakingKdsNotice(noticeRequest, "作废");
                }
            });
        }

        /// <summary>
        /// Same flow as the cancel path, with the modify wording and the modify notice builder.
        /// </summary>
        internal static void TryBroadcastModifiedPreOrder(AppointmentModel appointment)
        {
            if (!IsBakingAppointment(appointment))
            {
                return;
            }

            string broadcastText = null;
            string orderNo = GetOrderNo(appointment);
            if (!string.IsNullOrWhiteSpace(orderNo))
            {
                var owner = SecurityContext.Account;
                if (owner == null || string.IsNullOrWhiteSpace(owner.Account) || string.IsNullOrWhiteSpace(owner.Password))
                {
                    LoggerFactory.GetLogger().ErrorAsync("烘焙预订单语音播报失败：账号上下文缺失".Localize());
                }
                else
                {
                    string storeName = GetStoreName(owner.Company);
                    broadcastText = string.Format("您有一条订单编号为：{0}的订单已被门店：{1}修改，请及时查看".Localize(), orderNo.Trim(), storeName.Trim());
                }
            }
            else
            {
                LoggerFactory.GetLogger().ErrorAsync("烘焙预订单语音播报失败：未获取到有效订单号".Localize());
            }

            BakingKdsNoticeRequestModel noticeRequest = BuildModifyNoticeRequest(appointment);
            if (string.IsNullOrWhiteSpace(broadcastText) && noticeRequest == null)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (!string.IsNullOrWhiteSpace(broadcastText))
                {
                    SendBroadcast(broadcastText);
                }

                if (noticeRequest != null)
                {
                    SendBakingKdsNotice(noticeRequest, "修改");
                }
            });
        }

        /// <summary>
        /// Both pickup types prefer endDateTime over beginDateTime. pickupType 2 only switches the
        /// label to the delivery wording; every other value uses the pickup wording. Returns false
        /// with an empty label when neither time is set.
        /// </summary>
        private static bool TryGetBroadcastTime(AppointmentModel appointment, out string timeLabel, out DateTime arrivalTime)
        {
            if (appointment.pickupType == 2)
            {
                timeLabel = "配送时间".Localize();
                if (appointment.endDateTime.HasValue)
                {
                    arrivalTime = appointment.endDateTime.Value;
                    return true;
                }

                if (appointment.beginDateTime.HasValue)
                {
                    arrivalTime = appointment.beginDateTime.Value;
                    return true;
                }
            }
            else
            {
                timeLabel = "取货时间".Localize();
                if (appointment.endDateTime.HasValue)
                {
                    arrivalTime = appointment.endDateTime.Value;
                    return true;
                }

                if (appointment.beginDateTime.HasValue)
                {
                    arrivalTime = appointment.beginDateTime.Value;
                    return true;
                }
            }

            timeLabel = string.Empty;
            arrivalTime = default(DateTime);
            return false;
        }

        /// <summary>
        /// Produces three lines joined by Environment.NewLine. The first is the fixed heading. The
        /// second is the label and the time formatted yyyy-MM-dd HH:mm (24-hour, no seconds). The
        /// third is the store name, which falls back to the current-store text when blank.
        /// </summary>
        private static string BuildBroadcastText(string timeLabel, DateTime arrivalTime, string storeName)
        {
            return "您有一条新的预订单，".Localize() +
                   Environment.NewLine +
                   timeLabel + "：" + arrivalTime.ToString("yyyy-MM-dd HH:mm") + "，" +
                   Environment.NewLine +
                   "下单门店：".Localize() + GetStoreName(storeName).Trim() + "。";
        }

        /// <summary>
        /// Whitespace-only names count as missing and are replaced by the localized current-store
        /// text, so callers always get a non-null string.
        /// </summary>
        private static string GetStoreName(string storeName)
        {
            if (!string.IsNullOrWhiteSpace(storeName))
            {
                return storeName;
            }

            return "当前门店".Localize();
        }

        /// <summary>
        /// Runs on a pool thread. A false result from the speaker and any exception are both logged
        /// here, because an unhandled exception on a thread-pool thread would end the process.
        /// </summary>
        private static void SendBroadcast(string text)
        {
            try
            {
                // Resolved inside the try, so a failure to resolve the service is logged like any
                // other error.
                var appointmentServices = ObjectsContainer.GetObject<IAppointmentServices>();
                if (!appointmentServices.SpeakerPlayText(text, out string message))
                {
                    LoggerFactory.GetLogger().ErrorAsync("烘焙预订单语音播报失败：".Localize() + message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("烘焙预订单语音播报失败：".Localize() + ex);
            }
        }

        /// <summary>
        /// A null appointment counts as not baking, so the public entry points return quietly when
        /// given null.
        /// </summary>
        private static bool IsBakingAppointment(AppointmentModel appointment)
        {
            return PosClientContext.IndustryVersion == IndustryVersion.Baking &&
                appointment != null;
        }

        /// <summary>
        /// All three appointment builders share one shape: NoticeType 1, BillType 1, the expect
        /// time from TryGetNoticeExpectTime, timestamps formatted yyyy-MM-dd HH:mm:ss, and a fresh
        /// RequestId in Guid "N" form (32 hex digits, no hyphens). They differ only in
        /// OrderNoticeType (1 here, 2 for cancel, 6 for modify) and content text. ExpectTime stays
        /// null when the appointment has no time.
        /// </summary>
        private static BakingKdsNoticeRequestModel BuildCreateNoticeRequest(AppointmentModel appointment)
        {
            if (!IsNewBakingKdsEnabled())
            {
                return null;
            }

            if (!TryGetNoticeStoreIds(appointment, out int targetUserId, out int sourceUserId))
            {
                LoggerFactory.GetLogger().ErrorAsync("新版裱花新增通知失败：未获取到有效门店".Localize());
                return null;
            }

            bool hasExpectTime = TryGetNoticeExpectTime(appointment, out DateTime expectTime);
            return new BakingKdsNoticeRequestModel
            {
                UserId = targetUserId,
                SourceUserId = sourceUserId,
                NoticeType = 1,
                OrderNoticeType = 1,
                BillType = 1,
                OrderId = appointment.uid.Value.ToString(),
                OrderNo = GetOrderNo(appointment),
                ExpectTime = hasExpectTime ? expectTime.ToString("yyyy-MM-dd HH:mm:ss") : null,
                NotifyDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Content = "预订单已新增".Localize(),
                RequestId = Guid.NewGuid().ToString("N")
            };
        }

        /// <summary>
        /// Content embeds the trimmed order number when there is one, and falls back to the plain
        /// cancel text otherwise.
        /// </summary>
        private static BakingKdsNoticeRequestModel BuildCancelNoticeRequest(AppointmentModel appointment)
        {
            if (!IsNewBakingKdsEnabled())
            {
                return null;
            }

            if (!TryGetNoticeStoreIds(appointment, out int targetUserId, out int sourceUserId))
            {
                LoggerFactory.GetLogger().ErrorAsync("新版裱花作废通知失败：未获取到有效门店".Localize());
                return null;
            }

            bool hasExpectTime = TryGetNoticeExpectTime(appointment, out DateTime expectTime);
            string orderNo = GetOrderNo(appointment);
            return new BakingKdsNoticeRequestModel
            {
                UserId = targetUserId,
                SourceUserId = sourceUserId,
                NoticeType = 1,
                OrderNoticeType = 2,
                BillType = 1,
                OrderId = appointment.uid.Value.ToString(),
                OrderNo = orderNo,
                ExpectTime = hasExpectTime ? expectTime.ToString("yyyy-MM-dd HH:mm:ss") : null,
                NotifyDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Content = string.IsNullOrWhiteSpace(orderNo)
                    ? "预订单已作废".Localize()
                    : string.Format("订单号：{0}，原因：预订单已作废".Localize(), orderNo.Trim()),
                RequestId = Guid.NewGuid().ToString("N")
            };
        }

        /// <summary>
        /// Mirrors the cancel builder with OrderNoticeType 6 and modify wording.
        /// </summary>
        private static BakingKdsNoticeRequestModel BuildModifyNoticeRequest(AppointmentModel appointment)
        {
            if (!IsNewBakingKdsEnabled())
            {
                return null;
            }

            if (!TryGetNoticeStoreIds(appointment, out int targetUserId, out int sourceUserId))
            {
                LoggerFactory.GetLogger().ErrorAsync("新版裱花修改通知失败：未获取到有效门店".Localize());
                return null;
            }

            bool hasExpectTime = TryGetNoticeExpectTime(appointment, out DateTime expectTime);
            string orderNo = GetOrderNo(appointment);
            return new BakingKdsNoticeRequestModel
            {
                UserId = targetUserId,
                SourceUserId = sourceUserId,
                NoticeType = 1,
                OrderNoticeType = 6,
                BillType = 1,
                OrderId = appointment.uid.Value.ToString(),
                OrderNo = orderNo,
                ExpectTime = hasExpectTime ? expectTime.ToString("yyyy-MM-dd HH:mm:ss") : null,
                NotifyDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Content = string.IsNullOrWhiteSpace(orderNo)
                    ? "预订单已修改".Localize()
                    : string.Format("订单号：{0}，原因：预订单已修改".Localize(), orderNo.Trim()),
                RequestId = Guid.NewGuid().ToString("N")
            };
        }

        /// <summary>
        /// The target is the appointment's produceStoreId when positive, otherwise the current
        /// account's numeric UserId. The source is that UserId, or the target when the UserId
        /// cannot be parsed. For example, produceStoreId null and UserId "17" give target 17 and
        /// source 17. produceStoreId 5 and UserId "abc" give target 5 and source 5. Succeeds only
        /// when the target ends up positive.
        /// </summary>
        private static bool TryGetNoticeStoreIds(AppointmentModel appointment, out int targetUserId, out int sourceUserId)
        {
            var owner = SecurityContext.Account;
            // GetValueOrDefault turns a null produceStoreId into 0, which sends it to the account
            // fallback.
            targetUserId = appointment.produceStoreId.GetValueOrDefault();
            if (targetUserId <= 0)
            {
                if (owner == null || !int.TryParse(owner.UserId, out targetUserId))
                {
                    // Normalizes a negative produceStoreId that stays in place when no account
                    // exists.
                    targetUserId = 0;
                }
            }

            if (owner == null || !int.TryParse(owner.UserId, out sourceUserId))
            {
                sourceUserId = targetUserId;
            }

            return targetUserId > 0;
        }

        /// <summary>
        /// Uses the same end-before-begin order as TryGetBroadcastTime, without the label.
        /// </summary>
        private static bool TryGetNoticeExpectTime(AppointmentModel appointment, out DateTime expectTime)
        {
            if (appointment.endDateTime.HasValue)
            {
                expectTime = appointment.endDateTime.Value;
                return true;
            }

            if (appointment.beginDateTime.HasValue)
            {
                expectTime = appointment.beginDateTime.Value;
                return true;
            }

            expectTime = default(DateTime);
            return false;
        }

        /// <summary>
        /// appointmentNo wins when non-blank. Otherwise sysAppointmentNo is returned as is, and it
        /// may itself be null or blank.
        /// </summary>
        private static string GetOrderNo(AppointmentModel appointment)
        {
            if (!string.IsNullOrWhiteSpace(appointment.appointmentNo))
            {
                return appointment.appointmentNo;
            }

            return appointment.sysAppointmentNo;
        }

        /// <summary>
        /// Does nothing unless this is a baking web order, the new KDS is enabled and printInfos is
        /// given. All requests are built on the calling thread, then sent one by one in printInfos
        /// order on a single pool thread.
        /// </summary>
        internal static void TryPushSocketOrderBakingKdsNotice(KitchenOrder kitchenOrder, IEnumerable<CrossStorePrintInfo> printInfos, KitchenOrderState orderState)
        {
            if (!IsBakingSocketOrder(kitchenOrder) || !IsNewBakingKdsEnabled() || printInfos == null)
            {
                return;
            }

            List<BakingKdsNoticeDispatchItem> requestItems = BuildSocketOrderNoticeRequests(kitchenOrder, printInfos, orderState);
            if (requestItems.Count == 0)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(_ =>
            {
                foreach (BakingKdsNoticeDispatchItem requestItem in requestItems)
                {
                    SendBakingKdsNotice(requestItem.RequestModel, requestItem.ActionName);
                }
            });
        }

        /// <summary>
        /// The expect time and the notice definition are resolved once and shared by every request;
        /// an unsupported state returns the empty list. Entries that are null, have a non-positive
        /// toUserId, or repeat a toUserId already seen are skipped. So three print infos for stores
        /// 8, 8 and 9 yield two requests. orderId is null when OrderId is not positive.
        /// </summary>
        private static List<BakingKdsNoticeDispatchItem> BuildSocketOrderNoticeRequests(KitchenOrder kitchenOrder, IEnumerable<CrossStorePrintInfo> printInfos, KitchenOrderState orderState)
        {
            var requestItems = new List<BakingKdsNoticeDispatchItem>();
            int? sourceUserId = GetCurrentUserId();
            var notifiedUserIds = new HashSet<int>();
            string webOrderNo = kitchenOrder.WebOrderNo;
            string orderId = kitchenOrder.OrderId > 0 ? kitchenOrder.OrderId.ToString() : null;

            DateTime expectTime;
            // Stays null when no time parses, so CreateSocketOrderNoticeRequest leaves ExpectTime
            // unset.
            DateTime? expectTimeValue = null;
            if (TryGetSocketOrderExpectTime(kitchenOrder, out expectTime))
            {
                expectTimeValue = expectTime;
            }

            int orderNoticeType;
            string content;
            string actionName;
            if (!TryGetSocketOrderNoticeDefinition(orderState, webOrderNo, out orderNoticeType, out content, out actionName))
            {
                return requestItems;
            }

            foreach (CrossStorePrintInfo printInfo in printInfos)
            {
                if (printInfo == null || printInfo.toUserId <= 0)
                {
                    continue;
                }

                if (!notifiedUserIds.Add(printInfo.toUserId))
                {
                    continue;
                }

                requestItems.Add(new BakingKdsNoticeDispatchItem
                {
                    RequestModel = CreateSocketOrderNoticeRequest(printInfo.toUserId,
                        sourceUserId,
                        orderNoticeType,
                        orderId,
                        webOrderNo,
                        content,
                        expectTimeValue),
                    ActionName = actionName
                });
            }

            return requestItems;
        }

        /// <summary>
        /// Delete maps to OrderNoticeType 2, Normal to 1 and Modify to 6, matching the appointment
        /// builders. Delete and modify content embed the trimmed order number when present. Any
        /// other state returns false with all outputs cleared.
        /// </summary>
        private static bool TryGetSocketOrderNoticeDefinition(KitchenOrderState orderState, string orderNo, out int orderNoticeType, out string content, out string actionName)
        {
            orderNoticeType = 0;
            content = null;
            actionName = null;
            switch (orderState)
            {
                case KitchenOrderState.Delete:
                    orderNoticeType = 2;
                    content = string.IsNullOrWhiteSpace(orderNo)
                        ? "网单已作废".Localize()
                        : string.Format("订单号：{0}，原因：网单已作废".Localize(), orderNo.Trim());
                    actionName = "作废";
                    return true;
                case KitchenOrderState.Normal:
                    orderNoticeType = 1;
                    content = "新订单已进入生产队列".Localize();
                    actionName = "新增";
                    return true;
                case KitchenOrderState.Modify:
                    orderNoticeType = 6;
                    content = string.IsNullOrWhiteSpace(orderNo)
                        ? "网单已修改".Localize()
                        : string.Format("订单号：{0}，原因：网单已修改".Localize(), orderNo.Trim());
                    actionName = "修改";
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// BillType 2 sets these web-order notices apart from the appointment ones, which use 1.
        /// ExpectTime is assigned only when a time was found; otherwise it keeps the model's
        /// default.
        /// </summary>
        private static BakingKdsNoticeRequestModel CreateSocketOrderNoticeRequest(int userId,
            int? sourceUserId,
            int orderNoticeType,
            string orderId,
            string orderNo,
            string content,
            DateTime? expectTime)
        {
            var requestModel = new BakingKdsNoticeRequestModel
            {
                UserId = userId,
                SourceUserId = sourceUserId,
                NoticeType = 1,
                OrderNoticeType = orderNoticeType,
                BillType = 2,
                OrderId = orderId,
                OrderNo = orderNo,
                NotifyDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Content = content,
                RequestId = Guid.NewGuid().ToString("N")
            };

            if (expectTime.HasValue)
            {
                requestModel.ExpectTime = expectTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }

            return requestModel;
        }

        /// <summary>
        /// A web order qualifies only in the baking version, and only when it carries a non-blank
        /// WebOrderNo and no positive AppointmentUid.
        /// </summary>
        private static bool IsBakingSocketOrder(KitchenOrder kitchenOrder)
        {
            return PosClientContext.IndustryVersion == IndustryVersion.Baking &&
                kitchenOrder != null &&
                kitchenOrder.AppointmentUid <= 0L &&
                !string.IsNullOrWhiteSpace(kitchenOrder.WebOrderNo);
        }

        /// <summary>
        /// Tries ReservationTime, then DeliveryTime, then OrderDateTime. It takes the first
        /// non-blank value that DateTime.TryParse accepts under the current culture; a value that
        /// fails to parse falls through to the next.
        /// </summary>
        private static bool TryGetSocketOrderExpectTime(KitchenOrder kitchenOrder, out DateTime expectTime)
        {
            if (kitchenOrder == null)
            {
                expectTime = default(DateTime);
                return false;
            }

            if (!string.IsNullOrWhiteSpace(kitchenOrder.ReservationTime) && DateTime.TryParse(kitchenOrder.ReservationTime, out expectTime))
            {
                return true;
            }

            if (!string.IsNullOrWhiteSpace(kitchenOrder.DeliveryTime) && DateTime.TryParse(kitchenOrder.DeliveryTime, out expectTime))
            {
                return true;
            }

            if (!string.IsNullOrWhiteSpace(kitchenOrder.OrderDateTime) && DateTime.TryParse(kitchenOrder.OrderDateTime, out expectTime))
            {
                return true;
            }

            expectTime = default(DateTime);
            return false;
        }

        /// <summary>
        /// Null when there is no account or its UserId is not an integer, which leaves SourceUserId
        /// empty in web-order notices.
        /// </summary>
        private static int? GetCurrentUserId()
        {
            var owner = SecurityContext.Account;
            if (owner != null && int.TryParse(owner.UserId, out int userId))
            {
                return userId;
            }

            return null;
        }

        /// <summary>
        /// Enabled only when the config value equals "1"; a missing repository counts as disabled.
        /// Every builder reads it on the calling thread.
        /// </summary>
        private static bool IsNewBakingKdsEnabled()
        {
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            return userConfigRepository != null &&
                userConfigRepository.EqualsValue(UserConfigKeys.Baking_NewBakingKdsEnable, "1");
        }

        /// <summary>
        /// The action name only labels log messages. A false result and any exception are both
        /// logged and swallowed, for the same pool-thread reason as in SendBroadcast.
        /// </summary>
        private static void SendBakingKdsNotice(BakingKdsNoticeRequestModel requestModel, string actionName)
        {
            try
            {
                var appointmentServices = ObjectsContainer.GetObject<IAppointmentServices>();
                string message;
                if (!appointmentServices.PushBakingKdsNotice(requestModel, out message))
                {
                    LoggerFactory.GetLogger().ErrorAsync(string.Format("新版裱花{0}通知失败：".Localize(), actionName) + message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("新版裱花{0}通知失败：".Localize(), actionName) + ex);
            }
        }

        /// <summary>
        /// Pairs a prebuilt request with its action name, so the queued loop can log each failure
        /// with the right wording.
        /// </summary>
        private sealed class BakingKdsNoticeDispatchItem
        {
            public BakingKdsNoticeRequestModel RequestModel { get; set; }

            public string ActionName { get; set; }
        }
    }
}
