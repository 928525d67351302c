/*
 * Reports through BaseEvent whether an AI store cloud download has completed.
 */
namespace PeltaLin.Domain.Events
{
    public class AIStoreCloudEvent : BaseEvent<AIStoreCloudEventArgs>
    {
    }

    public class AIStoreCloudEventArgs
    {
        public bool IsDownLoadCompleted { get; set; }
    }
}
