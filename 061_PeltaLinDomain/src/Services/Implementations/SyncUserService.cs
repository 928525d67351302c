/*
 * Requests a user account check by raising a RequestUserValidateEvent with newly created event
 * arguments; the check itself is left to that event's handling, and nothing is returned.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Core;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Services.Implementations
{
    public class SyncUserService : ISyncUserService
    {
        public void RequestCheckAccount()
        {
             RequestUserValidateEvent requestUserValidateEvent = new RequestUserValidateEvent();
                requestUserValidateEvent.RaiseEvent(new RequestUserValidateEventArgs());
        }
    }
}
