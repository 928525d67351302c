using System;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.MessageCenterModule.Services;
    using PeltaLin.MsgFramework.Core.Models;
    using PeltaLin.MsgFramework.Infrastructure.Persistence;

    /// <summary>
    /// A new self-service order notice of the message centre marked done by its row's 忽略 (the notice's "read"
    /// mark: it leaves the new notices), through the module's notification service (NotificationServiceInitializer)
    /// into the notice store (PosDB/msg.db); the component's badge query counts it no more. The row and the
    /// component are WPF-bound under Mono (Bindable's constructor reads System.Windows.Application.Current;
    /// SystemMessageViewModel's constructor builds an IValueConverter; RefreshMessageCount raises through
    /// Dispatcher.Invoke(Action, DispatcherPriority), absent from Mono's WindowsBase), so the test makes the
    /// row command's call (INotificationService.Ignore of the notice's Id) and the badge's query itself.
    /// </summary>
    public class MessageCenterNoticeIgnoreTests
    {
        // the badge's query (SystemMessageViewModel.RefreshMessageCount: new notices of the type, total of a one-row page)
        private static int NewNotices(SQLiteMessageRepository repository)
        {
            repository.GetByFiltersPaged(null, null, MessageNoticeType.SelfServiceOrder.ToString(), null, MessageState.Todo, 1, 1, out var count);
            return count;
        }

        [Fact]
        public void IgnoringANewNotice_StoresItIgnored_AndTheBadgeQueryDropsIt()
        {
            var service = NotificationServiceInitializer.Create();
            var repository = new SQLiteMessageRepository();
            var message = new Message
            {
                Id = Guid.NewGuid(), Type = MessageNoticeType.SelfServiceOrder.ToString(), SubType = "", Title = "自助订单", Body = "b",
                State = MessageState.Pending, CreatedAt = DateTimeOffset.Now
            };
            repository.Save(new MessageItem { Message = message, Options = new PublishOptions() });
            var before = NewNotices(repository);
            Assert.True(before >= 1);

            service.Ignore(message.Id);

            Assert.Equal(MessageState.Ignored, repository.GetById(message.Id).Message.State);
            Assert.Equal(before - 1, NewNotices(repository));
        }
    }
}
