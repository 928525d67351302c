/*
 * Lists all notification statuses, reads one by uid, and updates one, returning a bool for the
 * update.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface INotificationStatusRepository
    {
        List<NotificationStatus> GetAllNotificationStatus();

        bool UpdateNotificationStatus(NotificationStatus status);

        NotificationStatus GetNotificationStatusByUid(long uid);
    }
}
