/*
 * Tests the SQLite message repository's filters and paging, and the round trip of saved fields.
 * Each test uses a message type that is unique to the run. Rows from earlier runs in the same
 * database therefore don't change the counts.
 */
using System;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Infrastructure.Persistence;
using Xunit;

namespace PeltaLin.Tests.MsgFramework
{
    public class SQLiteMessageRepositoryTests
    {
        [Fact]
        public void TodoFilterKeepsUnprocessedStatesAndPagesNewestFirst()
        {
            var repository = new SQLiteMessageRepository();
            var type = "test-" + Guid.NewGuid().ToString("N");
            var start = DateTimeOffset.UtcNow.AddMinutes(-10);
            // One message per state, created a minute apart, so m0 is the oldest and m4 the
            // newest.
            var states = new[] { MessageState.Pending, MessageState.Ignored, MessageState.Scheduled, MessageState.Processed, MessageState.Notified };
            for (int i = 0; i < states.Length; i++)
            {
                repository.Save(new MessageItem
                {
                    Message = new Message { Type = type, Title = "m" + i, State = states[i], CreatedAt = start.AddMinutes(i) },
                    Options = new PublishOptions { TtsPlayTimes = 3 }
                });
            }

            var page = repository.GetByFiltersPaged(null, null, type, null, MessageState.Todo, 2, 2, out var total);

            Assert.Equal(3, total);
            Assert.Single(page);
            Assert.Equal("m0", page[0].Message.Title);
            // Saved options come back as stored: `TtsPlayTimes` is 3, and `ToastDurationMs`, never
            // set, is null.
            Assert.Equal(3, page[0].Options.TtsPlayTimes);
            Assert.Null(page[0].Options.ToastDurationMs);
            // `All` with limit 0 returns all five messages.
            Assert.Equal(5, repository.GetByFilters(null, null, type, null, MessageState.All, 0).Count);
        }

        [Fact]
        public void MessageSavedWithoutDelayReadsBackWithoutDelay()
        {
            var repository = new SQLiteMessageRepository();
            var item = new MessageItem { Message = new Message { Type = "test-" + Guid.NewGuid().ToString("N") }, Options = new PublishOptions() };
            repository.Save(item);

            // A message saved with no delay comes back with null `DelayUntil`, not a default time.
            Assert.Null(repository.GetById(item.Message.Id).Message.DelayUntil);
        }
    }
}
