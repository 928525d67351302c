/*
 * Declares an int type and processes a notify message together with its sync contents.
 */
using System.Collections.Generic;
using FenlaTra.Entity;

namespace PeltaLin.Domain.Objects
{
    public interface INotifySubscriber
    {
        int type { get; }
        void Process(NotifyMessage message, IEnumerable<SyncContent> syncContents);
    }
}
