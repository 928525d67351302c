/*
 * A plain serializable record for a baby tag, holding identifiers, name, sort index, an enable
 * flag and optional timestamps, with no behaviour of its own.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerBabyTag
    {
        public long uid { get; set; }
        public long userId { get; set; }
        public long groupUid { get; set; }
        public string name { get; set; }
        public int orderIndex { get; set; }
        public long createdUserId { get; set; }
        public int enable { get; set; }
        public DateTime? createDateTime { get; set; }
        public DateTime? updateDateTime { get; set; }
    }
}
