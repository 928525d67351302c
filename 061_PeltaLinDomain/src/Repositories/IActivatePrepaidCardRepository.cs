/*
 * Stores prepaid card activations. Activations are queried by cashier within a begin and end time,
 * added one at a time, and deleted in batches by uid.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IActivatePrepaidCardRepository
    {
        List<ActivatePrepaidCard> GetActivatePrepaidCard(long cashierUId, DateTime beginDateTime, DateTime endDateTime);
        bool AddActivatePrepaidCard(ActivatePrepaidCard model);
        bool DeleteActivatePrepaidCardByUids(IEnumerable<long> uids);
    }
}
