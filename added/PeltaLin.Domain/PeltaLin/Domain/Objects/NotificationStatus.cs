using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Whether a notification (by its id) has been printed and read on this till (a row of the
    /// notificationStatus table; the flags are 0 or 1).
    /// </summary>
    [Serializable]
    public class NotificationStatus
    {
        public long NotificationId { get; set; }

        public int IsPrint { get; set; }

        public int IsRead { get; set; }
    }
}
