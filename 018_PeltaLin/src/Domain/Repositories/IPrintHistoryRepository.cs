/*
 * Declares read access to stored print history: one record by id, or a filtered, paged list.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IPrintHistoryRepository
    {
        PrintHistory GetHistory(string id);
        List<PrintHistory> QueryList(int? state, DateTime? startTime, DateTime? endTime, int pageNo, int pageSize);
    }
}
