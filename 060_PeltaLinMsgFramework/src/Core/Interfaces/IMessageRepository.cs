/*
 * Storage for MessageItem records: save, update and fetch by id, plus lists by recency, by state
 * or by optional filters, either capped by a limit or paged with the total match count returned
 * through an out parameter.
 */
using System;
using System.Collections.Generic;
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MsgFramework.Core.Interfaces
{
    public interface IMessageRepository
    {
        void Save(MessageItem item);
        void Update(MessageItem item);
        MessageItem GetById(Guid id);
        IList<MessageItem> GetRecent(int limit);
        IList<MessageItem> GetByState(MessageState state);
        IList<MessageItem> GetByFilters(DateTimeOffset? begin, DateTimeOffset? end, string type, string subType, MessageState? state, int limit);
        IList<MessageItem> GetByFiltersPaged(DateTimeOffset? begin, DateTimeOffset? end, string type, string subType, MessageState? state, int pageNum, int pageSize, out int totalCount);
    }
}
