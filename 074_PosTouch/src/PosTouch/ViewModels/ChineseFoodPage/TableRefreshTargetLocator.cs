/*
 * Finds the item a table refresh should target. It matches by table status uid first; failing
 * that, by table uid, preferring items with no status uid and then any item for that table. Null
 * entries are ignored, and an ID of zero or below turns off its search.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static class TableRefreshTargetLocator
    {
        public static T Find<T>(
            IEnumerable<T> items,
            long tableStatusUid,
            long tableUid,
            Func<T, long> getTableStatusUid,
            Func<T, long> getTableUid)
            where T : class
        {
            // A null sequence returns null before the delegates are validated.
            if (items == null)
            {
                return null;
            }

            if (getTableStatusUid == null)
            {
                throw new ArgumentNullException("getTableStatusUid");
            }
            if (getTableUid == null)
            {
                throw new ArgumentNullException("getTableUid");
            }

            // The list is built once so that items is enumerated only once, even though it may be
            // searched up to three times.
            var candidates = items.Where(item => item != null).ToList();

            if (tableStatusUid > 0)
            {
                var resultByStatus = candidates.FirstOrDefault(item => getTableStatusUid(item) == tableStatusUid);
                if (resultByStatus != null)
                {
                    return resultByStatus;
                }
            }

            if (tableUid <= 0)
            {
                return null;
            }

            // Example: with tableStatusUid 0 and tableUid 7, items (7, 12) and (7, 0) give (7, 0);
            // if only (7, 12) is present, the final search returns it.
            var openEntityByTable = candidates.FirstOrDefault(item => getTableUid(item) == tableUid && getTableStatusUid(item) <= 0);
            if (openEntityByTable != null)
            {
                return openEntityByTable;
            }

            return candidates.FirstOrDefault(item => getTableUid(item) == tableUid);
        }
    }
}
