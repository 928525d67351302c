/*
 * Sync record whose class also serves as its own equality comparer, so a collection given an
 * instance treats records with the same Key as duplicates.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class SyncRecord:IEqualityComparer<SyncRecord>
    {
        public long Id { get; set; }

        public DateTime CreateDate { get; set; } = DateTime.Now;

        public long UId { get; set; }

        public string Key { get; set; }

        public long ToUserId { get; set; }

        public long UserId { get; set; }

        public int State { get; set; }

        public DateTime DateTime { get; set; }

        public bool Equals(SyncRecord x, SyncRecord y)
        {
            // Only Key is compared, and two null Keys count as equal.
            return x.Key == y.Key;
        }

        public int GetHashCode(SyncRecord obj)
        {
            // A null record or Key falls back to this comparer instance's own hash, so all
            // null-Key records hash alike under one comparer.
            return obj?.Key?.GetHashCode() ?? base.GetHashCode();
        }
    }
}
