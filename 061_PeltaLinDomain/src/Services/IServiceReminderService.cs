/*
 * Single query returning List<ServiceReminderMessage>, with no parameters or message.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IServiceReminderService : IBaseServices
    {
        List<ServiceReminderMessage> GetMessageList();
    }
}
