/*
 * Adds a detail-data list to notify messages and declares their handler delegate.
 */
using System.Collections.Generic;
using FenlaTra.Entity;
using PeltaLin.Domain.Objects;

namespace PosTouch.Sync
{
    public class NotifyMessageDetail : NotifyMessage
    {
        /// <summary>
        /// Null until assigned, since no initializer exists.
        /// </summary>
        public List<NotifyData> DetailData;
    }

    public delegate void NotifyHandler(NotifyMessage message);
}
