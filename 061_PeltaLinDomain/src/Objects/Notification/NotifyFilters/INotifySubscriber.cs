/*
 * Notification handler contract: a type number used for lookup, plus message processing.
 */
namespace PeltaLin.Domain.Objects.Notification.NotifyFilters
{
    public interface INotifySubscriber
    {
        int type { get; }
        void Process(FenlaTra.Entity.NotifyMessage message);
    }
}
