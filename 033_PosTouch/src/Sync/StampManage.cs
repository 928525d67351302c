/*
 * Keeps a process-wide cache of last-sent notification markers (message type, last id, last time),
 * loaded once from the notify-flag repository for a fixed set of message types. GetLocalStamps
 * lazily fills the cache under a lock. SetLocalStamps copies matching entries into the cache and
 * writes the whole list back. Flags2Stamps and Stamps2Flags convert field by field between the
 * repository's NotifyFlag and the cached NotifyStamp.
 */
using System.Collections.Generic; 
using PeltaLin.Domain.Repositories;
using FenlaTra.Entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;


namespace PosTouch.Sync
{
    public class StampManage
    {
        /// <summary>
        /// Message types whose markers are loaded; the array also serves as the lock object for the
        /// cache.
        /// </summary>
        static readonly int[] FavoriteNotifications =
            {
                3000,
                1999,
                2000,
                12,
                13,
                14,
                140,
                16,
                160,
                1000,
                4100,
                10000
            };
        /// <summary>
        /// Null until the first GetLocalStamps call; SetLocalStamps relies on it having been
        /// loaded.
        /// </summary>
        static List<NotifyStamp> s_NotifyStamps = null;

        /// <summary>
        /// 本地已发消息存储对象
        /// </summary>
        public static List<NotifyStamp> GetLocalStamps()
        {
            if (s_NotifyStamps == null)
            {
                lock (FavoriteNotifications)
                {
                    // Checked again inside the lock so concurrent first callers query the
                    // repository only once.
                    if (s_NotifyStamps == null)
                    {
                        s_NotifyStamps = Flags2Stamps(ObjectsContainer.GetObject<INotifyFlagRepository>(false).GetLastNotifys(FavoriteNotifications));
                    }
                }
            }
            return s_NotifyStamps;
        }

        /// <summary>
        /// set local store
        /// </summary>
        /// <param name="newStamps">new stamps</param>
        /// <returns>success</returns>
        public static bool SetLocalStamps(List<NotifyStamp> newStamps)
        {
            lock (FavoriteNotifications)
            {
                // Only types already in the cache are updated; new stamps with other types are
                // ignored, and the first match per type wins.
                foreach (NotifyStamp originStamp in s_NotifyStamps)
                {
                    foreach (NotifyStamp newNotifyStamp in newStamps)
                    {
                        if (newNotifyStamp.MessageType == originStamp.MessageType)
                        {
                            originStamp.LastId = newNotifyStamp.LastId;
                            originStamp.LastTime = newNotifyStamp.LastTime;
                            break;
                        }
                    }
                }
            }
            // Persists every cached stamp, not just the changed ones, and returns the repository's
            // result.
            return ObjectsContainer.GetObject<INotifyFlagRepository>(false).SetLastNotifys(Stamps2Flags(s_NotifyStamps));
        }

        public static List<NotifyStamp> Flags2Stamps(List<NotifyFlag> flags)
        {
            List<NotifyStamp> result = new List<NotifyStamp>();
            foreach (NotifyFlag flag in flags)
            {
                result.Add(new NotifyStamp() { MessageType = flag.messageType, LastId = flag.lastId, LastTime = flag.lastTime });
            }
            return result;
        }

        public static List<NotifyFlag> Stamps2Flags(List<NotifyStamp> stamps)
        {
            List<NotifyFlag> result = new List<NotifyFlag>();
            foreach (NotifyStamp stamp in stamps)
            {
                result.Add(new NotifyFlag() { messageType = stamp.MessageType, lastId = stamp.LastId, lastTime = stamp.LastTime });
            }
            return result;
        }
    }
}
