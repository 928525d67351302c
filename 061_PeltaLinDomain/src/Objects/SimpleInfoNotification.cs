/*
 * Serializable notification payload that nests an appointment uid and an optional start time under
 * an appointment property.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SimpleInfoNotification
    {
        public SimpleInfoNotificationApp appointment { get; set; }
    }

    [Serializable]
    public class SimpleInfoNotificationApp
    {
        public long uid { get; set; }

        public DateTime? beginDateTime { get; set; }
    }
}
