/*
 * Checks WebOrderNotificationService's messages as they reach a recording notification service
 * mapped through InstanceFactory. Each test clears the shared recorder's Sent list first. Every
 * message carries a JSON WebOrderBusinessContent in BusinessKey, and booking notices copy a saved
 * play-count setting into the publish options' TtsPlayTimes.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Comm.Sqlite;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.WebOrderModule.Common;
using PeltaLin.WebOrderModule.Objects;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    [Collection("Domain database")]
    public class WebOrderNotificationTests : IDisposable
    {
        // The service resolves its notification service once per process, so one recorder serves every test.
        private static readonly Recorder Published = new Recorder();
        /// <summary>
        /// A fresh directory per instance holds the database; only the booking test creates it,
        /// which is why Dispose checks that it exists before deleting.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), "bo-" + Guid.NewGuid().ToString("N"), "posDB.db");

        public WebOrderNotificationTests()
        {
            InstanceFactory.Current.MapSingleton<INotificationService>(Published);
            // Sent lives as long as the process, so clearing it here leaves each test only the
            // messages it caused.
            Published.Sent.Clear();
        }

        public void Dispose()
        {
            SQLiteConnection.ClearAllPools();
            if (Directory.Exists(Path.GetDirectoryName(dbFile)))
                Directory.Delete(Path.GetDirectoryName(dbFile), true);
        }

        [Fact]
        public void CancelledOrder_UsesTheDefaultTextWhenBlank_AndCarriesOrderAndActionInItsBusinessKey()
        {
            // The whitespace-only text counts as blank, so the published body is the localized
            // default text.
            WebOrderNotificationService.NotifyOrderCancelled("W-1001", " ", WebOrderNotificationHandleAction.OpenAfterSale);

            var sent = Assert.Single(Published.Sent);
            Assert.Equal("WebOrder", sent.Item1.Type);
            Assert.Equal(nameof(MessageNoticeSubType.CancelNetworkOrder), sent.Item1.SubType);
            Assert.Equal("顾客取消外卖订单，请及时处理！".Localize(), sent.Item1.Body);
            // BusinessKey is a JSON string that deserializes back to the order number and the
            // handle action.
            var content = JsonConvert.DeserializeObject<WebOrderBusinessContent>(sent.Item1.BusinessKey);
            Assert.Equal("W-1001", content.OrderNo);
            Assert.Equal(WebOrderNotificationHandleAction.OpenAfterSale, content.HandleAction);
        }

        [Fact]
        public void NewBookings_OneMessagePerOrder_SpokenTheSavedNumberOfTimes()
        {
            // The settings repository needs a live database, so this test creates one at dbFile
            // before saving the play count.
            SqliteHelper.Initialize(dbFile);
            var settings = new PeltaLin.Domain.Repositories.Implementations.SystemSettingRepository();
            InstanceFactory.Current.MapSingleton<ISystemSettingRepository>(settings);
            settings.Set(SystemSettingKey.AppointmentVoicePlayNum, "3");
            var orders = new[] { new SocketOrder { OrderNO = "A1" }, new SocketOrder { OrderNO = "A2" } };

            // One request with two orders publishes one message per order, A1 then A2.
            WebOrderNotificationService.DoNotify(new WebOrderNotificationRequest(orders, MessageNoticeSubType.ProductOrderAppointmentNotice) { AppointmentAction = WebOrderAppointmentAction.Notice });
            WebOrderNotificationService.DoNotify(new WebOrderNotificationRequest(orders[0], MessageNoticeSubType.ProductOrderAppointmentNotice) { AppointmentAction = WebOrderAppointmentAction.OutOfDate });

            Assert.Equal(new[] { "A1", "A2", "A1" }, Published.Sent.Select(s => JsonConvert.DeserializeObject<WebOrderBusinessContent>(s.Item1.BusinessKey).OrderNo));
            // Traced: the two notice messages take the saved 3 as TtsPlayTimes, while the
            // out-of-date message for A1 carries null.
            Assert.Equal(new int?[] { 3, 3, null }, Published.Sent.Select(s => s.Item2.TtsPlayTimes));
        }

        private class Recorder : INotificationService
        {
            public readonly List<Tuple<Message, PublishOptions>> Sent = new List<Tuple<Message, PublishOptions>>();
            /// <summary>
            /// Publish only records the message with its options in call order; the other members
            /// do nothing, and HasHandler always answers false.
            /// </summary>
            public void Publish(Message message, PublishOptions options) { Sent.Add(Tuple.Create(message, options)); }
            public void RegisterHandler(string type, string subType, IMessageHandler handler) { }
            public void UnregisterHandler(string type, string subType, IMessageHandler handler) { }
            public void Ignore(Guid id) { }
            public void Process(Guid id) { }
            public void RegisterDisplayRule(string type, string subType, DisplayTtsRule rule) { }
            public void UnregisterDisplayRule(string type, string subType) { }
            public void Snooze(Guid id, TimeSpan delay) { }
            public void Snooze(Guid id) { }
            public bool HasHandler(string type, string subType) { return false; }
            public NotificationOptions Options { get; set; }
        }
    }
}
