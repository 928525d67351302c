/*
 * Tests `NotificationService` publishing and processing with in-memory fakes. The repository
 * stores copies, so the state a test reads back is what the service last saved. The presenter
 * throws on any toast or popup, so a silent publish that reaches it fails the test. The TTS fake
 * records each spoken text, and the handler fake counts its calls and accepts or refuses by a
 * flag.
 */
using System;
using System.Collections.Generic;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Core.Services;
using Xunit;

namespace PeltaLin.Tests.MsgFramework
{
    public class NotificationServiceTests
    {
        private class MemoryRepository : IMessageRepository
        {
            private readonly Dictionary<Guid, MessageItem> _items = new Dictionary<Guid, MessageItem>();
            /// <summary>
            /// Copies the message fields, so later changes to the caller's object are not seen
            /// until the service saves again. `Options` is shared by reference.
            /// </summary>
            private MessageItem Copy(MessageItem i) => new MessageItem
            {
                Options = i.Options,
                Message = new Message { Id = i.Message.Id, Type = i.Message.Type, SubType = i.Message.SubType, Body = i.Message.Body, TtsText = i.Message.TtsText, State = i.Message.State, DelayUntil = i.Message.DelayUntil }
            };
            public void Save(MessageItem item) { lock (_items) _items[item.Message.Id] = Copy(item); }
            public void Update(MessageItem item) => Save(item);
            public MessageItem GetById(Guid id) { lock (_items) return _items.TryGetValue(id, out var i) ? Copy(i) : null; }
            public IList<MessageItem> GetRecent(int limit) => new List<MessageItem>();
            public IList<MessageItem> GetByState(MessageState state) => new List<MessageItem>();
            public IList<MessageItem> GetByFilters(DateTimeOffset? b, DateTimeOffset? e, string t, string s, MessageState? st, int l) => new List<MessageItem>();
            public IList<MessageItem> GetByFiltersPaged(DateTimeOffset? b, DateTimeOffset? e, string t, string s, MessageState? st, int p, int z, out int total) { total = 0; return new List<MessageItem>(); }
        }

        private class Presenter : INotificationPresenter
        {
            /// <summary>
            /// Throwing here proves the silent publish never shows a toast or creates a popup.
            /// </summary>
            public void ShowToast(Message message, PublishOptions publishOptions, NotificationOptions options) => throw new NotSupportedException();
            public IPopupView CreatePopup(INotificationService s, Message m, PublishOptions p, NotificationOptions o) => throw new NotSupportedException();
        }

        private class Tts : ITtsService
        {
            public readonly List<string> Spoken = new List<string>();
            public void Speak(string text) { lock (Spoken) Spoken.Add(text); }
        }

        private class Handler : IMessageHandler
        {
            public bool Accept;
            public int Handled;
            public bool CanHandle(Message message) => Accept;
            public void Handle(Message message) => Handled++;
        }

        private readonly MemoryRepository _repository = new MemoryRepository();
        private readonly Presenter _presenter = new Presenter();
        private readonly Tts _tts = new Tts();

        private NotificationService CreateService() =>
            new NotificationService(_repository, _presenter, _tts, NotificationOptions.Default(), new DisplayTtsController());

        [Fact]
        public void SilentPublishSpeaksAndProcessRunsOnlyAcceptingHandlers()
        {
            var service = CreateService();
            var accepting = new Handler { Accept = true };
            var refusing = new Handler { Accept = false };
            service.RegisterHandler("order", "paid", accepting);
            // Both handlers are registered for the same type and subtype. Only `CanHandle` tells
            // them apart.
            service.RegisterHandler("order", "paid", refusing);
            var message = new Message { Type = "order", SubType = "paid", Body = "b", TtsText = "new order" };

            service.Publish(message, new PublishOptions { ShowPopup = false, ShowToast = false, PlayTts = true, TtsPlayTimes = 2 });

            // `TtsPlayTimes` 2 makes the service speak the same text twice, in order.
            Assert.Equal(new[] { "new order", "new order" }, _tts.Spoken);
            // After publishing, the saved state is `Notified`.
            Assert.Equal(MessageState.Notified, _repository.GetById(message.Id).Message.State);

            // Processing by id runs only the handlers whose `CanHandle` is true, and it saves the
            // state as `Processed`.
            service.Process(message.Id);

            Assert.Equal(1, accepting.Handled);
            Assert.Equal(0, refusing.Handled);
            Assert.Equal(MessageState.Processed, _repository.GetById(message.Id).Message.State);
        }
    }
}
