/*
 * Holds a user's brand number rule: rule type, prefix status, a general prefix, per-platform
 * prefixes, start and end numbers, and a status. Create fills one from a data row.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class UserBrandNoRule
    {
        public int UserId { get; set; }
        public long Uid { get; set; }
        public short RuleType { get; set; }
        public short PrefixStatus { get; set; }
        public string Prefix { get; set; }
        public string MeituanPrefix { get; set; }
        public string ElemePrefix { get; set; }
        public string ObbevanPrefix { get; set; }
        public string ObbevanHourPrefix { get; set; }
        public string JddjPrefix { get; set; }

        public string StartBrandNo { get; set; }
        public string EndBrandNo { get; set; }
        public short Status { get; set; }

        /// <summary>
        /// Reads each column by the name written here. userId uses an explicit fallback of 0, and
        /// the other columns use the single-argument GetValue form. Create is internal, so only
        /// code in this assembly can build rules from rows this way.
        /// </summary>
        internal static UserBrandNoRule Create(DataRow row)
        {
            return new UserBrandNoRule()
            {
                UserId = row.GetValue("userId", 0),
                ElemePrefix = row.GetValue<string>("elemePrefix"),
                EndBrandNo = row.GetValue<string>("endBrandNo"),
                MeituanPrefix = row.GetValue<string>("meituanPrefix"),
                ObbevanPrefix = row.GetValue<string>("obbevanPrefix"),
                ObbevanHourPrefix = row.GetValue<string>("obbevanHourPrefix"),
                JddjPrefix = row.GetValue<string>("jddjPrefix"),
                Prefix = row.GetValue<string>("prefix"),
                PrefixStatus = row.GetValue<short>("prefixStatus"),
                RuleType = row.GetValue<short>("ruleType"),
                StartBrandNo = row.GetValue<string>("startBrandNo"),
                Status = row.GetValue<short>("status"),
                Uid = row.GetValue<long>("uid")
            };
        }
    }
}
