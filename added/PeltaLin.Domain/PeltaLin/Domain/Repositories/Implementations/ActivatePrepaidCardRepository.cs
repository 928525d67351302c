/*
 * Every read and write goes through PosDbRows. Adding an activation writes its head row first and
 * then each card row through ActivatePrepaidCardListRepository. Deleting removes the card rows
 * before the head rows, and both deletes use one shared list of uids.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 储值卡激活单 (table ActivatePrepaidCard) kept at the till for the hand-over report: a
    /// cashier's activations in a period, one saved (with its cards, ActivatePrepaidCardList), and
    /// those removed once uploaded.
    /// </summary>
    public class ActivatePrepaidCardRepository : IActivatePrepaidCardRepository
    {
        public List<ActivatePrepaidCard> GetActivatePrepaidCard(long cashierUId, DateTime beginDateTime, DateTime endDateTime)
        {
            // Both period bounds are inclusive, and rows come back oldest first by createTime.
            return PosDbRows.Query<ActivatePrepaidCard>("SELECT * FROM ActivatePrepaidCard WHERE cashierUid = @cashierUid AND createTime >= @begin AND createTime <= @end ORDER BY createTime",
                new SQLiteParameter("@cashierUid", cashierUId), new SQLiteParameter("@begin", beginDateTime), new SQLiteParameter("@end", endDateTime));
        }

        public bool AddActivatePrepaidCard(ActivatePrepaidCard model)
        {
            // A null model returns false without touching the database. If the head insert fails,
            // its card rows are never attempted.
            if (model == null || !PosDbRows.Insert("ActivatePrepaidCard", model))
            {
                return false;
            }
            var lists = new ActivatePrepaidCardListRepository();
            // Null items count as no cards, so a head row alone returns true. All stops at the
            // first card whose insert fails, returns false, and leaves later cards unwritten.
            return (model.items ?? Enumerable.Empty<ActivatePrepaidCardList>()).All(lists.AddActivatePrepaidCardList);
        }

        public bool DeleteActivatePrepaidCardByUids(IEnumerable<long> uids)
        {
            // A null or empty uid list returns true and runs no statement.
            var list = (uids ?? Enumerable.Empty<long>()).ToList();
            if (list.Count == 0)
            {
                return true;
            }
            var parameters = new List<SQLiteParameter>();
            // InList fills parameters with one entry per uid and returns their placeholders. The
            // same array is bound to both deletes, so the two IN lists always match.
            string inList = PosDbRows.InList(list, parameters);
            // Card rows are deleted first. The head delete runs only when the card delete reports
            // success.
            return PosDbRows.Execute("DELETE FROM ActivatePrepaidCardList WHERE ActivatePrepaidCardUid IN (" + inList + ")", parameters.ToArray())
                && PosDbRows.Execute("DELETE FROM ActivatePrepaidCard WHERE Uid IN (" + inList + ")", parameters.ToArray());
        }
    }

    /// <summary>The cards of an activation (table ActivatePrepaidCardList).</summary>
    public class ActivatePrepaidCardListRepository : IActivatePrepaidCardListRepository
    {
        public bool AddActivatePrepaidCardList(ActivatePrepaidCardList model)
        {
            return model != null && PosDbRows.Insert("ActivatePrepaidCardList", model);
        }
    }
}
