/*
 * Declares storage for ActivatePrepaidCard records: adding one, and reading those for a cashier
 * uid between a begin and an end time.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IActivatePrepaidCardRepository
    {
        List<ActivatePrepaidCard> GetActivatePrepaidCard(long cashierUId, DateTime beginDateTime, DateTime endDateTime);
        
        bool AddActivatePrepaidCard(ActivatePrepaidCard model);
    }
}
