/*
 * Keeps per-message-type notification stamps (last id and time) in a static list that is loaded
 * from the repository on first use and written back on update. GetLocalStamps supplies the list
 * sent with each sync request; SetLocalStamps merges the server's current stamps into it by
 * message type and then persists the whole list.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Core;
using FenlaTra.Entity;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public class StampManage
    {
        static INotifyFlagRepository notifyFlagRepository = InstanceFactory.Current.GetInstance<INotifyFlagRepository>();
        /// <summary>
        /// Null until the first GetLocalStamps, which fixes the set of message types for the rest
        /// of the process.
        /// </summary>
        static List<FenlaTra.Entity.NotifyStamp> s_NotifyStamps = null;
        static readonly object asyncState = new object();

        //获取全部
        private static int[] GetFavoriteNotifications()
        {
            return NotifyConfiguration.GetTypeNumbers();
        }

        /// <summary>
        /// Double-checked locking loads the list once; callers get the shared list itself, so they
        /// see later in-place updates.
        /// </summary>
        public static List<FenlaTra.Entity.NotifyStamp> GetLocalStamps()
        {
            if (s_NotifyStamps == null)
            {
                lock (asyncState)
                {
                    if (s_NotifyStamps == null)
                    {
                        var notifolist = GetFavoriteNotifications();
                        var flgs = notifyFlagRepository.GetLastNotifys(notifolist);
                        s_NotifyStamps = Flags2Stamps(flgs);
                    }
                }
            }

            return s_NotifyStamps;
        }

        /// <summary>
        /// Only types already in the list are updated, with the first match winning, and new types
        /// are ignored. GetLocalStamps must have run first, because iterating a null list throws.
        /// Persisting happens outside the lock, and the repository's result is returned.
        /// </summary>
        public static bool SetLocalStamps(List<NotifyStamp> newStamps)
        {
            lock (asyncState)
            {
                foreach (FenlaTra.Entity.NotifyStamp oriStamp in s_NotifyStamps)
                {
                    foreach (FenlaTra.Entity.NotifyStamp newStamp in newStamps)
                    {
                        if (newStamp.MessageType == oriStamp.MessageType)
                        {
                            oriStamp.LastId = newStamp.LastId;
                            oriStamp.LastTime = newStamp.LastTime;
                            break;
                        }
                    }
                }
            }

            var flgs = Stamps2Flags(s_NotifyStamps);
            return notifyFlagRepository.SetLastNotifys(flgs);
        }

        /// <summary>
        /// Copies each flag's fields one to one, keeping the order.
        /// </summary>
        public static List<FenlaTra.Entity.NotifyStamp> Flags2Stamps(List<PeltaLin.Domain.Objects.NotifyFlag> flags)
        {
            var retList = new List<FenlaTra.Entity.NotifyStamp>();

            foreach(var f in flags)
            {
                retList.Add(new NotifyStamp
                {
                    MessageType = f.messageType,
                    LastId = f.lastId,
                    LastTime = f.lastTime
                });
            }

            return retList;
        }

        public static List<PeltaLin.Domain.Objects.NotifyFlag> Stamps2Flags(List<NotifyStamp> stamps)
        {
            var retList = new List<PeltaLin.Domain.Objects.NotifyFlag>();

            foreach (var s in stamps)
            {
                retList.Add(new NotifyFlag
                {
                    messageType = s.MessageType,
                    lastId = s.LastId,
                    lastTime = s.LastTime
                });
            }

            return retList;
        }
    }
}
